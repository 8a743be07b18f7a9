/*
 * Debug helper kept across scene loads: its test button starts the invite-friends fetch and logs
 * success.
 */
using UnityEngine;

public class TestInvites : MonoBehaviour {

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    void OnGUI() {
        if(GUILayout.Button("test", new GUILayoutOption[] { })) {
            ReceiveInviteFriends.Receive(() => {
                Debug.LogError("success");
            });
        }
    }
}

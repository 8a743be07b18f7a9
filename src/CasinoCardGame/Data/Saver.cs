namespace CasinoCardGame.Data
{
    using UnityEngine;

 /// <summary>
    /// Implements logic to save/load data.
    /// </summary>
    public sealed class Saver : MonoBehaviour
    {
        /// <summary>
        /// Icon with guest texture.
        /// </summary>
        [SerializeField]
        private Texture2D guestIcon;

        /// <summary>
        /// Gets or sets icon of the user.
        /// </summary>
        /// <value> The user icon. </value>
        public byte[] UserIcon { get; set; }

        private void Awake()
        {
            // Encoded once at startup so the guest picture is available as PNG bytes before any
            // user icon replaces it.
            UserIcon = guestIcon.EncodeToPNG();
            // Kept across scene loads so the icon and the Escape handling survive switching
            // scenes.
            DontDestroyOnLoad(gameObject);
        }

        private void Update()
        {
            if (!Input.GetKeyDown(KeyCode.Escape))
            {
                return;
            }

            // Build index 1 quits the app and index 2 returns to index 1; Escape does nothing in
            // any other scene.
            switch (Application.loadedLevel)
            {
                case 1:
                    Application.Quit();
                    break;
                case 2:
                    Application.LoadLevel(1);
                    break;
            }
        }
    }
}

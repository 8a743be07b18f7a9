using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives all friends, who are avaliable to receive invite.
/// </summary>
public class ReceiveInviteFriends {

    /// <summary>
    /// Runs login first and then the invitable-friends fetch; onComplete is invoked once per
    /// successful command.
    /// </summary>
    public static void Receive(Action onComplete) {
        Queue<BaseServerCommand> commands = new Queue<BaseServerCommand>();

        // Both commands share one new GameObject so their components live together.
        var go = new GameObject();

        commands.Enqueue(go.AddComponent<FBLoginCommand>());
        commands.Enqueue( go.AddComponent<InvitableFriendsCommand>());

        var sq = SequenceCommands.Execute(commands);
        // Fires after each command that succeeds, not only at the end of the queue.
        sq.CommandProcessed = commandNumber => {
            Debug.Log("processed");
            onComplete();
        };
        // Both objects go once the sequence ends, so repeated calls leave none behind.
        sq.CommandFinish = sq.CommandFail = () => {
            GameObject.Destroy(go);
            GameObject.Destroy(sq.gameObject);
        };
    }
}

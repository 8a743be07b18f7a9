/*
 * Runs a queue of commands one after another on its own GameObject, starting each only after the
 * previous one reports through onComplete. Success raises the count and passes it to
 * CommandProcessed before the next command; failure calls CommandFail and stops; an empty queue
 * calls CommandFinish.
 */
using System.Collections.Generic;
using UnityEngine;

public class SequenceCommands : MonoBehaviour {

    private int commandNumber = 0;
    public System.Action<int> CommandProcessed = (int b) => { };
    public System.Action CommandFail = () => { };
    public System.Action CommandFinish = () => { };

    Queue<BaseServerCommand> commands = new Queue<BaseServerCommand>();

    public static SequenceCommands Execute(Queue<BaseServerCommand> cmds) {
		GameObject go = new GameObject("ServerCommands");
		SequenceCommands sc = go.AddComponent<SequenceCommands>();

        sc.commandNumber = 0;
        sc.commands = cmds;
        // next runs before Execute returns, so handlers set on the returned object miss any
        // completion that happens synchronously inside the first execute.
        sc.next();

        return sc;
    }

    void next() {
          if (commands.Count == 0) {
        			CommandFinish();

        			Debug.Log("Queue finished");
        			return;
          }

		BaseServerCommand nextCmd = commands.Dequeue();

        if(nextCmd != null) {
			nextCmd.onComplete = (succes) => {
                if(succes) {
                    commandNumber++;
                    CommandProcessed(commandNumber);
                    next();
                } else {
                    CommandFail();
                    Debug.LogError("Commands sequence have been stopped, because of " + nextCmd.ToString() + " fails");
                }
            };

			nextCmd.execute();
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

public class FBLoginCommand : BaseServerCommand {
    private IEnumerable<string> permission = new List<string>() { "user_friends" };
    private int alreadyTried = 0;
    private int maxTryCount = 3;

    public override void execute() {
        if (FB.IsLoggedIn) {
            Debug.LogError("login");
            onComplete(true);
        } else {
            FB.Login("user_friends", result => {
                if (FB.IsLoggedIn) {
                    // Success is read from FB.IsLoggedIn, not from the result object.
                    onComplete(true);
                } else {
                    // The counter is checked before it is incremented, so with maxTryCount 3 the
                    // login is retried on counts 0 to 3, four retries after the first attempt, and
                    // fails on the fifth refusal.
                    if (alreadyTried <= maxTryCount) {
                        execute();
                    } else {
                        onComplete(false);
                    }

                    // This runs after the nested execute() has already been started, so the retry
                    // sees the old count until its own callback fires.
                    alreadyTried += 1;
                }
            });

        }
    }
}

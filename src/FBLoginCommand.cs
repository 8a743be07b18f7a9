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
                    // The refusal is counted before the check, so with maxTryCount 3 the login is
                    // tried three times in all.
                    alreadyTried += 1;
                    if (alreadyTried < maxTryCount) {
                        execute();
                    } else {
                        onComplete(false);
                    }
                }
            });

        }
    }
}

/*
 * Collects the signed-in user's invitable friends from the Facebook Graph API one page per
 * request, then drops those already marked invited in PlayerPrefs. Each page is appended to the
 * users list and published to FacebookFriendsManager at once, so that list grows during paging;
 * the filtered list replaces it before onComplete(true).
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CasinoCardGame.Logic;
using Facebook;
using SimpleJSON;
using UnityEngine;
using UnityLibrary.Services;
using Json = SimpleJSON.JSON;

public class InvitableFriendsCommand : BaseServerCommand {
    private string lastUrl = string.Empty;
    private List<JSONNode> users = new List<JSONNode>();
    private int requestedCount = 0;
    private int receivedCount = 0;

    private void InvitablesUsers(System.Action<List<JSONNode>> usersResult) {
        // lastUrl and users keep their values on this component between calls, so a later call
        // starts from the last URL requested and appends to the same list.
        if(lastUrl == string.Empty)
            lastUrl = "me/invitable_friends";

        FB.API(lastUrl, HttpMethod.GET, result => {
            JSONNode page = Json.Parse(result.Text);
            JSONArray arr = page["data"].AsArray;
            foreach(JSONNode t in arr) {
                users.Add(t);
            }

            Container.Get<FacebookFriendsManager>().InvitableFriendsJSON = users;

            if(page["paging"]["next"].Value != string.Empty) {
                string pattern = @"https://graph.facebook.com/v[0-9].[0-9]/";
                // The next link is a full URL but FB.API takes a path, so the regex strips the
                // graph host and version prefix, leaving path and query.
                this.lastUrl = Regex.Replace(page["paging"]["next"].Value, pattern, string.Empty);
                InvitablesUsers(usersResult);
            } else {
                usersResult(users);
            }
        });
    }

    public override void execute() {
        InvitablesUsers(_users => {
            // A friend counts as invited when PlayerPrefs holds a key of the friend's id plus
            // _invited.
            _users = _users.Where(p => (PlayerPrefs.HasKey(p["id"].Value + "_invited") == false)).ToList();
            Container.Get<FacebookFriendsManager>().InvitableFriendsJSON = _users;
            Debug.LogError("Invite received" + _users.Count);
            requestedCount = 0;
            onComplete(true);
        });
    }
}

/*
 * Adapts the static FB calls to the IFacebookPlatform callback style. Graph queries go through
 * Graph, which turns an FB result into a parsed JSON object or an error. Profiles then maps a
 * "data" array of user entries to profiles through ToProfile. Outcomes reach the caller through
 * EventSender.SendEvent, except that Graph hands a parsed answer straight to its private
 * onSuccess. The only login state read is FB's own IsLoggedIn and UserId. The methods that are not
 * available answer onError at once without calling FB.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;
using UnityLibrary.Additions;
using HttpMethod = Facebook.HttpMethod;

namespace UnityLibrary.Social.Facebook
{
    /// <summary>
    /// IFacebookPlatform over the Facebook SDK (FB). Graph answers are read with MiniJSON; every answer
    /// comes through the callbacks. Scores, feed posts and payments are not available here: they answer
    /// with an error.
    /// </summary>
    public sealed class FacebookPlatform : IFacebookPlatform
    {
        /// <summary>
        /// Permissions asked for at login, passed as one comma-separated string.
        /// </summary>
        private const string LOGIN_SCOPE = "public_profile,user_friends";

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check; it is raised
        /// after every login attempt with whether the user ended up logged in.
        /// </summary>
        public event Action<bool> LoggedIn = b => { };

        public bool IsLoggedIn
        {
            get { return FB.IsLoggedIn; }
        }

        public string AccessToken
        {
            get { return FB.AccessToken; }
        }

        /// <summary>
        /// LoggedIn is raised before onComplete or onError, so its handlers see the new login state
        /// first.
        /// </summary>
        public void Login(Action onComplete = null, Action<SocialErrorResult> onError = null)
        {
            FB.Login(LOGIN_SCOPE, result =>
                {
                    // Success is read from FB.IsLoggedIn, as the SDK's result carries no flag of its own.
                    LoggedIn(FB.IsLoggedIn);
                    if (FB.IsLoggedIn)
                    {
                        EventSender.SendEvent(onComplete);
                    }
                    else
                    {
                        // When the SDK gives no error text, a fixed message is used so onError
                        // still gets one.
                        EventSender.SendEvent(onError, new SocialErrorResult(result.Error ?? "Facebook login failed"));
                    }
                });
        }

        public void Logout()
        {
            FB.Logout();
        }

        /// <summary>
        /// Answers onError at once; the score is not sent.
        /// </summary>
        public void PostMyScore(int score, Action onComplete = null, Action<SocialErrorResult> onError = null)
        {
            EventSender.SendEvent(onError, new SocialErrorResult("Not available here"));
        }

        /// <summary>
        /// The user's own profile ("me").
        /// </summary>
        public void UserProfile(Action<IFacebookProfile> onComplete, Action<SocialErrorResult> onError = null)
        {
            // A Graph failure goes to onError inside Graph. A parsed "me" answer becomes one
            // profile, whose IsUser is true when its id equals FB.UserId.
            Graph("me", answer => EventSender.SendEvent(onComplete, ToProfile(answer)), onError);
        }

        /// <summary>
        /// The user's friends who use the app ("me/friends").
        /// </summary>
        public void AppFriends(Action<IEnumerable<IFacebookProfile>> onComplete, Action<SocialErrorResult> onError = null)
        {
            Profiles("me/friends", onComplete, onError);
        }

        /// <summary>
        /// The app's users the Graph lets the user see: the same list as AppFriends.
        /// </summary>
        public void AppUsers(Action<IEnumerable<IFacebookProfile>> onComplete, Action<SocialErrorResult> onError = null)
        {
            Profiles("me/friends", onComplete, onError);
        }

        /// <summary>
        /// The scores of the user and friends ("app/scores": data of { id, name, score }).
        /// </summary>
        public void Leaderboard(Action<IEnumerable<IFacebookProfile>> onComplete, Action<SocialErrorResult> onError = null)
        {
            Profiles("app/scores", onComplete, onError);
        }

        /// <summary>
        /// The picture at "{id}/picture".
        /// </summary>
        public void GetUserIcon(string facebookId, Action<Texture2D> onComplete, Action<SocialErrorResult> onError = null)
        {
            // Picture answers are not parsed through Answer. FBResult.Texture supplies the image,
            // and a null texture counts as failure even when there is no error text.
            FB.API(facebookId + "/picture", HttpMethod.GET, result =>
                {
                    var texture = string.IsNullOrEmpty(result.Error) ? result.Texture : null;
                    if (texture != null)
                    {
                        EventSender.SendEvent(onComplete, texture);
                    }
                    else
                    {
                        // With no error text, the message names the id whose picture was missing.
                        EventSender.SendEvent(onError, new SocialErrorResult(result.Error ?? "No picture for " + facebookId));
                    }
                });
        }

        public void Share(FacebookShareData data, Action<FacebookRequestData> onComplete = null, Action<SocialErrorResult> onError = null)
        {
            EventSender.SendEvent(onError, new SocialErrorResult("Not available here"));
        }

        /// <summary>
        /// Sends an app request to data.To; answers with the recipients' ids that are numbers.
        /// </summary>
        public void SendInvite(FacebookInvitationData data, Action<IEnumerable<double>> onComplete = null, Action<SocialErrorResult> onError = null)
        {
            // Every FacebookInvitationData field goes to FB.AppRequest as it is.
            FB.AppRequest(data.Message, data.To, data.Filters, data.ExcludeIds, data.MaxRecipients, data.Data, data.Title, result =>
                {
                    var answer = Answer(result);
                    if (answer == null)
                    {
                        EventSender.SendEvent(onError, new SocialErrorResult(result.Error ?? "Invite failed"));
                        return;
                    }
                    object to;
                    var recipients = new List<double>();
                    // A missing or non-list "to" gives an empty list and still counts as success.
                    if (answer.TryGetValue("to", out to) && to is List<object>)
                    {
                        foreach (var recipient in (List<object>)to)
                        {
                            double number;
                            // Each recipient is turned to text and parsed as an invariant-culture
                            // number, so "1234" gives 1234.0. A recipient that is not a number is
                            // dropped rather than failing the whole answer.
                            if (double.TryParse(Convert.ToString(recipient, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                            {
                                recipients.Add(number);
                            }
                        }
                    }
                    EventSender.SendEvent<IEnumerable<double>>(onComplete, recipients);
                });
        }

        public void Pay(FacebookPaymentData data, Action onComplete = null, Action<SocialErrorResult> onError = null)
        {
            EventSender.SendEvent(onError, new SocialErrorResult("Not available here"));
        }

        /// <summary>
        /// Shared by AppFriends, AppUsers and Leaderboard. Entries of "data" that are not JSON
        /// objects are skipped, and a missing or non-list "data" gives an empty list rather than an
        /// error.
        /// </summary>
        private void Profiles(string path, Action<IEnumerable<IFacebookProfile>> onComplete, Action<SocialErrorResult> onError)
        {
            Graph(path, answer =>
                {
                    object data;
                    answer.TryGetValue("data", out data);
                    var profiles = (data as List<object> ?? new List<object>())
                        .OfType<Dictionary<string, object>>()
                        .Select(entry => ToProfile(entry))
                        .ToList();
                    EventSender.SendEvent<IEnumerable<IFacebookProfile>>(onComplete, profiles);
                },
                onError);
        }

        /// <summary>
        /// Either onSuccess gets the parsed object or onError gets an error. A JSON answer whose
        /// top level is not an object is treated as bad too. onSuccess is called directly, not
        /// through EventSender.
        /// </summary>
        private void Graph(string path, Action<Dictionary<string, object>> onSuccess, Action<SocialErrorResult> onError)
        {
            FB.API(path, HttpMethod.GET, result =>
                {
                    var answer = Answer(result);
                    if (answer == null)
                    {
                        EventSender.SendEvent(onError, new SocialErrorResult(result.Error ?? "Bad answer from " + path));
                    }
                    else
                    {
                        onSuccess(answer);
                    }
                });
        }

        /// <summary>
        /// A profile from a Graph user ({ id, name }, with a score when there is one).
        /// </summary>
        private IFacebookProfile ToProfile(Dictionary<string, object> entry)
        {
            object score;
            entry.TryGetValue("score", out score);
            var id = Text(entry, "id");
            // For example, { "id": "42", "name": "Ann", "score": 7 } gives id "42" and score 7,
            // with IsUser true only when FB.UserId is "42". A missing or null score gives 0.
            return new FacebookProfile(this, id, Text(entry, "name"), score == null ? 0 : Convert.ToInt32(score, CultureInfo.InvariantCulture), id == FB.UserId);
        }

        private static Dictionary<string, object> Answer(FBResult result)
        {
            // An answer with error text is never parsed. One without error text is parsed by
            // MiniJSON and kept only if its top level is an object.
            return string.IsNullOrEmpty(result.Error) ? Json.Deserialize(result.Text) as Dictionary<string, object> : null;
        }

        private static string Text(Dictionary<string, object> values, string key)
        {
            object value;
            // A missing or null key gives an empty string. Any other value is turned to text in
            // the invariant culture, so a numeric id 42 gives "42".
            return values.TryGetValue(key, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : string.Empty;
        }
    }
}

// Stand-in for the Facebook Unity SDK (global FB, FBResult, Facebook.HttpMethod), written for this project's
// scripts: a plain sign-in service whose Graph answers come from the JSON file named by FB_GRAPH_FILE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Facebook;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod
    {
        GET
    }

    /// <summary>
    /// Control of the stand-in for tests and the host.
    /// </summary>
    public static class FacebookStandIn
    {
        /// <summary>
        /// Every app request sent (FB.AppRequest), in order.
        /// </summary>
        public static readonly List<AppRequestRecord> AppRequests = new List<AppRequestRecord>();

        /// <summary>
        /// Not initialised, logged out, no app requests.
        /// </summary>
        public static void Reset()
        {
            FB.IsInitialized = false;
            FB.IsLoggedIn = false;
            FB.UserId = string.Empty;
            FB.AccessToken = string.Empty;
            AppRequests.Clear();
        }

        /// <summary>
        /// The answer for a Graph path (exact key, leading '/' ignored) from the file named by
        /// FB_GRAPH_FILE, as JSON text; null when there is no file or no such key.
        /// </summary>
        public static string GraphAnswer(string path)
        {
            var file = Environment.GetEnvironmentVariable("FB_GRAPH_FILE");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return null;
            }
            using (var document = JsonDocument.Parse(File.ReadAllText(file)))
            {
                JsonElement answer;
                return document.RootElement.TryGetProperty((path ?? string.Empty).TrimStart('/'), out answer) ? answer.GetRawText() : null;
            }
        }

        public sealed class AppRequestRecord
        {
            public string[] To;
        }
    }
}

public delegate void InitDelegate();

public delegate void FacebookDelegate(FBResult result);

/// <summary>
/// The answer of a Facebook call: the response text, or an error.
/// </summary>
public sealed class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }

    public string Error { get; private set; }

    /// <summary>
    /// The image at data.url of the answer when that is a local file (a picture answer), else null.
    /// </summary>
    public Texture2D Texture
    {
        get
        {
            try
            {
                using (var document = JsonDocument.Parse(Text))
                {
                    var url = document.RootElement.GetProperty("data").GetProperty("url").GetString();
                    var path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                    if (!File.Exists(path))
                    {
                        return null;
                    }
                    var texture = new Texture2D(2, 2);
                    texture.LoadImage(File.ReadAllBytes(path));
                    return texture;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

/// <summary>
/// The Facebook SDK's entry point. Every answer arrives on a later frame.
/// </summary>
public static class FB
{
    public static bool IsInitialized { get; internal set; }

    public static bool IsLoggedIn { get; internal set; }

    public static string UserId { get; internal set; }

    public static string AccessToken { get; internal set; }

    public static void Init(InitDelegate onInitComplete)
    {
        IsInitialized = true;
        Engine.Post(() => onInitComplete?.Invoke());
    }

    /// <summary>
    /// Logs in when a Graph file is given (FB_GRAPH_FILE); without it the user stays logged out. The
    /// user id is the id in the file's "me" answer.
    /// </summary>
    public static void Login(string scope, FacebookDelegate callback)
    {
        var file = Environment.GetEnvironmentVariable("FB_GRAPH_FILE");
        IsLoggedIn = !string.IsNullOrEmpty(file) && File.Exists(file);
        FBResult result = new FBResult("{\"cancelled\":true}", "Login cancelled");
        if (IsLoggedIn)
        {
            var me = Facebook.MiniJSON.Json.Deserialize(FacebookStandIn.GraphAnswer("me")) as Dictionary<string, object>;
            object id;
            UserId = me != null && me.TryGetValue("id", out id) ? Convert.ToString(id) : string.Empty;
            result = new FBResult("{\"user_id\":\"" + UserId + "\"}");
        }
        Engine.Post(() => callback?.Invoke(result));
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        UserId = string.Empty;
        AccessToken = string.Empty;
    }

    /// <summary>
    /// A Graph call answered from the Graph file. A path it does not hold answers with an error.
    /// </summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback)
    {
        var answer = IsLoggedIn ? FacebookStandIn.GraphAnswer(query) : null;
        var error = !IsLoggedIn ? "Not logged in" : answer == null ? "Unknown Graph path: " + query : null;
        var result = error == null
            ? new FBResult(answer)
            : new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", error } } } }), error);
        Engine.Post(() => callback?.Invoke(result));
    }

    /// <summary>
    /// Sends an app request to the given recipients (recorded in FacebookStandIn.AppRequests); answers
    /// with the request id and the recipients.
    /// </summary>
    public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients,
        string data, string title, FacebookDelegate callback)
    {
        FBResult result;
        if (IsLoggedIn)
        {
            FacebookStandIn.AppRequests.Add(new FacebookStandIn.AppRequestRecord { To = to ?? new string[0] });
            result = new FBResult(JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "request", FacebookStandIn.AppRequests.Count.ToString() },
                { "to", to ?? new string[0] }
            }));
        }
        else
        {
            result = new FBResult("{\"cancelled\":true}", "Not logged in");
        }
        Engine.Post(() => callback?.Invoke(result));
    }
}

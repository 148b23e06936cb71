// Stand-in for Facebook.Unity.FB (Facebook sign-in SDK, not available here): initializes, logs in
// as the user that FacebookStandIn names (cancelled when none is named), and answers the dialogs
// and Graph API calls through the callbacks given, at once.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Answers every call from local state instead of reaching Facebook: login and token refresh
    /// issue fresh tokens through FacebookStandIn and store them in AccessToken.CurrentAccessToken,
    /// LogOut clears it, app requests and feed posts get ids made from counters in this class, and
    /// Graph calls are answered by FacebookStandIn.AnswerGraph from the user and friends it names,
    /// so the settings there must be set before a login for these calls to succeed.
    /// </summary>
    public static class FB
    {
        static int s_requestCount;
        static int s_postCount;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get
            {
                AccessToken token = AccessToken.CurrentAccessToken;
                return token != null && token.ExpirationTime > DateTime.UtcNow;
            }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// Does nothing in this stub, while the real SDK logs an app activation event to Facebook.
        /// </summary>
        public static void ActivateApp()
        {
        }

        /// <summary>Logs in as FacebookStandIn.User; when no user is named the login is cancelled.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            FacebookStandIn.Person user = FacebookStandIn.NamedUser;
            if (user == null)
            {
                Answer(callback, FacebookResult.Cancel());
                return;
            }

            AccessToken token = FacebookStandIn.IssueToken(user.Id);
            AccessToken.CurrentAccessToken = token;

            string granted = permissions != null ? string.Join(",", permissions) : "public_profile";
            Answer(callback, FacebookResult.Success(new Dictionary<string, object>()
            {
                { "user_id", token.UserId },
                { "access_token", token.TokenString },
                { "expiration_timestamp", new DateTimeOffset(token.ExpirationTime).ToUnixTimeSeconds() },
                { "permissions", granted },
                { "granted_permissions", granted },
                { "declined_permissions", string.Empty }
            }));
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>Sends the request to the ids or invite tokens in "to" and answers the ids it went
        /// to; with no one named the dialog is cancelled, as there is no one to pick.</summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IResult> callback = null)
        {
            if (!IsLoggedIn)
            {
                Answer(callback, FacebookStandIn.NoTokenFailure());
                return;
            }

            var recipients = new List<string>();
            if (to != null)
            {
                foreach (string entry in to)
                {
                    string id = FacebookStandIn.InvitedId(entry);
                    if (!string.IsNullOrEmpty(id) && !recipients.Contains(id))
                    {
                        recipients.Add(id);
                    }
                }
            }
            if (maxRecipients.HasValue && recipients.Count > maxRecipients.Value)
            {
                recipients.RemoveRange(maxRecipients.Value, recipients.Count - maxRecipients.Value);
            }

            if (recipients.Count == 0)
            {
                Answer(callback, FacebookResult.Cancel());
                return;
            }

            // Request ids are numbered upward from 100001 by this process, unlike the real SDK,
            // whose ids come from Facebook's servers.
            ++s_requestCount;
            Answer(callback, FacebookResult.Success(new Dictionary<string, object>()
            {
                { "request", (100000 + s_requestCount).ToString() },
                { "to", string.Join(",", recipients) }
            }));
        }

        /// <summary>Posts to the feed of toId (the user's own when empty) and answers the post id.</summary>
        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IResult> callback = null)
        {
            if (!IsLoggedIn)
            {
                Answer(callback, FacebookStandIn.NoTokenFailure());
                return;
            }

            ++s_postCount;
            string owner = string.IsNullOrEmpty(toId) ? AccessToken.CurrentAccessToken.UserId : toId;
            string postId = owner + "_" + s_postCount.ToString();
            Answer(callback, FacebookResult.Success(new Dictionary<string, object>()
            {
                { "id", postId },
                { "post_id", postId }
            }));
        }

        /// <summary>Answers the Graph API calls for the logged in user and the friends that
        /// FacebookStandIn lists.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Answer(callback, FacebookStandIn.AnswerGraph(query));
        }

        public static class Canvas
        {
            /// <summary>Canvas payments exist only on the web canvas; here they fail.</summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IResult> callback = null)
            {
                Answer(callback, FacebookResult.Failure("Canvas payments are only available on the web canvas", "FacebookApiException", 1));
            }
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                if (!IsLoggedIn)
                {
                    Answer(callback, FacebookStandIn.NoTokenFailure());
                    return;
                }

                AccessToken token = FacebookStandIn.IssueToken(AccessToken.CurrentAccessToken.UserId);
                AccessToken.CurrentAccessToken = token;
                Answer(callback, FacebookResult.Success(new Dictionary<string, object>()
                {
                    { "user_id", token.UserId },
                    { "access_token", token.TokenString },
                    { "expiration_timestamp", new DateTimeOffset(token.ExpirationTime).ToUnixTimeSeconds() }
                }));
            }
        }

        static void Answer<T>(FacebookDelegate<T> callback, FacebookResult result) where T : class, IResult
        {
            if (callback != null)
            {
                callback(result as T);
            }
        }
    }
}

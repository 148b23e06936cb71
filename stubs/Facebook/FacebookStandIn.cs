// Stand-in settings and Graph API answers for the Facebook sign-in SDK (not available here): who
// logs in, who the friends are, and the Graph data computed from them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FacebookStandIn
    {
        internal sealed class Person
        {
            public string Id;
            public string Name;
        }

        /// <summary>How long a token issued at login or refresh stays valid.</summary>
        static readonly TimeSpan TokenLifetime = TimeSpan.FromDays(60);

        /// <summary>Graph's size for a picture asked for without width and height.</summary>
        const int DefaultPictureSize = 50;

        /// <summary>
        /// The user that a login logs in as, "id:name" (e.g. "1001:Alex Kim"). Empty: no one, and a
        /// login is cancelled. Defaults from the environment variable FB_STANDIN_USER.
        /// </summary>
        public static string User { get; set; } = Environment.GetEnvironmentVariable("FB_STANDIN_USER") ?? string.Empty;

        /// <summary>
        /// The user's friends who play the game, "id:name,id:name". Defaults from the environment
        /// variable FB_STANDIN_FRIENDS.
        /// </summary>
        public static string Friends { get; set; } = Environment.GetEnvironmentVariable("FB_STANDIN_FRIENDS") ?? string.Empty;

        /// <summary>
        /// The user's friends who don't play the game yet, "id:name,id:name": the ones the game may
        /// invite. Defaults from the environment variable FB_STANDIN_INVITABLE_FRIENDS.
        /// </summary>
        public static string InvitableFriends { get; set; } = Environment.GetEnvironmentVariable("FB_STANDIN_INVITABLE_FRIENDS") ?? string.Empty;

        /// <summary>The invite tokens answered for invitable friends, each to its friend's id.</summary>
        static readonly Dictionary<string, string> s_inviteTokens = new Dictionary<string, string>();

        internal static Person NamedUser
        {
            get { return ParsePerson(User); }
        }

        internal static List<Person> NamedFriends
        {
            get { return ParsePeople(Friends); }
        }

        internal static List<Person> NamedInvitableFriends
        {
            get { return ParsePeople(InvitableFriends); }
        }

        /// <summary>The friend's id for an invite token answered before; anything else as it is.</summary>
        internal static string InvitedId(string to)
        {
            string id;
            return to != null && s_inviteTokens.TryGetValue(to, out id) ? id : to;
        }

        internal static AccessToken IssueToken(string userId)
        {
            return new AccessToken(Guid.NewGuid().ToString("N"), userId, DateTime.UtcNow.Add(TokenLifetime));
        }

        internal static FacebookResult NoTokenFailure()
        {
            return FacebookResult.Failure("An active access token must be used to query information about the current user.", "OAuthException", 2500);
        }

        /// <summary>
        /// Answers a Graph API GET for the logged in user and the friends: "/{id}?fields=...",
        /// "/?ids=a,b&amp;fields=...", "/{id}/picture?width=..&amp;height=..", "/{id}/friends?fields=..&amp;limit=..",
        /// "/{id}/invitable_friends". "me" is the logged in user.
        /// </summary>
        internal static FacebookResult AnswerGraph(string query)
        {
            if (!FB.IsLoggedIn)
            {
                return NoTokenFailure();
            }

            Person me = FindPerson(AccessToken.CurrentAccessToken.UserId);
            if (me == null)
            {
                // The settings changed after the login: the token's user is no longer known.
                return FacebookResult.Failure("Error validating access token: the session is invalid.", "OAuthException", 190);
            }

            string path = query ?? string.Empty;
            string queryString = string.Empty;
            int mark = path.IndexOf('?');
            if (mark >= 0)
            {
                queryString = path.Substring(mark + 1);
                path = path.Substring(0, mark);
            }
            Dictionary<string, string> parameters = ParseParameters(queryString);
            string[] segments = path.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string fields;
            parameters.TryGetValue("fields", out fields);

            if (segments.Length == 0)
            {
                string ids;
                if (!parameters.TryGetValue("ids", out ids) || string.IsNullOrEmpty(ids))
                {
                    return UnsupportedRequest(query);
                }
                var answer = new Dictionary<string, object>();
                foreach (string id in ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Person person = FindPerson(Resolve(id, me));
                    if (person == null)
                    {
                        return FacebookResult.Failure("(#803) Some of the aliases you requested do not exist: " + id, "OAuthException", 803);
                    }
                    answer[id] = Describe(person, fields);
                }
                return FacebookResult.Success(answer);
            }

            Person subject = FindPerson(Resolve(segments[0], me));
            if (subject == null || segments.Length > 2)
            {
                return UnsupportedRequest(query);
            }

            if (segments.Length == 1)
            {
                return FacebookResult.Success(Describe(subject, fields));
            }

            switch (segments[1])
            {
                case "picture":
                    return FacebookResult.Image(new Texture2D(
                        ReadInt(parameters, "width", DefaultPictureSize),
                        ReadInt(parameters, "height", DefaultPictureSize)));

                case "friends":
                {
                    if (subject.Id != me.Id)
                    {
                        return UnsupportedRequest(query);
                    }
                    List<Person> friends = NamedFriends;
                    friends.RemoveAll(f => f.Id == me.Id);
                    int limit = ReadInt(parameters, "limit", 25);
                    var data = new List<object>();
                    for (int i = 0; i < friends.Count && i < limit; ++i)
                    {
                        data.Add(Describe(friends[i], fields));
                    }
                    return FacebookResult.Success(new Dictionary<string, object>()
                    {
                        { "data", data },
                        { "summary", new Dictionary<string, object>() { { "total_count", friends.Count } } }
                    });
                }

                case "invitable_friends":
                {
                    // The friends who don't play, each with an invite token for AppRequest's "to" in
                    // place of the id; they have no picture of their own.
                    if (subject.Id != me.Id)
                    {
                        return UnsupportedRequest(query);
                    }
                    List<Person> invitable = NamedInvitableFriends;
                    invitable.RemoveAll(f => f.Id == me.Id || NamedFriends.Exists(p => p.Id == f.Id));
                    int limit = ReadInt(parameters, "limit", 25);
                    var data = new List<object>();
                    for (int i = 0; i < invitable.Count && i < limit; ++i)
                    {
                        string token = Guid.NewGuid().ToString("N");
                        s_inviteTokens[token] = invitable[i].Id;
                        data.Add(new Dictionary<string, object>()
                        {
                            { "id", token },
                            { "name", invitable[i].Name },
                            { "picture", new Dictionary<string, object>() { { "data", new Dictionary<string, object>() { { "is_silhouette", true }, { "url", string.Empty } } } } }
                        });
                    }
                    return FacebookResult.Success(new Dictionary<string, object>() { { "data", data } });
                }
            }

            return UnsupportedRequest(query);
        }

        static FacebookResult UnsupportedRequest(string query)
        {
            return FacebookResult.Failure("Unsupported get request: " + query, "GraphMethodException", 100);
        }

        static string Resolve(string id, Person me)
        {
            return id == "me" ? me.Id : id;
        }

        /// <summary>The logged in user or one of the friends, by id.</summary>
        static Person FindPerson(string id)
        {
            Person user = NamedUser;
            if (user == null || string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (user.Id == id)
            {
                return user;
            }
            return NamedFriends.Find(f => f.Id == id);
        }

        /// <summary>The fields asked for (id and name when none are) that the settings can answer.</summary>
        static Dictionary<string, object> Describe(Person person, string fields)
        {
            if (string.IsNullOrEmpty(fields))
            {
                fields = "id,name";
            }

            string name = person.Name;
            int space = name.IndexOf(' ');
            string firstName = space > 0 ? name.Substring(0, space) : name;
            string lastName = space > 0 ? name.Substring(space + 1).Trim() : string.Empty;

            var answer = new Dictionary<string, object>();
            foreach (string field in fields.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                switch (field.Trim())
                {
                    case "id":
                        answer["id"] = person.Id;
                        break;
                    case "name":
                        answer["name"] = name;
                        break;
                    case "first_name":
                        answer["first_name"] = firstName;
                        break;
                    case "last_name":
                        if (lastName.Length > 0)
                        {
                            answer["last_name"] = lastName;
                        }
                        break;
                    case "installed":
                        // The user and the friends listed all play the game.
                        answer["installed"] = true;
                        break;
                }
            }
            if (!answer.ContainsKey("id"))
            {
                answer["id"] = person.Id;
            }
            return answer;
        }

        static List<Person> ParsePeople(string list)
        {
            var people = new List<Person>();
            if (string.IsNullOrEmpty(list))
            {
                return people;
            }
            foreach (string entry in list.Split(','))
            {
                Person person = ParsePerson(entry);
                if (person != null && !people.Exists(f => f.Id == person.Id))
                {
                    people.Add(person);
                }
            }
            return people;
        }

        static Person ParsePerson(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            int colon = text.IndexOf(':');
            string id = (colon >= 0 ? text.Substring(0, colon) : text).Trim();
            string name = colon >= 0 ? text.Substring(colon + 1).Trim() : string.Empty;
            if (id.Length == 0)
            {
                return null;
            }
            return new Person { Id = id, Name = name.Length > 0 ? name : id };
        }

        static Dictionary<string, string> ParseParameters(string queryString)
        {
            var parameters = new Dictionary<string, string>();
            foreach (string pair in queryString.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = equals >= 0 ? pair.Substring(0, equals) : pair;
                string value = equals >= 0 ? Uri.UnescapeDataString(pair.Substring(equals + 1)) : string.Empty;
                parameters[Uri.UnescapeDataString(key)] = value;
            }
            return parameters;
        }

        static int ReadInt(Dictionary<string, string> parameters, string key, int fallback)
        {
            string text;
            int value;
            if (parameters.TryGetValue(key, out text) && int.TryParse(text, out value) && value > 0)
            {
                return value;
            }
            return fallback;
        }
    }
}

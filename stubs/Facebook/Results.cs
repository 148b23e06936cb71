// Stand-in for the result types of Facebook.Unity (Facebook sign-in SDK, not available here): the
// interfaces the callbacks receive, and the one result class that the stand-in answers with.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAccessTokenRefreshResult : IResult
    {
    }

    internal sealed class FacebookResult : IGraphResult, ILoginResult, IAccessTokenRefreshResult
    {
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
        public Texture2D Texture { get; private set; }

        /// <summary>A successful answer carrying a JSON object.</summary>
        internal static FacebookResult Success(Dictionary<string, object> result)
        {
            return new FacebookResult
            {
                ResultDictionary = result,
                RawResult = MiniJSON.Json.Serialize(result)
            };
        }

        /// <summary>A successful answer carrying an image.</summary>
        internal static FacebookResult Image(Texture2D texture)
        {
            return new FacebookResult
            {
                Texture = texture,
                RawResult = string.Empty
            };
        }

        /// <summary>The user closed the dialog without going on.</summary>
        internal static FacebookResult Cancel()
        {
            var result = new Dictionary<string, object>() { { "cancelled", true } };
            return new FacebookResult
            {
                Cancelled = true,
                ResultDictionary = result,
                RawResult = MiniJSON.Json.Serialize(result)
            };
        }

        /// <summary>A failed call, in the error form that the Graph API answers with.</summary>
        internal static FacebookResult Failure(string message, string type, int code)
        {
            var result = new Dictionary<string, object>()
            {
                {
                    "error", new Dictionary<string, object>()
                    {
                        { "message", message },
                        { "type", type },
                        { "code", code }
                    }
                }
            };
            return new FacebookResult
            {
                Error = message,
                ResultDictionary = result,
                RawResult = MiniJSON.Json.Serialize(result)
            };
        }
    }
}

// Stand-in for Facebook.Unity.AccessToken (Facebook sign-in SDK, not available here): the token of
// the user logged in, or null.
using System;

namespace Facebook.Unity
{
    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId, DateTime expirationTime)
        {
            TokenString = tokenString;
            UserId = userId;
            ExpirationTime = expirationTime;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public DateTime ExpirationTime { get; private set; }

        public string UserId { get; private set; }

        internal string TokenString { get; private set; }
    }
}

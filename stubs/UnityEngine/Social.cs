// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms as they behave on a phone with
// Google Play Games active but unavailable: the local user never signs in (Authenticate answers
// false), scores are not reported (ReportScore answers false), and the leaderboard UI only prints
// a line through Engine.Log.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public string id => string.Empty;
            public string userName => string.Empty;
            public bool authenticated => false;

            public void Authenticate(Action<bool> callback)
            {
                Engine.Log("[play games] sign-in failed");
                callback?.Invoke(false);
            }
        }

        static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser => user;

        public static void ShowLeaderboardUI()
        {
            Engine.Log("[play games] show leaderboard");
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Engine.Log("[play games] report score " + score + " to " + board + ": not signed in");
            callback?.Invoke(false);
        }
    }
}

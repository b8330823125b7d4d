// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi): the
// configuration and activation calls. Play Games is not on this machine, so signing in through
// Social.localUser never succeeds (see UnityEngine/Social.cs).
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        PlayGamesPlatform() { }

        public static bool DebugLogEnabled { get; set; }

        /// <summary>Play Games is not on this machine: the configuration changes nothing.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

        /// <summary>Makes Play Games the active social platform and returns it.</summary>
        public static PlayGamesPlatform Activate()
        {
            if (instance == null) instance = new PlayGamesPlatform();
            return instance;
        }
    }
}

// Stand-in for Google Play Games' PlayGamesPlatform: no service behind it, so sign-in answers false and scores
// and the leaderboard are only printed.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        /// Makes Play Games the platform Social forwards to.
        public static PlayGamesPlatform Activate()
        {
            instance ??= new PlayGamesPlatform();
            Social.Active = instance;
            return instance;
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("Leaderboard " + leaderboardId);
        }
    }
}

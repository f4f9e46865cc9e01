// Stand-in for the Google Play Games plugin: sign-in always succeeds as a local player, reported
// scores are kept per leaderboard (the best one) and printed, and opening the achievements or
// leaderboards screen prints that it opened.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public enum SignInStatus
    {
        Success,
        Canceled
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        public bool IsAuthenticated { get; private set; }

        // Leaderboard id -> best score reported to it.
        public Dictionary<string, long> Scores { get; } = new Dictionary<string, long>();

        public SignInStatus Authenticate()
        {
            IsAuthenticated = true;
            return SignInStatus.Success;
        }

        public void ReportScore(long score, string leaderboardId)
        {
            long best;
            if (!Scores.TryGetValue(leaderboardId, out best) || score > best)
                Scores[leaderboardId] = score;
            Console.WriteLine("Play Games: score " + score + " reported to " + leaderboardId);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("Play Games: achievements screen opened");
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("Play Games: leaderboards screen opened");
        }
    }
}

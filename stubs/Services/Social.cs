// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: a local user that signs in at once; achievement progress and scores are kept in memory and read back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
    }

    public interface IScore
    {
        string leaderboardID { get; }
        long value { get; }
        string userID { get; }
        string formattedValue { get; }
        DateTime date { get; }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string userName => "Player";
        public string id => "local";

        /// <summary>
        /// Sign-in always succeeds at once with a fixed name and id here, while in Unity the result
        /// depends on the active social platform.
        /// </summary>
        public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        public void Authenticate(Action<bool, string> callback) { authenticated = true; callback?.Invoke(true, null); }
    }

    public class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed => percentCompleted >= 100.0;
    }

    public class Score : IScore
    {
        public string leaderboardID { get; set; }
        public long value { get; set; }
        public string userID { get; set; }
        public string formattedValue => value.ToString();
        public DateTime date { get; set; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly Dictionary<string, SocialPlatforms.Impl.Achievement> achievements = new Dictionary<string, SocialPlatforms.Impl.Achievement>();
        static readonly List<SocialPlatforms.Impl.Score> scores = new List<SocialPlatforms.Impl.Score>();

        public static ILocalUser localUser { get; } = new SocialPlatforms.Impl.LocalUser();

        // Progress only goes up, as on the real services.
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!achievements.TryGetValue(achievementID, out SocialPlatforms.Impl.Achievement a))
                achievements[achievementID] = a = new SocialPlatforms.Impl.Achievement { id = achievementID };
            a.percentCompleted = Math.Max(a.percentCompleted, progress);
            callback?.Invoke(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores.Add(new SocialPlatforms.Impl.Score { leaderboardID = board, value = score, userID = localUser.id, date = DateTime.Now });
            callback?.Invoke(true);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(achievements.Values.ToArray<IAchievement>());

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
            => callback?.Invoke(scores.Where(s => s.leaderboardID == leaderboardID).ToArray<IScore>());

        /// <summary>
        /// This stub only logs a line and shows no UI, unlike Unity, which opens the platform's own
        /// screen.
        /// </summary>
        public static void ShowAchievementsUI() => Debug.Log("Achievements UI shown");
        public static void ShowLeaderboardUI() => Debug.Log("Leaderboard UI shown");
    }
}

// Stand-in for Google Play Games: a local sign-in service that keeps achievements and leaderboard scores in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public partial class Achievement
    {
        public string Id;
        public string Name;
        /// <summary>
        /// Every achievement is worth a fixed 10 points here, rather than its configured value.
        /// </summary>
        public ulong Points = 10;
        public string UnlockedImageUrl = "";
        public bool IsUnlocked;
        public int CurrentSteps;
    }
}

namespace GooglePlayGames
{
    public partial class PlayGamesPlatform
    {
        // The service (it outlives the game); a test may set a fresh one.
        public static PlayGamesPlatform Instance { get; set; } = new PlayGamesPlatform();

        public readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>(); // best score per leaderboard
        bool authenticated;
        bool loaded;

        // Read back from PlayerPrefs ("id,unlocked,steps;..." and "leaderboard,best;...") on first use.
        void Load()
        {
            if (loaded) return;
            loaded = true;
            foreach (string[] f in Entries("PlayGamesAchievements"))
            {
                Achievement a = GetAchievement(f[0]);
                a.IsUnlocked = f[1] == "1";
                a.CurrentSteps = int.Parse(f[2]);
            }
            foreach (string[] f in Entries("PlayGamesScores")) scores[f[0]] = long.Parse(f[1]);
        }

        static IEnumerable<string[]> Entries(string key) =>
            PlayerPrefs.GetString(key).Split(';', StringSplitOptions.RemoveEmptyEntries).Select(e => e.Split(','));

        void Save()
        {
            PlayerPrefs.SetString("PlayGamesAchievements", string.Join(";", achievements.Values.Select(a => a.Id + "," + (a.IsUnlocked ? 1 : 0) + "," + a.CurrentSteps)));
            PlayerPrefs.SetString("PlayGamesScores", string.Join(";", scores.Select(s => s.Key + "," + s.Value)));
        }

        /// <summary>
        /// Only returns the instance; the real Activate also makes it Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        /// <summary>
        /// Sign-in always succeeds at once with no UI, unlike the real service, which can fail or
        /// be cancelled.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            Load();
            if (!authenticated) Debug.Log("[PlayGames] signed in as Local Player");
            authenticated = true;
            callback(true);
        }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        public void SignOut()
        {
            authenticated = false;
            Debug.Log("[PlayGames] signed out");
        }

        public Achievement GetAchievement(string id)
        {
            Load();
            if (!achievements.TryGetValue(id, out Achievement a))
                achievements[id] = a = new Achievement { Id = id, Name = id };
            return a;
        }

        public void UnlockAchievement(string id, Action<bool> callback)
        {
            if (authenticated) { GetAchievement(id).IsUnlocked = true; Save(); }
            callback?.Invoke(authenticated);
        }

        public void IncrementAchievement(string id, int steps, Action<bool> callback)
        {
            if (authenticated) { GetAchievement(id).CurrentSteps += steps; Save(); }
            callback?.Invoke(authenticated);
        }

        public void ReportScore(long score, string leaderboard, Action<bool> callback)
        {
            if (authenticated && (!scores.TryGetValue(leaderboard, out long best) || score > best)) { scores[leaderboard] = score; Save(); }
            callback?.Invoke(authenticated);
        }

        /// <summary>
        /// Only logs the unlocked count, where the real call opens the achievements screen;
        /// ShowLeaderboardUI likewise only logs.
        /// </summary>
        public void ShowAchievementsUI()
        {
            int unlocked = 0;
            foreach (Achievement a in achievements.Values) if (a.IsUnlocked) unlocked++;
            Debug.Log("[PlayGames] achievements unlocked: " + unlocked);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("[PlayGames] leaderboards: " + string.Join(", ", scores));
        }
    }
}

// Stand-ins for the publisher's SDK (TabTale) game-services parts:
// - ISocialService / SocialService: the sign-in service (leaderboards and achievements) is not rebuilt. The stand-in
//   records each call in Calls and the log, and signs in on Init (IsAuthenticated, then onAuthenticateEvent); scores and
//   achievement progress are taken only while signed in, else dropped with a log line.
// - LeaderboardConfigModel, AchievementsConfigModel: the ids of the game's leaderboards and achievements by name, read
//   from the game's config table Resources/Config/GameServices.json.
// - NetworkCheck and the show-leaderboard/achievements request signals, as the game injects them.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace TabTale
{
    public interface ISocialService
    {
        event Action<bool> onAuthenticateEvent;

        bool IsAuthenticated { get; }

        void Init();

        void ShowLeaderboard();

        void ShowAchievements();

        void SetPlayerScore(string leaderboardId, int score);

        void ReportProgress(string achievementId, int progress);
    }

    public class SocialService : ISocialService
    {
        public readonly List<string> Calls = new List<string>();

        public event Action<bool> onAuthenticateEvent;

        public bool IsAuthenticated { get; private set; }

        private void Record(string call)
        {
            Calls.Add(call);
            Debug.Log("[Social] " + call);
        }

        public void Init()
        {
            Record("Init");
            IsAuthenticated = true;
            onAuthenticateEvent?.Invoke(true);
        }

        public void ShowLeaderboard()
        {
            Record("ShowLeaderboard");
        }

        public void ShowAchievements()
        {
            Record("ShowAchievements");
        }

        public void SetPlayerScore(string leaderboardId, int score)
        {
            RecordSignedIn("SetPlayerScore " + leaderboardId + " " + score);
        }

        public void ReportProgress(string achievementId, int progress)
        {
            RecordSignedIn("ReportProgress " + achievementId + " " + progress);
        }

        // Scores and progress are taken only from a signed-in player, as the service does; otherwise dropped.
        private void RecordSignedIn(string call)
        {
            if (IsAuthenticated)
            {
                Record(call);
            }
            else
            {
                Debug.Log("[Social] dropped (not signed in): " + call);
            }
        }
    }

    public class NetworkCheck
    {
    }

    public class RequestShowLeaderboardSignal : strange.extensions.signal.impl.Signal
    {
    }

    public class RequestShowAchievementsSignal : strange.extensions.signal.impl.Signal
    {
    }

    public class LeaderboardConfigModel
    {
        public string GetLeaderboardId(string leaderboardName)
        {
            return GameServicesConfig.Id("leaderboards", leaderboardName);
        }
    }

    public class AchievementsConfigModel
    {
        public string GetAchievementId(string achievementName)
        {
            return GameServicesConfig.Id("achievements", achievementName);
        }
    }

    internal static class GameServicesConfig
    {
        // The id configured under the name, or null.
        internal static string Id(string table, string name)
        {
            TextAsset config = Resources.Load<TextAsset>("Config/GameServices");
            using (JsonDocument doc = JsonDocument.Parse(config.text))
            {
                JsonElement id;
                return doc.RootElement.GetProperty(table).TryGetProperty(name, out id) ? id.GetString() : null;
            }
        }
    }
}

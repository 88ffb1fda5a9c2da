// Stand-ins for the outside services behind the publisher's SDK (TabTale), which are not rebuilt here:
// - Analytics: the analytics sink behind TallenorFlurry. It prints each event with its parameters to the log.
// - Store: in-app purchases. Nothing is bought; only a test's own call marks a product bought.
// - Notifications: local notifications. It records the registration.
// - RewardedAds: rewarded videos. There is no video: it is not ready and a request gets no result, unless a test's own
//   call makes a video ready, which is then watched to the end (or skipped, as that call says) whenever it is shown.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale
{
    public static class Analytics
    {
        public static void LogEvent(string eventName, IDictionary<string, object> parameters)
        {
            string args = parameters == null || parameters.Count == 0 ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value)) + "}";
            Debug.Log("[Analytics] " + eventName + args);
        }
    }

    public static class Store
    {
        private static readonly HashSet<string> s_Bought = new HashSet<string>();

        static Store()
        {
            EngineHost.Resetting += s_Bought.Clear;
        }

        public static bool IsPurchased(string productId)
        {
            return s_Bought.Contains(productId);
        }

        // For tests only: the store answers unpaid unless a test marks a product bought.
        public static void MarkBoughtForTest(string productId)
        {
            s_Bought.Add(productId);
        }
    }

    public static class Notifications
    {
        public static int Registrations { get; private set; }

        static Notifications()
        {
            EngineHost.Resetting += () => Registrations = 0;
        }

        public static void Register()
        {
            Registrations++;
            Debug.Log("[Notifications] registered");
        }
    }

    public static class RewardedAds
    {
        private static bool s_Ready;
        private static bool s_WatchedToEnd;

        static RewardedAds()
        {
            EngineHost.Resetting += () =>
            {
                s_Ready = false;
                s_WatchedToEnd = false;
                ReadyChanged = null;
            };
        }

        // Raised when a video becomes ready or stops being ready.
        public static event Action ReadyChanged;

        public static bool IsReady
        {
            get { return s_Ready; }
        }

        // Shows the video; onFinished gets whether it was watched to the end. With no video nothing is shown or called.
        public static void Show(Action<bool> onFinished)
        {
            if (s_Ready)
            {
                Debug.Log("[RewardedAds] video shown");
                onFinished(s_WatchedToEnd);
            }
        }

        // For tests only: a video is ready, and is watched to the end when shown, or skipped when watchedToEnd is false.
        public static void MakeVideoReadyForTest(bool watchedToEnd = true)
        {
            s_Ready = true;
            s_WatchedToEnd = watchedToEnd;
            ReadyChanged?.Invoke();
        }
    }
}

// Stand-ins for the outside services behind the publisher's SDK (TabTale), which are not rebuilt here:
// - Analytics: the analytics sink behind TallenorFlurry. It prints each event with its parameters to the log.
// - Store: in-app purchases. Nothing is bought; only a test's own call marks a product bought.
// - Notifications: local notifications. It records the registration.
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
}

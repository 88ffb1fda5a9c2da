/*
 * Forwards game events, with or without parameters, to the analytics service's LogEvent; the
 * single-pair overload wraps its name and value in a new one-entry dictionary.
 */
using System.Collections.Generic;

namespace ZenmeNia
{
    // The game's analytics front; events go to the analytics service.
    public static class TallenorFlurry
    {
        public static void LogEvent(string eventName)
        {
            // An event without parameters passes null for them.
            TabTale.Analytics.LogEvent(eventName, null);
        }

        public static void LogEvent(string eventName, Dictionary<string, object> parameters)
        {
            TabTale.Analytics.LogEvent(eventName, parameters);
        }

        public static void LogEvent(string eventName, string parameterName, string parameterValue)
        {
            TabTale.Analytics.LogEvent(eventName, new Dictionary<string, object> { { parameterName, parameterValue } });
        }
    }
}

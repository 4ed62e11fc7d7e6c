/*
 * Stand-in for Unity Analytics: nothing is sent; each custom event is written to the log as one
 * line, with its name and its key=value pairs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string line = "Analytics event \"" + customEventName + "\"";
            if (eventData != null && eventData.Count > 0)
                line += ": " + string.Join(", ", eventData.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            Debug.Log(line);
            return AnalyticsResult.Ok;
        }
    }
}

// Stand-in for Unity Analytics (no analytics service can be reached here): custom events are recorded in the log.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        InvalidData
    }

    public static class Analytics
    {
        /// <summary>
        /// Records the event with its parameters as "Analytics: name key=value, ..." in the log.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName))
                return AnalyticsResult.InvalidData;
            StringBuilder line = new StringBuilder("Analytics: ");
            line.Append(customEventName);
            if (eventData != null)
            {
                bool first = true;
                foreach (KeyValuePair<string, object> pair in eventData)
                {
                    line.Append(first ? " " : ", ");
                    first = false;
                    line.Append(pair.Key).Append('=').Append(System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                }
            }
            Debug.Log(line.ToString());
            return AnalyticsResult.Ok;
        }
    }
}

/*
 * Passes analytics calls straight to Firebase Analytics. Initialize turns collection off when
 * isInChina is true.
 */
namespace Beltelio.HyperCasual
{
    using System.Collections.Generic;
    using System.Linq;
    using Firebase.Analytics;

    /// <summary>
    /// Firebase Analytics の呼び出し口
    /// </summary>
    public class FirebaseWrapper
    {
        public void Initialize(bool isInChina)
        {
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(!isInChina);
        }

        public void LogEvent(string name, Dictionary<string, object> parameters)
        {
            // Int values become numeric parameters and every other value is sent as its ToString
            // text, so {"level", 3} stays a number while true is sent as "True".
            FirebaseAnalytics.LogEvent(name, parameters.Select(p => p.Value is int i ? new Parameter(p.Key, i) : new Parameter(p.Key, p.Value.ToString())).ToArray());
        }

        public void SetUserProperty(string name, string value)
        {
            FirebaseAnalytics.SetUserProperty(name, value);
        }
    }
}

// Stand-in for Firebase Analytics and Remote Config: analytics events and user properties are printed;
// remote config answers with the values that the example sets as the server's, and a fetch completes
// at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; }
        public object Value { get; }
        public Parameter(string name, string value) { Name = name; Value = value; }
        public Parameter(string name, long value) { Name = name; Value = value; }
        public Parameter(string name, double value) { Name = name; Value = value; }
        public override string ToString() => $"{Name}={Value}";
    }

    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level_start";
        public const string EventLevelEnd = "level_end";
        public const string EventAdImpression = "ad_impression";
        public const string ParameterCharacter = "character";
        public const string ParameterLevel = "level";
        public const string ParameterSuccess = "success";
        public static bool CollectionEnabled { get; private set; } = true;
        /// <summary>Stand-in only: every event logged, in order.</summary>
        public static readonly List<string> Logged = new List<string>();

        public static void SetAnalyticsCollectionEnabled(bool enabled) { CollectionEnabled = enabled; }
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            if (!CollectionEnabled) return;
            Logged.Add(name);
            Console.WriteLine($"[Analytics] {name} {string.Join(", ", parameters.Select(p => p.ToString()))}");
        }
        public static void SetUserProperty(string name, string value) => Console.WriteLine($"[Analytics] user property {name}={value}");
    }
}

namespace Firebase.RemoteConfig
{
    public enum ValueSource { StaticValue, DefaultValue, RemoteValue }

    public struct ConfigValue
    {
        public ValueSource Source { get; internal set; }
        public byte[] RawBytes { get; internal set; }
        public string StringValue => Encoding.UTF8.GetString(RawBytes ?? new byte[0]);
    }

    public class FirebaseRemoteConfig
    {
        public static FirebaseRemoteConfig DefaultInstance { get; } = new FirebaseRemoteConfig();
        /// <summary>Stand-in only: the values the server holds.</summary>
        public static readonly Dictionary<string, string> ServerValues = new Dictionary<string, string>();
        private readonly Dictionary<string, string> active = new Dictionary<string, string>();

        public Task<bool> FetchAndActivateAsync()
        {
            foreach (var pair in ServerValues) active[pair.Key] = pair.Value;
            return Task.FromResult(true);
        }
        public ConfigValue GetValue(string key) => active.TryGetValue(key, out var v)
            ? new ConfigValue { Source = ValueSource.RemoteValue, RawBytes = Encoding.UTF8.GetBytes(v) }
            : new ConfigValue { Source = ValueSource.StaticValue, RawBytes = new byte[0] };
        public IEnumerable<string> Keys => active.Keys.ToList();
    }
}

/*
 * Serves Firebase Remote Config values through a lazily created single instance. The first
 * GetInstance starts one fetch-and-activate, and RemoteConfigSettings.FirstFetchDone turns true
 * when that task ends, whether it succeeded or failed. Keys given to DeactivateKey read as an
 * empty string from GetData and are left out of GetRemoteInfo.
 */
namespace Beltelio.HyperCasual
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Firebase.RemoteConfig;

    /// <summary>
    /// Firebase Remote Config の値。最初の取得は GetInstance で始まります。
    /// </summary>
    public class RemoteConfig
    {
        static RemoteConfig instance;

        readonly HashSet<string> deactivatedKeys = new HashSet<string>();

        /// <summary>
        /// GetData を呼んだ回数
        /// </summary>
        public int CountForLoop { get; private set; }

        public static RemoteConfig GetInstance()
        {
            if (instance == null)
            {
                instance = new RemoteConfig();
                // ExecuteSynchronously runs the continuation on whichever thread completes the
                // task, not on Unity's main thread.
                FirebaseRemoteConfig.DefaultInstance.FetchAndActivateAsync().ContinueWith(_ => RemoteConfigSettings.FirstFetchDone = true, TaskContinuationOptions.ExecuteSynchronously);
            }
            return instance;
        }

        public void DeactivateKey(string key)
        {
            deactivatedKeys.Add(key);
        }

        public object GetData(string key, bool firstAccess)
        {
            // The count includes every call, including calls for deactivated keys.
            CountForLoop++;
            return deactivatedKeys.Contains(key) ? string.Empty : FirebaseRemoteConfig.DefaultInstance.GetValue(key).StringValue;
        }

        public Dictionary<string, ConfigValue> GetRemoteInfo()
        {
            var config = FirebaseRemoteConfig.DefaultInstance;
            // Only keys that the config currently knows are listed, so a key that was never
            // fetched or defaulted does not appear.
            return config.Keys.Where(k => !deactivatedKeys.Contains(k)).ToDictionary(k => k, k => config.GetValue(k));
        }
    }

    public static class RemoteConfigSettings
    {
        public static bool FirstFetchDone { get; set; }
    }
}

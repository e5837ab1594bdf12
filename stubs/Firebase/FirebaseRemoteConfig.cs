// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): no server to fetch from, so a fetch fails and values stay empty.
using System;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }

    public static class FirebaseRemoteConfig
    {
        static ConfigInfo info = new ConfigInfo(LastFetchStatus.Pending);

        public static ConfigInfo Info { get { return info; } }

        public static ConfigValue GetValue(string key)
        {
            // Any key gives an empty string here, while Firebase gives the fetched or default
            // value.
            return new ConfigValue("");
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            info = new ConfigInfo(LastFetchStatus.Failure);
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            return false;
        }
    }

    public struct ConfigValue
    {
        public ConfigValue(string value)
        {
            StringValue = value;
        }

        public string StringValue { get; }
    }

    public sealed class ConfigInfo
    {
        public ConfigInfo(LastFetchStatus status)
        {
            LastFetchStatus = status;
        }

        public LastFetchStatus LastFetchStatus { get; }
    }
}

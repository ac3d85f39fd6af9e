// Stand-in for Firebase Remote Config and the Play services task (Google's service can't be had
// here): the caller sets the values the server holds in ServerValues, null when it can't be
// reached; a fetch copies them unless the last fetch is younger than the interval asked for, and
// activation makes the fetched values the ones the getters read, before the defaults.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Android.Gms.Tasks
{
    public class Task
    {
        public Task(System.Threading.Tasks.Task<Java.Lang.Object> inner)
        {
            Inner = inner;
        }

        public System.Threading.Tasks.Task<Java.Lang.Object> Inner { get; }
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        public static TaskAwaiter<Java.Lang.Object> GetAwaiter(this Android.Gms.Tasks.Task task)
        {
            return task.Inner.GetAwaiter();
        }
    }
}

namespace Firebase.RemoteConfig
{
    using Task = System.Threading.Tasks.Task;

    public class FirebaseRemoteConfigSettings
    {
        public long MinimumFetchIntervalInSeconds { get; } = 12 * 60 * 60;

        public class Builder
        {
            /// <summary>
            /// Build always gives the twelve-hour fetch interval in this stub; the real builder
            /// gives the interval set on it.
            /// </summary>
            public FirebaseRemoteConfigSettings Build() => new FirebaseRemoteConfigSettings();
        }
    }

    public class FirebaseRemoteConfigFetchException : Java.Lang.Exception
    {
        public FirebaseRemoteConfigFetchException(string message) : base(message)
        {
        }
    }

    public class FirebaseRemoteConfig
    {
        private static readonly string[] TrueValues = { "1", "true", "t", "yes", "y", "on" };

        private Dictionary<string, string> _defaults = new Dictionary<string, string>();
        private Dictionary<string, string> _fetched;
        private Dictionary<string, string> _active = new Dictionary<string, string>();
        private DateTime? _lastFetch;
        private FirebaseRemoteConfigSettings _settings = new FirebaseRemoteConfigSettings();

        public static FirebaseRemoteConfig Instance { get; } = new FirebaseRemoteConfig();

        /// <summary>
        /// What the server holds; null when it can't be reached.
        /// </summary>
        public IDictionary<string, string> ServerValues { get; set; }

        public Task SetConfigSettingsAsync(FirebaseRemoteConfigSettings settings)
        {
            _settings = settings;
            return Task.CompletedTask;
        }

        public Task SetDefaultsAsync(IDictionary<string, Java.Lang.Object> defaults)
        {
            _defaults = defaults.ToDictionary(d => d.Key, d => d.Value.ToString());
            return Task.CompletedTask;
        }

        public Task FetchAsync(long minimumFetchIntervalInSeconds)
        {
            if (_lastFetch != null && DateTime.UtcNow - _lastFetch < TimeSpan.FromSeconds(minimumFetchIntervalInSeconds))
            {
                return Task.CompletedTask;
            }

            if (ServerValues == null)
            {
                return Task.FromException(new FirebaseRemoteConfigFetchException("The server could not be reached"));
            }

            _fetched = new Dictionary<string, string>(ServerValues);
            _lastFetch = DateTime.UtcNow;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Gives true when fetched values were made active.
        /// </summary>
        public Android.Gms.Tasks.Task Activate()
        {
            var activated = _fetched != null;
            if (activated)
            {
                _active = _fetched;
                _fetched = null;
            }

            return new Android.Gms.Tasks.Task(System.Threading.Tasks.Task.FromResult<Java.Lang.Object>(new Java.Lang.Boolean(activated)));
        }

        public Android.Gms.Tasks.Task FetchAndActivate()
        {
            var fetch = FetchAsync(_settings.MinimumFetchIntervalInSeconds);
            return new Android.Gms.Tasks.Task(fetch.ContinueWith(t =>
            {
                t.GetAwaiter().GetResult();
                return Activate().Inner.Result;
            }));
        }

        public string GetString(string key) => Value(key) ?? string.Empty;

        public bool GetBoolean(string key) => TrueValues.Contains(Value(key)?.ToLowerInvariant());

        public long GetLong(string key) => long.TryParse(Value(key), out var value) ? value : 0;

        private string Value(string key)
        {
            return _active.TryGetValue(key, out var value) || _defaults.TryGetValue(key, out value) ? value : null;
        }
    }
}

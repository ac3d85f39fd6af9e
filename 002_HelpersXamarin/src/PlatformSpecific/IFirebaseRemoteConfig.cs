/*
 * Remote settings source: initialise with optional defaults, fetch and activate, then read boolean
 * or long values by key.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Helpers.Xamarin.PlatformSpecific
{
    public interface IFirebaseRemoteConfig
    {
        Task InitAsync(IDictionary<string, object> defaults = null);
        Task FetchAndActiveAsync();
        bool GetBool(string key);
        long GetLong(string key);
    }
}

/*
 * Checks FirebaseRemoteConfigImplementation against the shared FirebaseRemoteConfig.Instance:
 * defaults apply first, fetched values only after activation, and failures and unsupported default
 * types throw. Each test sets ServerValues itself, because the instance is shared.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.RemoteConfig;
using Helpers.Android.DeviceImplementations;
using Helpers.Xamarin.Exceptions;
using Xunit;

namespace Helpers.Android.Tests
{
    public class FirebaseTests
    {
        private readonly FirebaseRemoteConfigImplementation _remoteConfig = new FirebaseRemoteConfigImplementation();

        [Fact]
        public async Task DefaultsHoldUntilFetchedValuesAreActivated()
        {
            FirebaseRemoteConfig.Instance.ServerValues = new Dictionary<string, string> { ["currency"] = "CHF", ["round"] = "yes", ["tip"] = "15" };
            await _remoteConfig.InitAsync(new Dictionary<string, object> { ["currency"] = "EUR", ["round"] = false, ["tip"] = 10L, ["persons"] = 2 });
            var defaults = (_remoteConfig.GetString("currency"), _remoteConfig.GetBool("round"), _remoteConfig.GetLong("tip"));

            // Fetching alone does not change what is read. Only ActivateFetchedAsync makes the
            // server values visible.
            await _remoteConfig.FetchAsync(0);
            var fetched = _remoteConfig.GetString("currency");
            await _remoteConfig.ActivateFetchedAsync();

            Assert.Equal(("EUR", false, 10L), defaults);
            Assert.Equal("EUR", fetched);
            // The server's strings "yes" and "15" are read back as true and 15L.
            Assert.Equal(("CHF", true, 15L), (_remoteConfig.GetString("currency"), _remoteConfig.GetBool("round"), _remoteConfig.GetLong("tip")));
            // The int default 2 is read back through GetLong, and a key with no value reads as an
            // empty string.
            Assert.Equal(2, _remoteConfig.GetLong("persons"));
            Assert.Equal("", _remoteConfig.GetString("missing"));
        }

        [Fact]
        public async Task FetchFailuresAndUnknownDefaultTypesThrow()
        {
            // With no server values, fetching throws FirebaseRemoteConfigFetchFailedException. A
            // double default is not supported and throws NotImplementedException.
            FirebaseRemoteConfig.Instance.ServerValues = null;
            await _remoteConfig.InitAsync();

            await Assert.ThrowsAsync<FirebaseRemoteConfigFetchFailedException>(() => _remoteConfig.FetchAsync(0));
            await Assert.ThrowsAsync<NotImplementedException>(() => _remoteConfig.InitAsync(new Dictionary<string, object> { ["tip"] = 1.5 }));
        }
    }
}

/*
 * Wraps the Firebase Remote Config singleton. InitAsync applies default settings and in-app
 * default values, the fetch methods pull server values, and the getters read the currently active
 * values. Fetched values reach the getters only after ActivateFetchedAsync or FetchAndActiveAsync.
 * Fetch failures are rethrown as FirebaseRemoteConfigFetchFailedException, with the original
 * exception kept as the inner exception.
 */
using Android.Gms.Extensions;
using Firebase.RemoteConfig;
using Helpers.Xamarin.Exceptions;
using Helpers.Xamarin.PlatformSpecific;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Helpers.Android.DeviceImplementations
{
	public class FirebaseRemoteConfigImplementation : IFirebaseRemoteConfig
	{
		public async Task InitAsync(IDictionary<string, object> defaults = null)
		{
			var configSettings = new FirebaseRemoteConfigSettings.Builder().Build();

			await FirebaseRemoteConfig.Instance.SetConfigSettingsAsync(configSettings);

			// Firebase takes Java objects, so each default is boxed into its Java counterpart.
			// Only string, bool, long and int are accepted, and any other value type throws
			// NotImplementedException, e.g. a double default of 1.5.
			var javaDefaults = new Dictionary<string, Java.Lang.Object>();

			if (defaults != null)
			{
				foreach (var defaultPair in defaults)
				{
					if (defaultPair.Value is string s)
					{
						javaDefaults[defaultPair.Key] = new Java.Lang.String(s.ToCharArray());
					}
					else if (defaultPair.Value is bool b)
					{
						javaDefaults[defaultPair.Key] = new Java.Lang.Boolean(b);
					}
					else if (defaultPair.Value is long l)
					{
						javaDefaults[defaultPair.Key] = new Java.Lang.Long(l);
					}
					else if (defaultPair.Value is int i)
					{
						javaDefaults[defaultPair.Key] = new Java.Lang.Integer(i);
					}
					else
					{
						throw new NotImplementedException($"Remote config defaults unexpected type: {defaultPair.Value.GetType()}");
					}
				}
			}
			await FirebaseRemoteConfig.Instance.SetDefaultsAsync(javaDefaults);

		}
		public async Task FetchAsync(long cacheExpiration)
		{
			try
			{
				// cacheExpiration is the minimum age, in seconds, a cached config must reach
				// before the server is contacted again.
				await FirebaseRemoteConfig.Instance.FetchAsync(cacheExpiration);
			}

			catch (System.Exception ex)
			{
				throw new FirebaseRemoteConfigFetchFailedException("[FirebaseRemoteConfig] Fetch failed", ex);
			}

		}

		public async Task FetchAndActiveAsync()
		{
			try
			{
				await FirebaseRemoteConfig.Instance.FetchAndActivate();
			}
			catch (System.Exception ex)
			{
				throw new FirebaseRemoteConfigFetchFailedException("[FirebaseRemoteConfig] FetchAndActive failed", ex);
			}
		}

		public async Task ActivateFetchedAsync() => await FirebaseRemoteConfig.Instance.Activate();


		/// <summary>
		/// These return the active values, which are the defaults until a fetched config has been
		/// activated.
		/// </summary>
		public string GetString(string key) => FirebaseRemoteConfig.Instance.GetString(key);
		public bool GetBool(string key) => FirebaseRemoteConfig.Instance.GetBoolean(key);
		public long GetLong(string key) => FirebaseRemoteConfig.Instance.GetLong(key);


	}
}

/*
 * Answers every tracking authorization query on Android with Authorized, without any prompt. The
 * callback overload and Test do nothing.
 */
using Helpers.Xamarin.PlatformSpecific;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Helpers.Android.DeviceImplementations
{
	public class TrackingManagerImplementation : ITrackingManager
	{
		public void RequestTrackingAuthorization(Action<TrackingStatus> completion)
		{

		}

		public async Task<TrackingStatus> RequestTrackingAuthorizationAsync()
		{
			return TrackingStatus.Authorized;
		}

		public TrackingStatus GetTrackingAuthorizationStatus()
		{
			return TrackingStatus.Authorized;
		}

        public void Test(VisualElement visualElement)
        {
            
        }
    }
}

/*
 * Asks for and reads the user's ad-tracking authorisation as a TrackingStatus, plus a Test member
 * that takes a VisualElement.
 */
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Helpers.Xamarin.PlatformSpecific
{
    public interface ITrackingManager
    {
        /// <summary>
        /// Request user authorization for ad targets
        /// </summary>
        /// <returns>Task</returns>
        Task<TrackingStatus> RequestTrackingAuthorizationAsync();

        /// <summary>
        /// Check user authorization for ad targets
        /// </summary>
        /// <returns>TrackingStatus</returns>
        TrackingStatus GetTrackingAuthorizationStatus();

        void Test(VisualElement visualElement);
    }

    /// <summary>
    /// Explicit values 0 to 3, so any cast between this enum and integer codes depends on this
    /// order.
    /// </summary>
    public enum TrackingStatus
    {
        NotDetermined = 0,
        Restricted = 1,
        Denied = 2,
        Authorized = 3
    }
}

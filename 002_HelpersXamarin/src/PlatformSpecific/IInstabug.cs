/*
 * Platform hooks for showing the bug, feedback and question screens, a welcome message, and
 * choosing invocation gestures.
 */
namespace Helpers.Xamarin.PlatformSpecific
{
    public interface IInstabug
    {
        void ShowWelcomeMessage(bool betaMode = false);
        void ShowBug();
        void ShowFeedback();
        void ShowQuestion();
        /// <summary>
        /// Every flag defaults to false, so a call with no arguments passes all five as false.
        /// </summary>
        void SetInvocationEvents(bool shake = false, bool screenshot = false, bool floatingButton = false,
            bool twoFingersSwipeLeft = false, bool rightEdgePan = false);
    }
}

/*
 * Haptic kinds that a platform implementation performs on a given element.
 */
using Xamarin.Forms;

namespace Helpers.Xamarin.PlatformSpecific
{
    public enum FeedbackType
    {
        /// <summary>
        /// Values are set explicitly, one number for each kind.
        /// </summary>
        LongPress = 0,

        /// <summary>
        /// Performs haptic feedback indicating a virtual key was pressed
        /// on a software keyboard.
        /// </summary>
        VirtualKey = 1,

        /// <summary>
        /// Indicates the beginning of a long-press gesture on a keyboard key.
        /// </summary>
        KeyboardPress = 2,

        /// <summary>
        /// Keyboard tap feedback.
        /// </summary>
        KeyboardTap = 3,

        /// <summary>
        /// Clock tick feedback.
        /// </summary>
        ClockTick = 4,
        /// <summary>
        /// Indicates that a date was selected in a calendar.
        /// </summary>
        CalendarDate = 5,

        /// <summary>
        /// Indicates that the user has invoked a context action on an
        /// object.
        /// </summary>
        ContextClick = 6,

        /// <summary>
        /// Indicates the release of a long-press gesture on a keyboard
        /// key.
        /// </summary>
        KeyboardRelease = 7,

        /// <summary>
        /// Indicates that a virtual key was released on a software
        /// keyboard.
        /// </summary>
        VirtualKeyRelease = 8,


        /// <summary>
        /// Indicates every time the text cursor moves to a new character index
        /// when the user is dragging the text cursor.
        /// </summary>
        TextHandleMove = 9
    }

    /// <summary>
    /// Each platform plays the given feedback kind for the element passed in. Any code that
    /// converts between FeedbackType and integers depends on the explicit values above, so they
    /// should stay unchanged.
    /// </summary>
    public interface IHapticFeedback
    {
        void PerformHapticFeedback(VisualElement element, FeedbackType feedback);
    }
}

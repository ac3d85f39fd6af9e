// Stand-in for Mono.Android's views, window, activity and input method manager (no Android SDK
// here): each records what was done to it so a caller can read it back, and taps and long presses
// are raised by the caller through PerformClick and PerformLongClick.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public enum FeedbackConstants
    {
        LongPress = 0,
        VirtualKey = 1,
        KeyboardTap = 3,
        ClockTick = 4,
        ContextClick = 6,
        KeyboardRelease = 7,
        VirtualKeyRelease = 8,
        TextHandleMove = 9
    }

    public enum SoundEffects
    {
        Click = 0
    }

    public enum StatusBarVisibility
    {
        Visible = 0
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LightStatusBar = 8192
    }

    public class View
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public event EventHandler Click;

        public event EventHandler<LongClickEventArgs> LongClick;

        public StatusBarVisibility SystemUiVisibility { get; set; }

        public bool Clickable { get; set; }

        public bool LongClickable { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public bool HasFocus { get; private set; }

        public object WindowToken { get; } = new object();

        public List<FeedbackConstants> HapticFeedbacks { get; } = new List<FeedbackConstants>();

        public List<SoundEffects> SoundEffectsPlayed { get; } = new List<SoundEffects>();

        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant)
        {
            HapticFeedbacks.Add(feedbackConstant);
            // Always true in this stub; Android gives false when the feedback is not performed,
            // such as when haptic feedback is turned off.
            return true;
        }

        public void PlaySoundEffect(SoundEffects soundConstant)
        {
            SoundEffectsPlayed.Add(soundConstant);
        }

        public void Layout(int l, int t, int r, int b)
        {
            Left = l;
            Top = t;
            Width = r - l;
            Height = b - t;
            // OnLayout is told changed is true on every call here, where Android passes whether
            // the frame actually moved or resized.
            OnLayout(true, l, t, r, b);
        }

        /// <summary>
        /// A plain view has nothing to place; the Forms renderer's view lays out its children.
        /// </summary>
        protected virtual void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }

        /// <summary>
        /// A plain view draws nothing; the Forms renderer's view draws its element.
        /// </summary>
        public virtual void Draw(Android.Graphics.Canvas canvas)
        {
        }

        /// <summary>
        /// A plain view stands where it was laid out; the Forms renderer's view adds its parents.
        /// </summary>
        public virtual void GetLocationOnScreen(int[] location)
        {
            location[0] = Left;
            location[1] = Top;
        }

        public void RequestFocus()
        {
            // Always takes focus here; Android's RequestFocus gives a bool and takes focus only
            // when the view can be focused.
            HasFocus = true;
        }

        public void ClearFocus()
        {
            HasFocus = false;
        }

        public bool PerformClick()
        {
            // No click sound is recorded in SoundEffectsPlayed here, unlike Android, which plays
            // the click sound when a click listener is set.
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public bool PerformLongClick()
        {
            var args = new LongClickEventArgs(true);
            // No long-press haptic feedback is recorded here, unlike Android, which performs it
            // when the long click is handled.
            LongClick?.Invoke(this, args);
            return LongClick != null && args.Handled;
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public void AddView(View child)
        {
            _children.Add(child);
        }

        public View GetChildAt(int index)
        {
            return _children[index];
        }

        public class LayoutParams
        {
            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }

    public class Window
    {
        public Window(Context context)
        {
            DecorView = new View(context);
        }

        public View DecorView { get; }

        public Android.Graphics.Color StatusBarColor { get; private set; }

        public Android.Graphics.Color NavigationBarColor { get; private set; }

        public void SetStatusBarColor(Android.Graphics.Color color)
        {
            StatusBarColor = color;
        }

        public void SetNavigationBarColor(Android.Graphics.Color color)
        {
            NavigationBarColor = color;
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0
    }

    public enum ShowFlags
    {
        Forced = 2
    }

    public class InputMethodManager
    {
        /// <summary>
        /// The view the keyboard was last shown for, null while it is hidden.
        /// </summary>
        public View KeyboardShownFor { get; private set; }

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            KeyboardShownFor = view;
            return view != null;
        }

        public bool HideSoftInputFromWindow(object windowToken, HideSoftInputFlags flags)
        {
            // The window token is ignored in this stub; Android hides the keyboard only when the
            // token matches the window of the view it serves.
            var wasShown = KeyboardShownFor != null;
            KeyboardShownFor = null;
            return wasShown;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }

        public byte G { get; }

        public byte B { get; }

        public byte A { get; }

        public static Color Transparent => new Color(0, 0, 0, 0);

        public static Color White => new Color(255, 255, 255, 255);

        public override string ToString() => $"#{A:x2}{R:x2}{G:x2}{B:x2}";
    }
}

namespace Android.App
{
    using Android.Views;

    public class Activity : Context
    {
        private int _requestCode;

        public Activity()
        {
            Window = new Window(this);
        }

        public Window Window { get; }

        public View CurrentFocus { get; set; }

        /// <summary>
        /// The intent of the last StartActivityForResult, null before it.
        /// </summary>
        public Intent StartedIntent { get; private set; }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            StartedIntent = intent;
            _requestCode = requestCode;
        }

        /// <summary>
        /// Ends the started activity with the result, which reaches OnActivityResult.
        /// </summary>
        public void FinishStartedActivity(Result resultCode, Intent data = null)
        {
            OnActivityResult(_requestCode, resultCode, data);
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }
    }
}

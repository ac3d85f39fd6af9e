// Stand-in for the Instabug Android SDK (a bug reporting service, not rebuilt here): each call is
// kept so a caller can read back what the app asked for; the replies a user has are set by the
// caller.
using System.Collections.Generic;

namespace Com.Instabug.Library
{
    using Com.Instabug.Library.UI.Onboarding;

    public static class Instabug
    {
        public static int ShowCount { get; private set; }

        public static WelcomeMessage.State? WelcomeMessageShown { get; private set; }

        public static void Show()
        {
            // Only counts the call in this stub; the SDK opens its prompt for the user.
            ShowCount++;
        }

        public static void ShowWelcomeMessage(WelcomeMessage.State state)
        {
            WelcomeMessageShown = state;
        }
    }
}

namespace Com.Instabug.Library.UI.Onboarding
{
    public static class WelcomeMessage
    {
        public enum State
        {
            Live,
            Beta
        }
    }
}

namespace Com.Instabug.Library.Feature
{
    public enum State
    {
        Enabled,
        Disabled
    }
}

namespace Com.Instabug.Library.Core
{
    using Com.Instabug.Library.Feature;

    public static class InstabugCore
    {
        public static State RepliesState { get; private set; } = State.Enabled;

        public static void SetRepliesState(State state)
        {
            RepliesState = state;
        }
    }
}

namespace Com.Instabug.Library.Invocation
{
    public enum InstabugInvocationEvent
    {
        None,
        Shake,
        FloatingButton,
        Screenshot,
        TwoFingerSwipeLeft
    }
}

namespace Com.Instabug.Bug
{
    using Com.Instabug.Library.Invocation;

    public static class BugReporting
    {
        public static InstabugInvocationEvent[] InvocationEvents { get; private set; } = { InstabugInvocationEvent.Shake };

        /// <summary>
        /// The report type and options of each report shown, in order.
        /// </summary>
        public static List<(int ReportType, int[] Options)> Shown { get; } = new List<(int, int[])>();

        public static void SetInvocationEvents(InstabugInvocationEvent[] events)
        {
            InvocationEvents = events;
        }

        public static void Show(int reportType, params int[] options)
        {
            Shown.Add((reportType, options));
        }
    }
}

namespace Com.Instabug.Chat
{
    public static class Replies
    {
        /// <summary>
        /// Set by the caller in this stub; the SDK answers from the chats the user really has.
        /// </summary>
        public static bool HasChats { get; set; }

        public static int UnreadRepliesCount { get; set; }

        public static int ShowCount { get; private set; }

        public static void Show()
        {
            ShowCount++;
        }
    }
}

namespace Com.Instabug.Survey
{
    public static class Surveys
    {
        public static List<string> Shown { get; } = new List<string>();

        public static void ShowSurvey(string token)
        {
            Shown.Add(token);
        }
    }
}

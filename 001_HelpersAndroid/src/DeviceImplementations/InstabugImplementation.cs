/*
 * Forwards the shared Instabug calls to the Android Instabug SDK. These cover showing the main
 * prompt, surveys, chat replies and the bug, feedback and question forms. They also switch replies
 * on or off and set which gestures open the reporter. No state is kept here, and every call goes
 * straight to the SDK's static members.
 */
using System.Collections.Generic;
using Com.Instabug.Bug;
using Com.Instabug.Chat;
using Com.Instabug.Library;
using Com.Instabug.Library.Core;
using Com.Instabug.Library.Feature;
using Com.Instabug.Library.Invocation;
using Com.Instabug.Library.UI.Onboarding;
using Com.Instabug.Survey;
using Helpers.Xamarin.PlatformSpecific;

namespace Helpers.Android.DeviceImplementations
{
    public class InstabugImplementation : IInstabug
    {
        public void Show()
        {
            Com.Instabug.Library.Instabug.Show();
        }

        public void ShowSurveyWithToken(string token)
        {
            Com.Instabug.Survey.Surveys.ShowSurvey(token);
        }

        public void ShowRepliesList()
        {
            Com.Instabug.Chat.Replies.Show();
        }

        public bool HasChats()
        {
            return Com.Instabug.Chat.Replies.HasChats;
        }

        public int GetUnreadRepliesCount()
        {
            return Com.Instabug.Chat.Replies.UnreadRepliesCount;
        }

        public void SetRepliesState(bool isEnabled)
        {
            // Replies are switched through InstabugCore rather than through the Replies class.
            if (isEnabled)
            {
                InstabugCore.SetRepliesState(State.Enabled);
            }
            else
            {
                InstabugCore.SetRepliesState(State.Disabled);
            }
        }

        public void SetBugReportingState(bool isEnabled)
        {
            // Enabling sets shake and the floating button as the invocation events. Disabling
            // leaves only None, so no gesture opens the reporter.
            if (isEnabled)
            {
                BugReporting.SetInvocationEvents(new[] { InstabugInvocationEvent.Shake, InstabugInvocationEvent.FloatingButton });
            }
            else
            {
                BugReporting.SetInvocationEvents(new[] { InstabugInvocationEvent.None });
            }
        }

        public void ShowWelcomeMessage(bool betaMode = false)
        {
            // betaMode selects the beta welcome message, and otherwise the live one is shown.
            Com.Instabug.Library.Instabug.ShowWelcomeMessage(betaMode ? WelcomeMessage.State.Beta : WelcomeMessage.State.Live);
        }

        public void ShowBug()
        {
            BugReporting.Show(0, new int[] { 4 });
        }

        public void ShowFeedback()
        {
            BugReporting.Show(1, new[] { 4 });
        }
        public void ShowQuestion()
        {
            BugReporting.Show(2);
        }

        public void SetInvocationEvents(bool shake = false, bool screenshot = false, bool floatingButton = false, bool twoFingersSwipeLeft = false, bool rightEdgePan = false)
        {
            // The invocation events are built from the flags in a fixed order: shake, screenshot,
            // floating button, then two-finger swipe left.
            var list = new List<InstabugInvocationEvent>();

            if (shake)
            {
                list.Add(InstabugInvocationEvent.Shake);
            }

            if (screenshot)
            {
                list.Add(InstabugInvocationEvent.Screenshot);
            }

            if (floatingButton)
            {
                list.Add(InstabugInvocationEvent.FloatingButton);
            }

            if (twoFingersSwipeLeft)
            {
                list.Add(InstabugInvocationEvent.TwoFingerSwipeLeft);
            }

            // When every flag is false, None is sent so that all invocation events are turned off,
            // rather than passing an empty array.
            if (list.Count == 0)
            {
                list.Add(InstabugInvocationEvent.None);
            }
            BugReporting.SetInvocationEvents(list.ToArray());
        }
    }
}

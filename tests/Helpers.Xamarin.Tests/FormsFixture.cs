/*
 * Starts the desktop platform stub once, through a static constructor. WaitFor then polls a
 * condition until it holds or a timeout passes. The assembly attribute keeps these tests from
 * running in parallel over that shared state.
 */
using System;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Helpers.Xamarin.Tests
{
    internal static class Forms
    {
        static Forms()
        {
            Stubs.Forms.DesktopPlatform.Init();
        }

        /// <summary>
        /// Has no body: calling it is enough to trigger the static constructor above.
        /// </summary>
        public static void Init()
        {
        }

        /// <summary>
        /// Waits until the condition holds, reading it on the Forms main thread.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 3000)
        {
            // The condition is polled every 10 ms. Once the UTC deadline passes, false is returned
            // rather than an exception thrown, so callers assert on it.
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!Stubs.Forms.DesktopPlatform.Invoke(condition))
            {
                if (DateTime.UtcNow > end)
                    return false;
                Thread.Sleep(10);
            }
            return true;
        }
    }
}

// Stand-in for the App Center Crashes SDK (not served here): a tracked error is written to the
// trace log instead of being sent to the App Center service.
using System;
using System.Diagnostics;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception)
        {
            Trace.WriteLine($"[AppCenter stand-in] TrackError: {exception}");
        }
    }
}

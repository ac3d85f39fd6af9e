using System;
using System.Diagnostics;

namespace Helpers.Tests
{
    /// <summary>
    /// The log of the libraries. Verbose lines go to the debug output only; the others are traced.
    /// </summary>
    public static class LogStream
    {
        public static void WriteLine(string message)
        {
            WriteLine(message, false);
        }

        public static void WriteLine(string message, bool verbose)
        {
            if (verbose)
                Debug.WriteLine(message);
            else
                Trace.WriteLine(message);
        }

        public static void WriteLine(Exception exception)
        {
            WriteLine($"[EXCEPTION] {exception}", false);
        }
    }
}

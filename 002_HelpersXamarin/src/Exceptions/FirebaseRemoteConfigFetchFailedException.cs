/*
 * Exception for a failed remote-config fetch that keeps the underlying failure as InnerException.
 */
using System;

namespace Helpers.Xamarin.Exceptions
{
    public class FirebaseRemoteConfigFetchFailedException : Exception
    {
        public FirebaseRemoteConfigFetchFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

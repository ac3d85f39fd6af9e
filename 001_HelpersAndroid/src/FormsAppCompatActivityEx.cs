using Android.App;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using Helpers.Tests;

namespace Helpers.Android
{
    public class FormsAppCompatActivityEx : FormsAppCompatActivity
    {
        /// <summary>
        /// Subscribers receive the request code, result status and returned intent, which may be
        /// null when no data comes back.
        /// </summary>
        public event System.Action<int, Result, Intent> ActivityResult;
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            LogStream.WriteLine($"OnActivityResult request: {requestCode}, result: {resultCode}, data: {data}");
            base.OnActivityResult(requestCode, resultCode, data);
            // With no subscribers this is skipped, after the base class has handled the result.
            ActivityResult?.Invoke(requestCode, resultCode, data);
        }
    }
}

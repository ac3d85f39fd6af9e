using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Helpers.Android.Tests
{
    /// <summary>
    /// The app's activity: starts Forms and shows a page, as the app's MainActivity does.
    /// </summary>
    public class MainActivity : FormsAppCompatActivityEx
    {
        public MainActivity()
        {
            global::Xamarin.Forms.Platform.Android.Forms.Init(this, null);
        }

        public T Show<T>(T page) where T : Page
        {
            LoadApplication(new global::Xamarin.Forms.Application { MainPage = page });
            return page;
        }

        public static global::Android.Views.View NativeView(VisualElement element) => Platform.GetRenderer(element).View;
    }
}

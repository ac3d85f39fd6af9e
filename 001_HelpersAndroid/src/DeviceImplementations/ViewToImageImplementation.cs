/*
 * Renders a Xamarin.Forms view off screen into a PNG file. SaveAsImage creates a native renderer
 * for the view and lays it out at the requested size. It then draws the view onto a white bitmap
 * of the same pixel size and writes that bitmap to the given path.
 */
using System.IO;
using Android.Graphics;
using Android.Views;
using Application = Android.App.Application;
using Color = Android.Graphics.Color;
using Xamarin.Forms;
using Helpers.Xamarin.PlatformSpecific;
using Xamarin.Forms.Platform.Android;

namespace Helpers.Android.DeviceImplementations
{
    public class ViewToImageImplementation : IViewToImage
    {
        readonly global::Android.Content.Context _context;

        public ViewToImageImplementation()
        {
            _context = Application.Context;
        }

        global::Android.Views.View ConvertFormsToNative(global::Xamarin.Forms.View view, Rectangle size)
        {
            // The renderer is created with the application context captured in the constructor.
            var vRenderer = Platform.CreateRendererWithContext(view, _context);
            var nView = vRenderer.View;
            vRenderer.Tracker.UpdateLayout();
            // The native view is sized in pixels, like the bitmap it is drawn on.
            var density = _context.Resources.DisplayMetrics.Density;
            var viewG = new ViewGroup.LayoutParams((int)(size.Width * density), (int)(size.Height * density));
            nView.LayoutParameters = viewG;
            // The Forms view is laid out in device-independent units and the native view in
            // pixels, e.g. 100 x 50 at density 2 becomes 200 x 100 pixels.
            view.Layout(size);
            nView.Layout(0, 0, viewG.Width, viewG.Height);
            return nView;
        }

        public void SaveAsImage(global::Xamarin.Forms.View view, Rectangle size, string path)
        {
            // Only the width and height of size are used, and the view is always placed at the
            // origin.
            var nView = ConvertFormsToNative(view, new Rectangle(0, 0, size.Width, size.Height));

            var bitmapImage = ConvertViewToBitMap(nView, size);
            SaveImage(bitmapImage, path);
        }

        Bitmap ConvertViewToBitMap(global::Android.Views.View view, Rectangle size)
        {
	        var density = _context.Resources.DisplayMetrics.Density;
            var returnedBitmap = Bitmap.CreateBitmap((int)(size.Width*density), (int)(size.Height*density), Bitmap.Config.Argb8888);

            Canvas canvas = new Canvas(returnedBitmap);
            // The background is filled first, so transparent parts of the view come out white.
            canvas.DrawColor(Color.White);
            view.Draw(canvas);
            return returnedBitmap;
        }

        void SaveImage(Bitmap bitmap, string path)
        {
            // FileMode.Create replaces any existing file at path.
            using (var os = new FileStream(path, FileMode.Create))
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 95, os);
            }
        }
    }
}

/*
 * Draws an SVG taken from an embedded resource of the static SourceAssembly, scaled to fit and
 * centered on a SkiaSharp canvas. Setting ResourceId or StringToReplace swaps in an empty SKSvg
 * and starts a background task. That task opens the resource, gunzips it when the id ends in
 * .svgz, applies any text replacements through Load, then asks the main thread to repaint. The
 * paint handler draws whatever picture the current SKSvg holds, so it shows nothing until loading
 * finishes. SourceAssembly must be set before a non-blank ResourceId is, because the task
 * dereferences it.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Helpers.Tests;

namespace Helpers.Xamarin.SkiaSharpToolkit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SVGImage : ContentView
    {
        private SKSvg _svg = new SKSvg();

        public static Assembly? SourceAssembly = null;

        ////
        /// resourceId Property
        ///

        /// <summary>
        /// Inclui o svg img pelo resourceID
        /// </summary>
        public static readonly BindableProperty ResourceIdProperty = BindableProperty.Create("ResourceId", typeof(string), typeof(SVGImage), "", BindingMode.OneWay, null, OnResourceIdPropertyChanged);

        public string ResourceId { get { return (string) GetValue(ResourceIdProperty); } }

        /// <summary>
        /// Loads the svg from the embedded resource in the background and redraws the canvas.
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldvalue"></param>
        /// <param name="newvalue"></param>
        private static void OnResourceIdPropertyChanged(BindableObject? bindable, object? oldvalue, object? newvalue)
        {
            SVGImage control = (SVGImage) bindable!;
            // A fresh SKSvg has no picture, so a repaint during loading clears the canvas instead
            // of showing the previous image. Each load fills its own SKSvg, so an older load that
            // ends later cannot overwrite the current one.
            SKSvg svg = control._svg = new SKSvg();

            System.Threading.Tasks.Task.Run(() =>
                                            {
                                                // A blank id ends the task before the repaint
                                                // request, so nothing is loaded or invalidated.
                                                if (string.IsNullOrWhiteSpace(control.ResourceId)) { return; }

                                                using (Stream stream = SourceAssembly!.GetManifestResourceStream(control.ResourceId)!)
                                                {
                                                    // A missing resource skips loading but still reaches
                                                    // the repaint, which then draws an empty canvas.
                                                    if (stream != null)
                                                    {
                                                        // The extension check is case-sensitive, and any
                                                        // other id is read as plain SVG text.
                                                        if (control.ResourceId.EndsWith(".svgz"))
                                                        {
                                                            try
                                                            {
                                                                using (Stream zipper = new GZipStream(stream, CompressionMode.Decompress))
                                                                {
                                                                    Load(control, svg, zipper);
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                // Only the compressed path catches errors; after
                                                                // logging, control still falls through to the
                                                                // repaint.
                                                                LogStream.WriteLine(ex);
                                                            }
                                                        }
                                                        else { Load(control, svg, stream); }
                                                    }

                                                    // InvalidateSurface is a UI call, so it is posted to
                                                    // the main thread from the background task.
                                                    Device.BeginInvokeOnMainThread(() => { control.CanvasView.InvalidateSurface(); });
                                                }
                                            });
        }

        private static void Load(SVGImage control, SKSvg svg, Stream stream)
        {
            // With replacements, the whole document is read as text and each key is replaced in
            // dictionary order, so later keys see earlier results. The result is re-encoded as
            // UTF-8 before loading. A value that is not a string becomes null, and String.Replace
            // with null removes that key's occurrences.
            if (control.StringToReplace != null && control.StringToReplace.Count > 0)
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    string text = reader.ReadToEnd();
                    foreach (KeyValuePair<string, object?> replacement in control.StringToReplace)
                    {
                        text = text.Replace(replacement.Key, replacement.Value as string);
                    }

                    using (MemoryStream replacedStringAsStream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
                    { svg.Load(replacedStringAsStream); }   
                }
            }
            else { svg.Load(stream); }
        }
        
        ////
        /// StringToReplace Property
        ///

        /// <summary>
        /// Procura por string para colocar ali
        /// </summary>
        public static readonly BindableProperty StringToReplaceProperty = BindableProperty.Create("StringToReplace", typeof(ResourceDictionary), typeof(SVGImage), null, BindingMode.OneWay, null, OnStringToReplacePropertyChanged);

        public ResourceDictionary StringToReplace { get { return (ResourceDictionary) GetValue(StringToReplaceProperty); } }

        private static void OnStringToReplacePropertyChanged(BindableObject? bindable, object? oldvalue, object? newvalue)
        {
            // Reloads with the current ResourceId so the new replacements take effect.
            OnResourceIdPropertyChanged(bindable, null, null);
        }

        public SVGImage()
        {
            InitializeComponent();
        }

        private void SKCanvasView_OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKCanvas canvas = args.Surface.Canvas;
            canvas.Clear();

            if (_svg.Picture == null)
            {
                return;
            }

            SKImageInfo imageInfo = args.Info;
            // Centers the picture: the origin moves to the canvas center, the drawing is scaled
            // uniformly by the smaller ratio, then it shifts back by half the view box. Example: a
            // 200x100 canvas and a 50x50 view box give ratios 4 and 2, so the scale is 2 and the
            // 100x100 drawing sits centered horizontally.
            canvas.Translate(imageInfo.Width / 2f, imageInfo.Height / 2f);
            SKRect svgSize = _svg.ViewBox;
            float widthscale = imageInfo.Width / svgSize.Width;
            float heightscale = imageInfo.Height / svgSize.Height;
            float scale = Math.Min(widthscale, heightscale);
            canvas.Scale(scale);
            canvas.Translate(-svgSize.Width / 2f, -svgSize.Height / 2f);
            canvas.DrawPicture(_svg.Picture);
        }
    }
}

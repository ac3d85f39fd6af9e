// Stand-in for Mono.Android's Paint (no Android SDK here): glyphs are looked up and text is
// measured with SkiaSharp's default font.
using SkiaSharp;

namespace Android.Graphics
{
    public class Paint
    {
        /// <summary>
        /// Text is measured with the default typeface at a fixed size of 14, and this stub gives no
        /// way to change size or typeface, unlike Android's Paint.
        /// </summary>
        private readonly SKFont _font = new SKFont(SKTypeface.Default, 14);

        public bool HasGlyph(string text)
        {
            var glyphs = _font.GetGlyphs(text);
            return glyphs.Length > 0 && System.Array.TrueForAll(glyphs, g => g != 0);
        }

        public float MeasureText(string text)
        {
            return _font.MeasureText(text);
        }
    }
}

namespace Android.Graphics
{
    /// <summary>
    /// Pixels held in a SkiaSharp bitmap.
    /// </summary>
    public class Bitmap
    {
        public enum Config
        {
            Argb8888
        }

        public enum CompressFormat
        {
            Png
        }

        private Bitmap(int width, int height)
        {
            Pixels = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
        }

        internal SKBitmap Pixels { get; }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap(width, height);
        }

        public bool Compress(CompressFormat format, int quality, System.IO.Stream stream)
        {
            return Pixels.Encode(stream, SKEncodedImageFormat.Png, quality);
        }
    }

    public class Canvas
    {
        public Canvas(Bitmap bitmap)
        {
            Surface = new SKCanvas(bitmap.Pixels);
        }

        internal SKCanvas Surface { get; }

        public void DrawColor(Color color)
        {
            Surface.DrawColor(new SKColor(color.R, color.G, color.B, color.A), SKBlendMode.SrcOver);
        }
    }
}

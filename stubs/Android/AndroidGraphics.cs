// Stand-in for Mono.Android's Paint (no Android SDK here): glyphs are looked up and text is
// measured with SkiaSharp's default font.
using SkiaSharp;

namespace Android.Graphics
{
    public class Paint
    {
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

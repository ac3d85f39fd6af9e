// Stand-in for SkiaSharp.Extended.Svg's SKSvg (not served here): the parsing is handed on to the
// served Svg.Skia package.
using System.IO;

namespace SkiaSharp.Extended.Svg
{
    public class SKSvg
    {
        public SKPicture Picture { get; private set; }

        public SKRect ViewBox { get; private set; }

        public SKPicture Load(Stream stream)
        {
            var svg = new global::Svg.Skia.SKSvg();
            Picture = svg.Load(stream);
            ViewBox = Picture?.CullRect ?? SKRect.Empty;
            return Picture;
        }
    }
}

/*
 * XAML markup extension that looks up Text as a resource key in the current culture, using a
 * ResourceManager over the type passed to Init. Init must run before any lookup, or ProvideValue
 * throws. A null Text yields an empty string, and an unknown key yields the key itself.
 */
using System;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Helpers.Xamarin.i18n
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
		/// <summary>
		/// Static, so one Init call serves every use of the extension.
		/// </summary>
		static Type _resourceSource;

		public static void Init(Type resourceSource)
		{
			_resourceSource = resourceSource
				?? throw new ArgumentNullException(nameof(resourceSource));
		}

		public string Text { get; set; } = default!;

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			if (_resourceSource is null)
				throw new NullReferenceException("TranslateExtension can not be called as it was not initialized. You must call Init(Type resourceSource) first.");

			if (Text == null)
				return "";

			var ci = System.Globalization.CultureInfo.CurrentCulture;
            var resourceManager = new ResourceManager(_resourceSource);

            var translation = resourceManager.GetString(Text, ci);

            if (translation == null)
                translation = Text;   //In the case that the key is not found, just write the text without translation (so that we see it on the page)

			return translation;
		}
	}
}

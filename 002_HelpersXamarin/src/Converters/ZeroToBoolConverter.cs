/*
 * Maps a bound int to a bool: zero gives the parameter's bool, given as a bool or as its text in
 * markup (true when no parameter is given), and any other value gives its opposite. It is one-way
 * only and can be used directly as a markup extension.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Helpers.Xamarin.Converters
{
	public class ZeroToBoolConverter : IValueConverter, IMarkupExtension
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int val = (int) value;
			bool targetWhenZero = parameter is string text ? bool.Parse(text) : (bool) (parameter ?? true);
			return val == 0 ? targetWhenZero : !targetWhenZero;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException("Only one way bindings are supported with this converter");
		}

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}
	}
}

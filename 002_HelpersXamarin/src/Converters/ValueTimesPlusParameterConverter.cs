/*
 * Turns a bound int or double into min(value, maximum) * multiplier + plus. The three numbers come
 * from a comma-separated string parameter, parsed with the invariant culture. The converter is its
 * own markup extension and supports one-way bindings only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Helpers.Xamarin.Converters
{
	public class ValueTimesPlusParameterConverter : IValueConverter, IMarkupExtension
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			double val;
			if (value is int)
			{
				val = (int)value;
			}
            else
			{
				val = (double) value;
			}

			// With no parameter the list is just "0", so the result is 0 * value + 0 = 0. For
			// "2,5,10" and a value of 12 the result is min(12, 10) * 2 + 5 = 25.
			string[] parameters = ((string)parameter ?? "0").Split(',');
            double multiplier = 0;
            double plus = 0;
            double maximum = double.MaxValue;

            if (parameters.Length > 0)
            {
				multiplier = double.Parse(parameters[0], CultureInfo.InvariantCulture);
            }
            if (parameters.Length > 1)
            {
				plus = double.Parse(parameters[1], CultureInfo.InvariantCulture);
			}
            if (parameters.Length > 2)
            {
				maximum = double.Parse(parameters[2], CultureInfo.InvariantCulture);
			}
			return Math.Min(val, maximum) * multiplier + plus;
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

/*
 * A WPF value converter that turns a decimal source value into currency text through
 * UsefulFunctions for display, and parses edited text back into a decimal.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LorlaLiaCommon
{
	public class CurrencyToDecimal : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The cast requires the bound source value to be a boxed decimal.
			return UsefulFunctions.DecimalToCurrencyString((decimal)value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return UsefulFunctions.StringCurrencyToDecimal(value.ToString());
		}
	}
}

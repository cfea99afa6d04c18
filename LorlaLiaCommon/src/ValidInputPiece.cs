/*
 * Two one-way WPF converters: ValidInputPiece maps false to -1 and true to 0, and
 * CountToVisibility collapses an element when its count is zero and shows it otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LorlaLiaCommon
{
	public class ValidInputPiece : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool isValid = (bool)value; 
			if (!isValid)
			{
				return -1;
			}

			return 0;

		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();

		}

	}


	public class CountToVisibility : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Going through ToString accepts any value whose text is an integer, such as 3 or "3";
			// text like "2.5" throws a FormatException.
			int i = System.Convert.ToInt32(value.ToString());
			if (i == 0)
			{
				return Visibility.Collapsed;
			}

			return Visibility.Visible;

		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();

		}

	}
}

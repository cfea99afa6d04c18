using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace LorlaLiaCommon
{
    /// <summary>
    /// A set of Useful Tasks that are frequently used for the Application
    /// </summary>
    public static class UsefulFunctions
    {
        /// <summary>
        /// Converts a Text representing a Currency Value into a Double
        /// 
        /// StringCurrencyToDouble("Â£ 6,45")=6,45
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double StringCurrencyToDouble(string value)
        {
            double Result = 0;
            try
            {
                CultureInfo culture = CultureInfo.CurrentCulture;
                String newvalue = value.ToString();
                // Removing the current culture's symbol first lets text in that culture's format
                // parse. NumberStyles.Any also accepts thousands separators, signs and
                // parentheses. Any failure, null included, returns 0, which cannot be told apart
                // from a real zero.
                newvalue = newvalue.Replace(culture.NumberFormat.CurrencySymbol, String.Empty);
                Result = double.Parse(newvalue, NumberStyles.Any);
            }
            catch
            {
                Result = 0;
            }
            return Result;
        }


        /// <summary>
        /// Converts the String 'value' into a Integer Value
        /// </summary>
        public static int  StringToInteger(string value)
        {
            Int32  Result = 0;
            try
            {
                String newvalue = value.ToString();                
                // This parses with the current culture, then the cast drops the fraction toward
                // zero: "6.9" gives 6 and "-6.9" gives -6. Null or unparseable text returns 0.
                Result = (int)Convert.ToDouble(newvalue);
             }
             catch
             {
                 Result = 0;
             }
             return Result;
        }

        /// <summary>
        /// Converts the String 'value' into a Double with a number of decimals
        /// </summary>
        /// <param name="value"></param>
        /// <param name="NoDecimals"></param>
        /// <returns></returns>
        public static double StringToDouble(string value, int NoDecimals)
        {
            double Result = 0;
            try
            {
                String newvalue = value.ToString();                
                Result = Convert.ToDouble(newvalue);
                // Math.Round rounds halves to even, so "2.5" with 0 decimals gives 2. A NoDecimals
                // value outside 0 to 15 throws and so returns 0.
                Result = Math.Round(Result, NoDecimals);
            }
            catch
            {
                Result = 0;
            }
            return Result;
        }

        /// <summary>
        /// Converts a Text representing a Currency Value into a Decimal
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal  StringCurrencyToDecimal(string value)
        {
            decimal  Result = 0;
            try
            {
                CultureInfo culture = CultureInfo.CurrentCulture;
                String newvalue = value.ToString();
                newvalue = newvalue.Replace(culture.NumberFormat.CurrencySymbol, String.Empty);
                // The rules are the same as StringCurrencyToDouble, but decimal keeps the exact
                // digits.
                Result = decimal.Parse(newvalue, NumberStyles.Any);
            }
            catch
            {
                Result = 0;
            }
            return Result;
        }

        /// <summary>
        /// Converts a Decimal into a Displayable Currency Value
        /// 
        /// DecimalToCurrencyString(234,23353)=Î£234,23
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string  DecimalToCurrencyString(decimal value)
        {
            string Result="";
            try
            {
                CultureInfo culture = CultureInfo.CurrentCulture;
                // Shows 2 Decimals Currency Value
                string newvalue = String.Format("{0:0.00}", value);                
                // The symbol is always placed in front with no space, whatever the culture's own
                // placement. The digits use the current culture's separator, so 234.23353 gives
                // the symbol followed by 234.23.
                Result=culture.NumberFormat.CurrencySymbol+newvalue;
            }
            catch
            {
                Result = "";
            }
            return Result;            
        }

        /// <summary>
        /// Removes all FileSystem DisAllowed Characters From A FileName
        /// </summary>
        public static string FileSystem_RemoveSpecialCharacters(string _fileName)
        {
            // Only these nine characters are removed, and a null name throws. A name made only of
            // them, such as "??", comes back empty.
            _fileName = _fileName.Replace("<", "");
            _fileName = _fileName.Replace(">", "");
            _fileName = _fileName.Replace(@"\", "");
            _fileName = _fileName.Replace("/", "");
            _fileName = _fileName.Replace(":", "");
            _fileName = _fileName.Replace("*", "");
            _fileName = _fileName.Replace("?", "");
            _fileName = _fileName.Replace(@"""", "");
            _fileName = _fileName.Replace("|", "");
            return _fileName;
        }

        /// <summary>
        /// Converts the Text Which is a Currency Numeric Value to a Double
        /// 
        /// StringToNumber("Â£23,33")=23,33
        /// 
        /// </summary>
        public static double StringToNumber(string text)
        {
            double Result = 0;
            string numbers = text;
            CultureInfo culture = CultureInfo.CurrentCulture;
            // This runs outside the try, so null text throws instead of returning 0.
            // NumberStyles.Number accepts signs and thousands separators but not parentheses.
            numbers = numbers.Replace(culture.NumberFormat.CurrencySymbol, String.Empty);
            try
            {
                Result = double.Parse(numbers, NumberStyles.Number);
            }
            catch
            {
                Result = 0;
            }
            return Result;
        }

        public static int EnsureNumberIsInRange(int number, int rangeStart, int rangeEnd)
        {
            int Result = -1;
            // A number below rangeStart gives rangeStart, and one above rangeEnd gives rangeEnd.
            if ((number <= rangeEnd) && (number >= rangeStart))
            {
                Result = number;
            }
            else
            {
                if (number > rangeEnd)
                {
                    Result = rangeEnd;
                }
                else if (number < rangeStart)
                {
                    Result = rangeStart;
                }
            }
            return Result;
        }

        public static bool IsEmailAddress(string Text)
        {
            if (Text != null)
            {
                return Regex.IsMatch(Text, @"^[a-z][a-z|0-9|]*([_][a-z|0-9]+)*([.][a-z|0-9]+([_])?)*@[a-z][a-z|0-9|]*\.([a-z][a-z|0-9]*(\.[a-z][a-z|0-9]*)?)$", RegexOptions.IgnoreCase);
            }
            return false;
        }
    }
}

using System;
using System.Globalization;

namespace LorlaLiaCommon.Measurements
{
    /// <summary>
    /// Inch text such as 1 7/8", 2' 3 1/2", 2ft 3", 0.75 or 15/16. The base measure is in
    /// millimetres, like that of Millimeters. Blank or unparsable text sets error, leaves
    /// baseMeasure 0 and returns an empty string.
    /// </summary>
    public class Inches
    {
        public const double MillimetersPerInch = 25.4;

        static Inches instance = new Inches();

        string parseValues(string val, long baseDenominator, out bool error, out double baseMeasure)
        {
            baseMeasure = 0;
            error = true;
            string text = val.Trim().ToLower().Replace("ft", "'").Replace("\"", " ").Replace("-", " ");
            double feet = 0;
            int feetMark = text.IndexOf('\'');
            if (feetMark >= 0)
            {
                if (!TrySum(text.Substring(0, feetMark), out feet) || text.IndexOf('\'', feetMark + 1) >= 0)
                    return "";
                text = text.Substring(feetMark + 1);
            }
            double inches;
            if (!TrySum(text, out inches) || (feetMark < 0 && text.Trim().Length == 0))
                return "";
            error = false;
            baseMeasure = (feet * 12 + inches) * MillimetersPerInch;
            return SetBaseMeasure(baseDenominator, baseMeasure);
        }

        /// <summary>
        /// Adds up whole numbers, decimals and fractions parted by spaces: "1 7/8" gives 1.875.
        /// </summary>
        static bool TrySum(string text, out double sum)
        {
            sum = 0;
            foreach (string part in text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fraction = part.Split('/');
                double numerator, denominator = 1;
                if (fraction.Length > 2
                    || !double.TryParse(fraction[0], NumberStyles.Float, CultureInfo.InvariantCulture, out numerator)
                    || (fraction.Length == 2 && (!double.TryParse(fraction[1], NumberStyles.Float, CultureInfo.InvariantCulture, out denominator) || denominator == 0)))
                    return false;
                sum += numerator / denominator;
            }
            return true;
        }

        /// <summary>
        /// Rounds to the nearest 1/baseDenominator inch and writes it as a whole number and a
        /// reduced fraction with the inch mark: 47.625 mm at 32 gives 1 7/8".
        /// </summary>
        public string SetBaseMeasure(long baseDenominator, double baseMeasure)
        {
            long denominator = Math.Max(1, baseDenominator);
            long steps = (long)Math.Round(baseMeasure / MillimetersPerInch * denominator, MidpointRounding.AwayFromZero);
            return MathFraction.SimplifyFraction(steps / denominator, steps % denominator, denominator) + "\"";
        }

        public static string Parse(string val, long baseDenominator, out bool error, out double baseMeasure)
        {
            return instance.parseValues(val, baseDenominator, out error, out baseMeasure);
        }

        public static string Set(long baseDenominator, double baseMeasure)
        {
            return instance.SetBaseMeasure(baseDenominator, baseMeasure);
        }
    }
}

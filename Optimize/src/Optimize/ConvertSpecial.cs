using System;

namespace Optimize
{
    public static class ConvertSpecial
    {
        // Convert a number to a 32 bit integer with two decimal places being preserved
        public static int ConvertDoubleToRoundedUpInt(double value)
        {
            int intConvert = 0;

            // Round off to 2 decimal places
            value = Math.Round(value, 2);

            // Shift the decimal point to the right by 2 places
            value = value * 100;

            // Convert to integer
            intConvert = Convert.ToInt32(value);

            return intConvert;
        }

        /// <summary>
        /// Inverse of ConvertDoubleToRoundedUpInt: 1250 gives 12.5, within double precision.
        /// </summary>
        public static double ConvertRoundedUpIntToDouble(int value)
        {
            double dblConvert = 0;

            // Shift the decimal point to the left by 2 places
            dblConvert = value * 0.01;

            return dblConvert;
        }
    }
}

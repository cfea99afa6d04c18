using System;

namespace Optimize
{
    public static class ConvertSpecial
    {
        // Convert a number to a 32 bit integer with two decimal places being preserved
        public static int ConvertDoubleToRoundedUpInt(double value)
        {
            // Round off to 2 decimal places
            value = Math.Round(value, 2);

            // Shift the decimal point to the right by 2 places
            value = value * 100;

            // Convert to integer
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Inverse of ConvertDoubleToRoundedUpInt: 1250 gives 12.5, within double precision.
        /// </summary>
        public static double ConvertRoundedUpIntToDouble(int value)
        {
            // Shift the decimal point to the left by 2 places
            return value * 0.01;
        }
    }
}

using System;

namespace LorlaLiaCommon.Maths
{
    public class MathCommon
    {
        private MathCommon() { }

        private static MathCommon instance = new MathCommon();
        public static MathCommon Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Round Up to the specified number of digits...
        /// </summary>
        public double RoundUp(double number, int digits)
        {
            // Scales, takes the ceiling and scales back, so RoundUp(2.301, 2) gives 231 / 100 =
            // 2.31. Negatives move toward zero: -2.309 gives -2.3.
            return Math.Ceiling(number * Math.Pow(10.0, digits)) / Math.Pow(10.0, digits);
        }

        /// <summary>
        /// Round Up to the specified number of digits...
        /// </summary>
        public decimal RoundUp(decimal number, int digits)
        {
            // Goes through double, so decimal precision beyond double's is lost.
            return Convert.ToDecimal(RoundUp((double)number, digits));
        }
    }
}

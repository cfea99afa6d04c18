/*
 * Reduces a mixed number to lowest terms and formats it as text: SimplifyFraction turns the
 * fraction part into a double and hands it to ConvertDoubleToFraction, which searches for the
 * smallest denominator that reproduces it to 10 decimals.
 */
using System;

namespace LorlaLiaCommon.Measurements
{
    public static class MathFraction
    {
        /// <summary>
        /// Example: 1, 6, 8 gives 0.75, which is found as 3/4, so the result is "1 3/4"; a zero
        /// denominator skips the reduction.
        /// </summary>
        public static string SimplifyFraction(long WholeNumber, long Numerator, long Denominator)
        {
            // A Given Fraction
            // 1 7/8 inch

            if (Denominator != 0)
            {
                // Calculates a Fraction ie 1.875 inch
                double DecimalFraction = Numerator / (1.0 * Denominator);

                // Reconverts the Fraction to 1 7/8 inch
                ConvertDoubleToFraction(DecimalFraction, out Numerator, out Denominator);
            }

            if (WholeNumber != 0)
            {
                if (Numerator != 0)
                {
                    return WholeNumber.ToString() + " " + Numerator.ToString() + "/" + Denominator.ToString();
                }
            }

            if (Numerator == 0)
            {
                return WholeNumber.ToString();
            }

            return Numerator.ToString() + "/" + Denominator.ToString();
        }

        public static bool ConvertDoubleToFraction(double f, out long numerator, out long denominator)
        {
            long trialNumerator = 1, trialDenominator = 1;
            f = Math.Round(f, 10);
            double j = trialNumerator / trialDenominator;

            while (j != f)
            {
                if (j < f)
                {
                    trialNumerator++;
                }
                else
                {
                    // Each new denominator restarts at the nearest numerator, so the first exact
                    // match has the smallest denominator and is already reduced; improper input
                    // such as 9/8 stays 9/8.
                    trialDenominator++;
                    trialNumerator = Convert.ToInt64(f * trialDenominator);
                }
                j = trialNumerator;
                j /= trialDenominator;
                j = Math.Round(j, 10);
            }

            numerator = trialNumerator;
            denominator = trialDenominator;

            return true;
        }
    }
}

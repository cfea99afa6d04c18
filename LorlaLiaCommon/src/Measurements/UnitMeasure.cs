using System;
using System.Linq;
using RalviNia;

namespace LorlaLiaCommon.Measurements
{
    /// <summary>
    /// Convert base measures into representative values.
    /// </summary>
    public class UnitMeasure
    {
        public UnitMeasure()
        {
        }

        /// <summary>
        /// converts base measures into representative values.
        /// </summary>
        public static string Parse(string val, long baseDenominator, UnitTypes unitType, out bool error, out double baseMeasure)
        {
            // Hold the output ...
            string Output = "";

            // Only Millimeters differs. Inches, FractialInches and any other value all go through
            // Inches.Parse, and baseDenominator is not passed for millimetres.
            switch (unitType)
            {
                case UnitTypes.Millimeters:
                    Output = Millimeters.Parse(val, out error, out baseMeasure);
                    break;
                case UnitTypes.Inches:
                    Output = Inches.Parse(val, baseDenominator, out error, out baseMeasure);
                    break;
                case UnitTypes.FractialInches:
                    Output = Inches.Parse(val, baseDenominator, out error, out baseMeasure);
                    break;
                default:
                    Output = Inches.Parse(val, baseDenominator, out error, out baseMeasure);
                    break;
            }

            return Output;
        }

        /// <summary>
        /// Automatically attempts to parse a base measure into a representative value
        /// </summary>
        public static double AutoParse(string val)
        {
            bool error;
            double baseMeasure;
            // Uses the current Settings as defaults and returns only baseMeasure. The error flag
            // and formatted text are discarded.
            AutoParse(val, Settings.BaseDenominator, Settings.UnitType,out error,out baseMeasure);
            return baseMeasure;
        }

        /// <summary>
        /// converts base measures into representative values.
        /// </summary>
        public static string AutoParse(string val, long defaultBaseDenominator, UnitTypes defaultUnitType, out bool error, out double baseMeasure)
        {
            
            // start with passed values as defaults...
            long baseDenominator = defaultBaseDenominator;
            UnitTypes unitType = defaultUnitType;

            // Hold the output ...
            string Output = "";
            baseMeasure = 0;

            // Are we dealing with millimeters...
            if (val.ToLower().Contains("mm"))
            {
                unitType = UnitTypes.Millimeters;
            }
            else if (val.Contains("'") || val.Contains("ft") || val.Contains("\""))
            {
                // Feet and inch marks select FractialInches, which parses the same way as Inches.
                unitType = UnitTypes.FractialInches;
            }
            

            // Base measurements are 16th's by default,
            // if we see a 32nd ...
            if (val.Contains("/32"))
            {
                baseDenominator = 32;
            } // If we see a 64th notation ... 
            else if (val.Contains("/64"))
            {
                baseDenominator = 64;
            }

            switch (unitType)
            {
                case UnitTypes.Millimeters:
                    Output = Millimeters.Parse(val, out error, out baseMeasure);
                    break;
                case UnitTypes.Inches:
                    Output = Inches.Parse(val, baseDenominator, out error, out baseMeasure);
                    break;
                case UnitTypes.FractialInches:
                    Output = Inches.Parse(val, baseDenominator, out error, out baseMeasure);
                    break;
                default:
                    Output = Inches.Parse(val, baseDenominator, out error, out baseMeasure);
                    break;
            }

            return Output;
        }

        /// <summary>
        /// Convert a specified baseMeasure into a value representative of the 
        /// Currently Selected UnitType
        /// </summary>
        public static string ConvertBaseMeasureToString(double baseMeasure)
        {
            return ConvertBaseMeasureToString(baseMeasure, Settings.BaseDenominator, Settings.UnitType);
        }

        /// <summary>
        /// Convert a specified baseMeasure into a value representative of the Unit Type
        /// </summary>
        public static string ConvertBaseMeasureToString(double baseMeasure, long baseDenominator, UnitTypes unitType)
        {
            string output = string.Empty;
            // Same dispatch as Parse: every non-millimetre unit formats through Inches.Set with
            // the denominator.
            switch (unitType)
            {
                case UnitTypes.Millimeters:
                    output = Millimeters.Set(baseMeasure);
                    break;

                case UnitTypes.Inches:
                    output = Inches.Set(baseDenominator, baseMeasure);
                    break;

                case UnitTypes.FractialInches:
                    output = Inches.Set(baseDenominator, baseMeasure);
                    break;

                default:
                    output = Inches.Set(baseDenominator, baseMeasure);
                    break;
            }
            return output;
        }
    }
}

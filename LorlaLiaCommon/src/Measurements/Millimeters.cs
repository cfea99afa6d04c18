/*
 * Converts between millimeter text and numbers through one shared static instance: Parse strips
 * the unit letter and reads a double, and Set appends "m" to a number.
 */
using System;
using System.Windows;
using LorlaLiaCommon.Globalization;
using LorlaLiaCommon;
using RalviNia;

namespace LorlaLiaCommon.Measurements
{
    public class Millimeters
    {
        static Millimeters instance = new Millimeters();
        string parseValues(string val, out bool error, out double baseMeasure)
        {
            baseMeasure = 0;
            error = false;
            if (val.Trim().Length != 0)
            {
                val = val.ToLower().Replace("m", "");
                try
                {
                    double valueConverted = Convert.ToDouble(val);
                    baseMeasure = valueConverted;
                    return valueConverted.ToString();
                }
                catch { };
            }
            // Reached on blank input or a failed conversion, with baseMeasure left at 0.
            error = true;
            return "";
        }
        public string SetBaseMeasure(double baseMeasure)
        {

            return baseMeasure.ToString() + "m";
        }

        public static string Parse(string val, out bool error, out double baseMeasure)
        {
            return instance.parseValues(val, out error, out baseMeasure);
        }
        public static string Set(double baseMeasure)
        {
            return instance.SetBaseMeasure(baseMeasure);
        }
    }
}

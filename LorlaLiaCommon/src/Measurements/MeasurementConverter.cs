using System;

namespace LorlaLiaCommon.Measurements
{
    /// <summary>
    /// Converts values between units of measurement
    /// </summary>
    public class MeasurementConverter
    {
        /// <summary>
        /// Single shared instance. The converter holds no state.
        /// </summary>
        private MeasurementConverter() { }

        private static MeasurementConverter instance = new MeasurementConverter();
        public static MeasurementConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public double SquareMeterToSquareFoot(double squareMeter)
        {
            // 1 m² = 10.7639104 ft², so 2 m² gives 21.5278208 ft².
            return squareMeter * 10.7639104;
        }

        public double SquareMeterToSquareYard(double squareMeter)
        {
            // 1 m² = 1.19599005 yd², so 10 m² gives 11.9599005 yd².
            return squareMeter * 1.19599005;
        }

        /// <summary>
        /// Converts a real world measurement in Foot to Millimeters
        /// </summary>
        public double FootToMillimeter(double foot)
        {
            // Exact factor: 1 ft = 304.8 mm, so 2.5 ft gives 762 mm.
            return foot * 304.8;
        }

        /// <summary>
        /// Converts a real world measurement in Foot to Millimeters
        /// </summary>
        public decimal FootToMillimeter(decimal foot)
        {
            // The decimal overloads go through double, so results carry double rounding.
            // Convert.ToDecimal keeps at most 15 significant digits.
            return Convert.ToDecimal(FootToMillimeter(Convert.ToDouble(foot)));
        }

        /// <summary>
        /// Converts a real world measurement in Yard to Millimeters
        /// </summary>
        public double YardToMillimeter(double yard)
        {
            // 914.4 = 3 × 304.8, so 2 yd gives 1828.8 mm.
            return yard * 914.4;
        }

        /// <summary>
        /// Converts a real world measurement in Yard to Millimeters
        /// </summary>
        public decimal YardToMillimeter(decimal yard)
        {
            return Convert.ToDecimal(YardToMillimeter(Convert.ToDouble(yard)));
        }


        /// <summary>
        /// Converts a real world measurement in millimeters to Feet
        /// </summary>
        public double MillimeterToFoot(double millimeter)
        {
            // 0.0032808399 is 1/304.8 rounded, so round trips drift slightly: 304.8 mm gives
            // 1.00000000152 ft.
            return millimeter * 0.0032808399;
        }

        /// <summary>
        /// Converts a real world measurement in millimeters to Feet
        /// </summary>
        public decimal MillimeterToFoot(decimal millimeter)
        {
            return Convert.ToDecimal(MillimeterToFoot(Convert.ToDouble(millimeter)));
        }


        /// <summary>
        /// Converts a real world measurement in millimeters to Yard
        /// </summary>
        public double MillimeterToYard(double millimeter)
        {
            // Rounded like the foot factor: 914.4 mm gives 1.00000000152 yd.
            return millimeter * 0.0010936133;
        }

        /// <summary>
        /// Converts a real world measurement in millimeters to Yard
        /// </summary>
        public decimal MillimeterToYard(decimal millimeter)
        {
            return Convert.ToDecimal(MillimeterToYard(Convert.ToDouble(millimeter)));
        }

        /// <summary>
        /// Converts a real world measurement in meters to millimeters
        /// </summary>
        public decimal MeterToMillimeter(decimal meter)
        {
            return Convert.ToDecimal(MeterToMillimeter((double)meter));
        }

        /// <summary>
        /// Converts a real world measurement in meters to millimeters
        /// </summary>
        public double MeterToMillimeter(double meter)
        {
            return meter * 1000;
        }

        /// <summary>
        /// Converts a real world measurement in millimeters to meters
        /// </summary>
        public double MillimeterToMeter(double millimeter)
        {
            return millimeter * 0.001;
        }

        /// <summary>
        /// Converts a real world measurement in millimeters to meters
        /// </summary>
        public decimal MillimeterToMeter(decimal millimeter)
        {
            return Convert.ToDecimal(MillimeterToMeter(Convert.ToDouble(millimeter)));
        }
    }
}

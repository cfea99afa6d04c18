using LorlaLiaCommon.Maths;
using System;

namespace WelneTec
{
    /// <summary>
    /// One priced line of an optimisation summary, such as sheets, edging or a machine charge.
    /// </summary>
    public class OptimizeResultsSummaryItem
    {
        #region Internal Classes

        public enum ResultSummaryItemType
        {
            Sheet,
            Edging,
            MachineCuttingCharge,
            MachineEdgingCharge,
            ExtraCharge
        }

        #endregion

        #region Constructor

        public OptimizeResultsSummaryItem(string name)
        {
            Name = name;
        }


        #endregion

        #region Properties

        public string Name
        {
            get; set;
        }

        // the amount of pricing units (ie square meters) - note this is the base pricing unit (ie meters) not the full unit (ie square meters)
        public decimal BaseMeasureNumberUnits
        {
            get; set;
        }


         
        // the price for each pricing unit (ie for each square meter) 
        public decimal PricePerUnit
        {
            get; set;
        }

        // total line price
        public decimal LinePrice
        {
            // The unit price is rounded to cents before multiplying and the product is rounded up,
            // e.g. 3 units at 1.234 gives 3 × 1.23 = 3.69.
            get
            {
                // Uses NumberUnits, not BaseMeasureNumberUnits, as the quantity.
                decimal ret = NumberUnits;
                ret *= Math.Round(PricePerUnit, 2);
                return Convert.ToDecimal(MathCommon.Instance.RoundUp((double)ret, 2));

            }
        }

        

        #endregion

        /// <summary>
        /// A string containing the number of units and the unit description. For example 5 per box & 20 boxes
        /// </summary>
        public string UnitDescriptions
        {
            get; set;
        }


        /// <summary>
        /// An enumeration indicating what the line price is for 
        /// </summary>
        public ResultSummaryItemType ItemType
        {
            get; set;
        }

        /// <summary>
        /// The number of units (ie number of boxes)
        /// </summary>
        public decimal NumberUnits
        {
            get; set;
        }
    }
}

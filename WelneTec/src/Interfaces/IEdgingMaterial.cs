using System;
using System.ComponentModel;
using System.Linq;

using LorlaLia.Enums;


namespace WelneTec.Interfaces
{
    /// <summary>
    /// Edging material with size, wastage and pricing; the price per metre, yard and foot are
    /// derived from the per-millimetre price.
    /// </summary>
    public interface IEdgingMaterial : INotifyPropertyChanged
    {
        /// <summary>
        /// Pieces refer to edging by this UID, so changing it breaks those references unless
        /// fallback names are set.
        /// </summary>
        String UID { get; set; }
        String Name { get; set; }
        String ShortName { get; set; }       
        String ImportCode { get; set; }
        Double Width { get; set; }
        Double RollLength { get; set; }
        /// <summary>
        /// Kept separate from Thickness, which is the value used when edging thickness is included
        /// in piece sizes.
        /// </summary>
        Double ThicknessDisplay { get; set; }
        String ThicknessDisplayString { get; }        
        Double Thickness { get; set; }
        String ThicknessString { get;  }
        String Dimensions { get; }
        String AdditonalInfo { get; }
        Double WasteagePercent { get; set; }
        ///URL to the webpage to open from project designer page
        String SupplierWebsite { get; set; }                

        /// <summary>
        /// The machining charges only count when this flag is set.
        /// </summary>
        Boolean MachiningChargeApply { get; set; }        
        Decimal MachiningChargePerMillimeter { get; set; }
        Decimal MachiningChargePerMeter { get; set; }
        Decimal MachiningChargePerYard { get; set; }
        Decimal MachiningChargePerFoot { get; set; }

        /// <summary>
        /// Price per millimeter of length for the edge material
        /// </summary>
        Decimal PricePerMillimeter { get; set; }

        /// <summary>
        /// Price per full roll for the edge material
        /// </summary>
        Decimal PricePerFullRoll { get; set; }

        /// <summary>
        /// Price per yard, casted back from price per millimeter
        /// </summary>
        Decimal PricePerYard { get; set; }

        /// <summary>
        /// Price per foot, casted back from price per millimeter
        /// </summary>
        Decimal PricePerFoot { get; set; }

        /// <summary>
        /// Price per meter, casted back from price per millimeter
        /// </summary>
        Decimal PricePerMeter { get; set; }

        /// <summary>
        /// Determines if first tax is applied to the price
        /// </summary>
        Boolean Tax1Apply { get; set; }

        /// <summary>
        /// Determines if second tax is applied to the price
        /// </summary>
        Boolean Tax2Apply { get; set; }

        /// <summary>
        /// Selects which price, per length or per full roll, is used.
        /// </summary>
        EdgingPricingMethod PriceMethod { get; set; }

        /// <summary>
        /// Tags are used to note specific material in reports,  so different reports can get different colours
        /// </summary>
        String ReportTags { get; set; }


    }
}

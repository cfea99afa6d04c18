using System;
using System.ComponentModel;
using System.Linq;

using LorlaLia.Enums;


namespace WelneTec.Interfaces
{
    /// <summary>
    /// A sheet material with its size, grain, pricing and cutting charges.
    /// </summary>
    public interface ISheetMaterial : INotifyPropertyChanged
    {
        /// <summary>
        /// Pieces refer to a material by this UID; changing it leaves them depending on their
        /// fallback name.
        /// </summary>
        String UID { get; set; }
        String Name { get; set; }
        String ShortName { get; set; }
        String ImportCode { get; set; }
        Double Thickness { get; set; }
        Double Length { get; set; }
        Double Width { get; set; }        
		/// <summary>
		/// Derived from Length and Width and read-only; the optimiser works on these values rather
		/// than the raw size.
		/// </summary>
		Double AdjustedLength { get;}
		Double AdjustedWidth { get; }
        String Dimensions { get; }
        String AdditonalInfo { get; }
        String LengthString { get; }
        String WidthString { get; }
        Double WasteagePercent { get; set;}        
        
        String ThicknessString { get; }
        /// <summary>
        /// With grain set, pieces marked SameAsSheet follow the sheet's rotation rule.
        /// </summary>
        Boolean HasGrain { get; set; }
        Decimal PricePerSquareFoot { get; set; }
        Decimal PricePerSquareYard { get; set; }
        Decimal PricePerSquareMillimeter { get; set; }
        /// <summary>
        /// These area prices are the same rate in different units, so keep them consistent with
        /// each other.
        /// </summary>
        Decimal PricePerSquareMeter { get; set; }

        /// <summary>
        /// per milliemter
        /// </summary>
        Decimal CuttingChargePerMillimeterAmount { get; set; }

        Decimal CuttingChargePerMeterAmount { get; set; }
        Decimal CuttingChargePerYardAmount { get; set; }
        Decimal CuttingChargePerFootAmount { get; set; }

        /// <summary>
        /// Does this apply for Per millemeter/meter/yard/foot
        /// </summary>
        Boolean CuttingChargePerUnitLengthApply { get; set; }

        /// <summary>
        /// Independent of the per-length charge; both can apply to the same sheet.
        /// </summary>
        Boolean CuttingChargePerSheetApply { get; set; }        
        Boolean Tax1Apply { get; set; }
        Boolean Tax2Apply { get; set; }
        Decimal CuttingChargePerSheetAmount { get; set; }
        ///URL to the webpage to open from project designer page        
        String SupplierWebsite { get; set; }
        /// <summary>
        /// Read-only, derived from the area price and sheet size.
        /// </summary>
        Decimal PricePerFullSheet { get;  }
        /// <summary>
        /// Selects whether pricing is by area or by full sheet.
        /// </summary>
        SheetPricingMethod PriceMethod { get; set; }

        /// <summary>
        /// Tags are used to note specific material in reports,  so different reports can get different colours
        /// </summary>
        String ReportTags { get; set; }


    }
}

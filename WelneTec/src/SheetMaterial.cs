/*
 * Holds one sheet material's identity, dimensions, pricing and cutting-charge settings, and raises
 * PropertyChanged so bound views refresh. Only millimetre-based values are stored; the per-metre,
 * per-foot, per-yard, per-square and full-sheet figures are computed from them on read and
 * converted back into the stored field on write, so every edit goes through one backing field and
 * its notifications. Most setters skip the event when the value is unchanged and also notify the
 * computed properties derived from them. Two shared static instances serve as placeholder and
 * blank choices, and NewUID supplies GUID keys for new entries in the SheetMaterials store.
 */
using System;
using System.Linq;
using System.Text;
using LorlaLia;
using LorlaLia.Enums;
using System.Windows.Media.Imaging;
using System.IO;
using System.ComponentModel;
using LorlaLiaCommon.Services;
using LorlaLiaCommon.Measurements;
using RalviNia;
using WelneTec.Interfaces;
using Catalog;

namespace WelneTec
{
    /// <summary>
    /// Class encapsulating a material that can be used to cut out sheets onto to generate a report of pieces, that costs can be calculated from.
    /// </summary>
    public class SheetMaterial : ISheetMaterial, INotifyPropertyChanged
    {
        /// <summary>
        /// Sets every stored value explicitly: strings to empty, sizes and prices to zero, both
        /// taxes on and pricing per square metre. No handlers are attached yet, so these
        /// assignments raise no visible events.
        /// </summary>
        public SheetMaterial()
        {
            UID = "";
            Name = "";
            ShortName = "";
            SupplierWebsite = "";
            ImportCode = "";
            Thickness = 0;
            Length = 0;
            Width = 0;
            HasGrain = false;
            CuttingChargePerSheetAmount = 0;
            CuttingChargePerSheetApply = false;
            CuttingChargePerMillimeterAmount = 0;
            CuttingChargePerUnitLengthApply = false;
            Tax1Apply = true;
            Tax2Apply = true;
            PricePerSquareMillimeter = 0;
            PriceMethod = SheetPricingMethod.PerSQM;
            WasteagePercent = 0;
            ReportTags = "";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Reassigns the shared placeholder's name from resources so it follows a language change;
        /// the placeholder is created once and would otherwise keep its first text.
        /// </summary>
        public static void reloadLanguage()
        {
            PleaseSelectMaterial.Name = WelneTec.Properties.Resources.PleaseSelect;
        }

        /// <summary>
        /// Starts as null, so the constructor's empty-string assignment passes the inequality check
        /// and takes effect.
        /// </summary>
        string _UID = null;
        [MappableProperty]
        public string UID { get { return _UID; } set { if (_UID != value) { _UID = value; OnPropertyChanged("UID"); } } }



        /// <summary>
        /// Formatting of the stored base measure is left to UnitMeasure, so the text follows its
        /// unit setting rather than being fixed to millimetres.
        /// </summary>
        public string ThicknessString { get { return UnitMeasure.ConvertBaseMeasureToString(this.Thickness); } }

        public string LengthString { get { return UnitMeasure.ConvertBaseMeasureToString(this.Length); } }

        public string WidthString { get { return UnitMeasure.ConvertBaseMeasureToString(this.Width); } }

        string _Name;
        [MappableProperty]
        public string Name { get { return _Name; } set { if (_Name != value) { _Name = value; OnPropertyChanged(StringTable.GetString(771)); } } }

        string _ImportCode;
        [MappableProperty]
        public string ImportCode { get { return _ImportCode; } set { if (_ImportCode != value) { _ImportCode = value; OnPropertyChanged(StringTable.GetString(2349)); } } }

        Double _Thickness;
        [MappableProperty]
        public Double Thickness
        {
            get { return _Thickness; }
            // Besides its own name, also notifies names read from StringTable so that bindings on
            // values that use thickness are refreshed.
            set { if (_Thickness != value) { _Thickness = value; OnPropertyChanged("Thickness"); OnPropertyChanged(StringTable.GetString(3113)); OnPropertyChanged(StringTable.GetString(1789)); } }
        }

        /// <summary>
        /// Joins the three formatted measures as length ✕ width ✕ thickness; it is not stored and
        /// raises no event of its own.
        /// </summary>
        public string Dimensions { get { return this.LengthString + " ✕ " + this.WidthString + " ✕ " + this.ThicknessString; } }

        Double _Length;
        [MappableProperty]
        public Double Length
        {
            get { return _Length; }
            set { if (_Length != value) { _Length = value; OnPropertyChanged("Length"); OnPropertyChanged(StringTable.GetString(3144)); OnPropertyChanged(StringTable.GetString(3173)); OnPropertyChanged(StringTable.GetString(1789)); OnPropertyChanged(StringTable.GetString(3198)); } }
        }

        Double _Wasteage;
        [MappableProperty]
        public Double WasteagePercent
        {
            get { return _Wasteage; }
            set { if (_Wasteage != value) { _Wasteage = value; OnPropertyChanged("WasteagePercent"); } }
        }

        Double _Width;
        [MappableProperty]
        public Double Width
        {
            get { return _Width; }
            set { if (_Width != value) { _Width = value; OnPropertyChanged("Width"); OnPropertyChanged(StringTable.GetString(1493)); OnPropertyChanged(StringTable.GetString(3233)); OnPropertyChanged(StringTable.GetString(1789)); OnPropertyChanged(StringTable.GetString(3198)); } }
        }

        /// <summary>
        /// Subtracts the global top and bottom trims from the raw length, for example 2440 − (10 +
        /// 10) = 2420. The result can go negative if the trims exceed the length.
        /// </summary>
        public Double AdjustedLength { get { return this.Length - (RalviNia.Settings.SheetTrimBottom + RalviNia.Settings.SheetTrimTop); } }

        /// <summary>
        /// Same as AdjustedLength but subtracts the left and right trims from the width.
        /// </summary>
        public Double AdjustedWidth { get { return this.Width - (RalviNia.Settings.SheetTrimLeft + RalviNia.Settings.SheetTrimRight); } }


        bool _HasGrain = false;
        /// <summary>
        /// Also notifies AdditonalInfo because that text is built from this flag.
        /// </summary>
        [MappableProperty]
        public bool HasGrain { get { return _HasGrain; } set { if (_HasGrain != value) { _HasGrain = value; OnPropertyChanged("HasGrain"); OnPropertyChanged("AdditonalInfo"); } } }
        public string AdditonalInfo
        {
            get
            {
                // Returns "Grain" followed by the StringTable text when the flag is set, and an
                // empty string otherwise, since the suffix is appended only after something was
                // written.
                StringWriter output = new StringWriter();

                if (HasGrain) output.Write(@"Grain");
                if (output.ToString() != "") output.Write(StringTable.GetString(114));
                return output.ToString();
            }
        }


        public Decimal PricePerSquareFoot
        {
            // One square foot is 92903.04 mm², so 0.00001 per mm² reads as about 0.929 per square
            // foot.
            get { return PricePerSquareMillimeter * 92903.04m; }
            // Stores the value multiplied by the reciprocal of 92903.04, so the figure read back
            // can differ from the one written in the last decimal places. The guard compares
            // against the computed getter, not a field.
            set { if (PricePerSquareFoot != value) PricePerSquareMillimeter = value * 0.0000107639104m; }
        }
        public Decimal PricePerSquareYard
        {
            // One square yard is 836127.36 mm²; the setter divides by that factor through its
            // reciprocal in the same way.
            get { return PricePerSquareMillimeter * 836127.36m; }
            set { if (value != PricePerSquareYard) this.PricePerSquareMillimeter = value * 0.00000119599005m; }
        }

        decimal _pricePerSquareMillimeter;
        [MappableProperty]
        public Decimal PricePerSquareMillimeter { get { return _pricePerSquareMillimeter; } set { if (_pricePerSquareMillimeter != value) { _pricePerSquareMillimeter = value; OnPropertyChanged("PricePerSquareMillimeter"); OnPropertyChanged(StringTable.GetString(3283)); OnPropertyChanged(StringTable.GetString(3198)); OnPropertyChanged(StringTable.GetString(3283)); OnPropertyChanged("PricePerFullSheet"); OnPropertyChanged(StringTable.GetString(3359)); } } }

        public Decimal PricePerSquareMeter
        {
            // One square metre is 1,000,000 mm², so 0.00001 per mm² reads as 10 per square metre;
            // writing 10 stores 10 × 0.000001.
            get { return PricePerSquareMillimeter * 1000000m; }
            set { if (value != PricePerSquareMeter) PricePerSquareMillimeter = value * 0.000001m; }
        }

        Decimal _CuttingChargePerMillimeterAmount;
        [MappableProperty]
        public Decimal CuttingChargePerMillimeterAmount
        {
            get { return _CuttingChargePerMillimeterAmount; }
            // Also notifies the per-metre figure that is computed from this field.
            set { if (_CuttingChargePerMillimeterAmount != value) { _CuttingChargePerMillimeterAmount = value; OnPropertyChanged("CuttingChargePerMillimeterAmount"); OnPropertyChanged("CuttingChargePerMeterAmount"); OnPropertyChanged("CuttingChargePerUnitLengthApply"); } }
        }

        public Decimal CuttingChargePerMeterAmount
        {
            get { return CuttingChargePerMillimeterAmount * 1000m; }
            // Divides by 1000, so 2 per metre stores 0.002 per millimetre.
            set { if (CuttingChargePerMeterAmount != value) CuttingChargePerMillimeterAmount = value / 1000; }
        }
        public Decimal CuttingChargePerYardAmount
        {
            // A yard is 914.4 mm and a foot 304.8 mm; the setters multiply by approximate
            // reciprocals of these factors.
            get { return CuttingChargePerMillimeterAmount * 914.4m; }
            set { if (CuttingChargePerYardAmount != value) CuttingChargePerMillimeterAmount = value * 0.0010936133m; }
        }
        public Decimal CuttingChargePerFootAmount
        {
            get { return CuttingChargePerMillimeterAmount * 304.8m; }
            set { if (CuttingChargePerFootAmount != value) CuttingChargePerMillimeterAmount = value * 0.0032808399m; }
        }

        bool _CuttingChargePerUnitLengthApply;
        [MappableProperty]
        public bool CuttingChargePerUnitLengthApply { get { return _CuttingChargePerUnitLengthApply; } set { if (_CuttingChargePerUnitLengthApply != value) { _CuttingChargePerUnitLengthApply = value; OnPropertyChanged("CuttingChargePerUnitLengthApply"); } } }

        bool _Tax1Apply;
        [MappableProperty]
        public bool Tax1Apply
        {
            get { return _Tax1Apply; }
            set { if (_Tax1Apply != value) { _Tax1Apply = value; OnPropertyChanged("Tax1Apply"); } }
        }

        bool _Tax2Apply;
        [MappableProperty]
        public bool Tax2Apply
        {
            get { return _Tax2Apply; }
            set { if (_Tax2Apply != value) { _Tax2Apply = value; OnPropertyChanged("Tax2Apply"); } }
        }

        bool _CuttingChargePerSheetApply;
        [MappableProperty]
        public bool CuttingChargePerSheetApply
        {
            get { return _CuttingChargePerSheetApply; }
            set { if (_CuttingChargePerSheetApply != value) { _CuttingChargePerSheetApply = value; OnPropertyChanged("CuttingChargePerSheetApply"); } }
        }

        Decimal _CuttingChargePerSheetAmount;
        [MappableProperty]
        public Decimal CuttingChargePerSheetAmount
        {
            get { return _CuttingChargePerSheetAmount; }
            set { if (_CuttingChargePerSheetAmount != value) { _CuttingChargePerSheetAmount = value; OnPropertyChanged("CuttingChargePerSheetAmount"); } }
        }

        string _SupplierWebsite;
        [MappableProperty]
        public string SupplierWebsite { get { return _SupplierWebsite; } set { if (_SupplierWebsite != value) { _SupplierWebsite = value; OnPropertyChanged("SupplierWebsite"); } } }

        string _ShortName;
        [MappableProperty]
        public string ShortName { get { return _ShortName; } set { if (_ShortName != value) { _ShortName = value; OnPropertyChanged("ShortName"); } } }

        SheetPricingMethod _PriceMethod;
        [MappableProperty]
        public SheetPricingMethod PriceMethod { get { return _PriceMethod; } set { if (_PriceMethod != value) { _PriceMethod = value; OnPropertyChanged("PriceMethod"); OnPropertyChanged("PricingDescription"); } } }
        public string PricingDescription
        {
            get
            {
                // Formats with the current culture's currency; any method other than the two
                // handled cases yields the literal "No Price".
                switch (this.PriceMethod)
                {
                    case SheetPricingMethod.PerFullSheet: return this.PricePerFullSheet.ToString("c") + StringTable.GetString(3595) + WelneTec.Properties.Resources.PerFullSheet;
                    case SheetPricingMethod.PerSQM: return this.PricePerSquareMeter.ToString("c") + StringTable.GetString(3595) + WelneTec.Properties.Resources.perSQM;
                    default: return "No Price";
                }
            }
        }
        /// <summary>Gets or sets the retail price for a full sheet of this material. Calculated from the 'PricePerSquareMilliMeter' and the 'Length' and 'Width' properties. When setting this value, the price per square millimeter is changed.</summary>
        public Decimal PricePerFullSheet { get { if (Length <= 0) return 0; if (Width <= 0) return 0; decimal x = this.PricePerSquareMillimeter; x *= Convert.ToDecimal(this.Length); x *= Convert.ToDecimal(this.Width); return x; }
            // Divides the sheet price by length × width, e.g. 29.768 over 2440 × 1220 stores
            // 0.00001 per mm². A zero or negative dimension makes the getter return 0 and the
            // setter ignore the value, which also avoids dividing by zero.
            set { if (Length <= 0) return; if (Width <= 0) return; decimal x = value; x /= Convert.ToDecimal(this.Length); x /= Convert.ToDecimal(this.Width); this.PricePerSquareMillimeter = x; }
        }

        /// <summary>
        /// UI selection state only; it carries no MappableProperty attribute, unlike the stored
        /// values.
        /// </summary>
        bool _IsSelected;
        /// <summary>Gets or sets a value indicating whether this material is selected in the UI. Non database.</summary>
        public bool IsSelected { get { return _IsSelected; } set { if (_IsSelected == value) return; _IsSelected = value; OnPropertyChanged("IsSelected"); } }

        /// <summary>Gets the image of the give slab type. If no image exists for that slab type uid, then a blank image is returned.</summary>
        public BitmapSource Image { get { try { return WelneTec.Repositories.Images.ImageRepository.Current.GetImage(this.UID); } catch { return new BitmapImage(); } } }

        string _ReportTags;
        /// <summary>Gets or Sets the report tags.</summary>
        [MappableProperty]
        public String ReportTags { get { return _ReportTags; } set { _ReportTags = value; OnPropertyChanged("ReportTags"); } }

        /// <summary>
        /// Shared instances: every caller receives the same object, so changes to either are seen
        /// everywhere it is used.
        /// </summary>
        static SheetMaterial _PleaseSelectMaterial = new SheetMaterial() { Name = WelneTec.Properties.Resources.PleaseSelect };
        static SheetMaterial _BlankMaterial = new SheetMaterial();

        public static SheetMaterial PleaseSelectMaterial { get { return _PleaseSelectMaterial; } }

        public static SheetMaterial BlankMaterial { get { return _BlankMaterial; } }
        /// <summary>
        /// Returns a fresh GUID string; the importer uses it as the key when adding a material that
        /// matched no existing import code or name.
        /// </summary>
        public static string NewUID()
        {
            return Guid.NewGuid().ToString();
        }
    }
}

/*
 * Models an edge-banding material as a bindable object that raises PropertyChanged for each
 * property a change affects, including derived ones. Price per millimetre is the one stored price:
 * the per-foot, per-yard, per-metre and full-roll prices are computed from it, and their setters
 * write back into it. The machining charge works the same way around its per-millimetre field.
 * Shared None and Blank instances are built once in the static constructor. The image is fetched
 * by UID from the image repository on each read.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using RalviNia;
using WelneTec.Repositories.Images;
using LorlaLiaCommon.Collections;
using WelneTec.Repositories;
using LorlaLiaCommon.Measurements;
using LorlaLiaCommon.Services;
using LorlaLia.Enums;

namespace WelneTec
{
    public class EdgingMaterial : Interfaces.IEdgingMaterial, INotifyPropertyChanged
    {
        public EdgingMaterial()
        {
            // Text fields start empty rather than null, so bindings and the Dimensions string see
            // text. Both tax flags start on.
            UID = "";
            Name = "";
            ShortName = "";
            SupplierWebsite = "";
            ImportCode = "";
            ReportTags = "";
            
            Tax1Apply = true;
            Tax2Apply = true;
            
            Thickness = 0;
            _wasteagePercent = 0;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            var eh = PropertyChanged;

            // If we have any handlers, report the event.
            if (eh != null)
                eh(this, new PropertyChangedEventArgs(propertyName));
        }

        public static void reloadLanguage()
        {
            // The None material's name is set once from resources in the static constructor, so it
            // must be set again here when the language changes.
            NoneMaterial.Name = Properties.Resources.None;
        }

        #region Members
        private string _uid;
        private string _name;
        private string _shortname;
        private string _importcode;

        private string _reportTags;

        private bool _tax1Apply;
        private bool _tax2Apply;
        
        private decimal _machiningChargePerMillimeter;
        private double _width;
        private double _thickness;
        private double _thicknessDisplay;
        private double _wasteagePercent;

        private decimal _pricePerMillimeter;
        private bool _machiningChargeApply;
        
        private double _rollLength;

        private String _supplierwebsite;

        private EdgingPricingMethod _priceMethod;

        private bool _isSelected;
        #endregion

#region Static Initializers
        private static EdgingMaterial _noneMaterial;
        private static EdgingMaterial _blankMaterial;

        /// <summary>
        /// Both shared instances go through the instance constructor, so they have empty UIDs and
        /// default values. Only None gets a name.
        /// </summary>
        static EdgingMaterial()
        {
            _noneMaterial = new EdgingMaterial();
            _noneMaterial.Name = Properties.Resources.None;
            _blankMaterial = new EdgingMaterial();
        }
#endregion

#region <Properties>

        [MappableProperty]
        public string UID
        {
            get { return _uid; }
            set
            {
                // This setter raises PropertyChanged even when the value is unchanged, unlike the
                // guarded setters further down.
                _uid = value;
                OnPropertyChanged("UID");
            }
        }

        [MappableProperty]
        public double WasteagePercent
        {
            get { return _wasteagePercent; }
            set
            {
                _wasteagePercent = value;
                OnPropertyChanged("WasteagePercent");
            }
        }

        [MappableProperty]
        public string SupplierWebsite
        {
            get { return _supplierwebsite; }
            set
            {
                if (_supplierwebsite != value)
                {
                    _supplierwebsite = value;
                    OnPropertyChanged("SupplierWebsite");
                }
            }
        }

        public string Dimensions
        {
            // Roll length is formatted with plain ToString, while thickness goes through the
            // unit-measure formatting in ThicknessString.
            get { return RollLength.ToString() + " x " + ThicknessString; }
        }

        [MappableProperty]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        [MappableProperty]
        public string ShortName
        {
            get { return _shortname; }
            set
            {
                _shortname = value;
                OnPropertyChanged("ShortName");
            }
        }

        [MappableProperty]
        public string ImportCode
        {
            get { return _importcode; }
            set
            {
                _importcode = value;
                OnPropertyChanged("ImportCode");
            }
        }

        [MappableProperty]
        public double RollLength	//total length this edgeband roll can yield
        {
            get { return _rollLength; }
            set
            {
                _rollLength = value;
                OnPropertyChanged("RollLength");
                // Full-roll price, its pricing text and the dimensions text all depend on roll
                // length, so their bindings are refreshed too.
                OnPropertyChanged("PricePerFullRoll");
                OnPropertyChanged("PricingDescription");
                OnPropertyChanged("Dimensions");
            }
        }

        [MappableProperty]
        public decimal PricePerMillimeter
        {
            get { return _pricePerMillimeter; }
            set
            {
                // Every price in another unit and the full-roll price are derived from this field,
                // so a change here notifies all of them and the pricing description.
                if (_pricePerMillimeter != value)
                {
                    _pricePerMillimeter = value;
                    OnPropertyChanged("PricePerMillimeter");
                    OnPropertyChanged("PricePerFoot");
                    OnPropertyChanged("PricePerYard");
                    OnPropertyChanged("PricePerMeter");
                    OnPropertyChanged("PricePerFullRoll");
                    OnPropertyChanged("PricingDescription");
                }
            }
        }

        public bool Tax1Apply
        {
            get { return this._tax1Apply; }
            set { if (this._tax1Apply != value) { this._tax1Apply = value; OnPropertyChanged("Tax1Apply"); } }
        }

        [MappableProperty]
        public bool Tax2Apply
        {
            get { return _tax2Apply; }
            set
            {
                if (_tax2Apply != value)
                {
                    _tax2Apply = value;
                    OnPropertyChanged("Tax2Apply");
                }
            }
        }

        public string AdditonalInfo
        {
            get
            {
                return "";
            }
        }

        public string PricingDescription
        {
            get
            {
                // Only the per-roll and per-unit-measure methods produce text. Any other pricing
                // method falls through to an empty string.
                switch (PriceMethod)
                {
                    case EdgingPricingMethod.PerRoll:
                        return this.PricePerFullRoll.ToString(Properties.Settings.Default.CurrencyFormat) + " / " + Properties.Resources.PerRoll;
                    case EdgingPricingMethod.PerUnitMeasure:
                        return this.PricePerMillimeter.ToString(Properties.Settings.Default.CurrencyFormat) + " / " + Properties.Resources.perMMMeasure;
                }

                return "";
            }
        }

        [MappableProperty]
        public decimal MachiningChargePerYard
        {
            get
            {
                // The stored per-millimetre charge is converted on each read, so nothing per yard
                // is kept.
                return MeasurementConverter.Instance.MillimeterToYard(
                    MachiningChargePerMillimeter);
            }
            set
            {
                // The setter compares against the current derived value, so setting an equal
                // amount changes nothing and raises no notifications.
                if (this.MachiningChargePerYard != value)
                    this.MachiningChargePerMillimeter = MeasurementConverter.Instance.YardToMillimeter(value);
            }
        }

        [MappableProperty]
        public decimal MachiningChargePerFoot
        {
            get
            {
                return MeasurementConverter.Instance.MillimeterToFoot(
                    MachiningChargePerMillimeter);
            }
            set
            {
                if (this.MachiningChargePerFoot != value)
                    this.MachiningChargePerMillimeter =
                        MeasurementConverter.Instance.FootToMillimeter(value);
            }
        }

        [MappableProperty]
        public decimal MachiningChargePerMeter
        {
            get
            {
                // This is a direct factor of 1000 rather than the converter. For example, 0.002
                // per millimetre reads as 2 per metre, and setting 2 stores 0.002.
                return this.MachiningChargePerMillimeter * 1000;
            }
            set
            {
                if (this.MachiningChargePerMeter != value)
                    this.MachiningChargePerMillimeter =
                        value / 1000;
            }
        }

        [MappableProperty]
        public decimal MachiningChargePerMillimeter
        {
            get { return _machiningChargePerMillimeter; }
            set
            {
                if (this._machiningChargePerMillimeter != value)
                {
                    // The charge is stored only per millimetre, so the metre, foot and yard views
                    // are notified together with it.
                    this._machiningChargePerMillimeter = value;
                    OnPropertyChanged("MachiningChargePerMillimeter");
                    OnPropertyChanged("MachiningChargePerMeter");
                    OnPropertyChanged("MachiningChargePerFoot");
                    OnPropertyChanged("MachiningChargePerYard");
                }
            }
        }

        [MappableProperty]
        public bool MachiningChargeApply
        {
            get { return this._machiningChargeApply; }
            set { if (this._machiningChargeApply != value) { this._machiningChargeApply = value; OnPropertyChanged("MachiningChargeApply"); } }
        }

        public decimal PricePerFullRoll
        {
            get {
                // With no roll length the full-roll price reads as zero.
                if (this.RollLength <= 0)
                    return 0;
                decimal roll =
                    PricePerMillimeter * System.Convert.ToDecimal(RollLength);
                roll = roll * 0.000001m;
                return roll;
            }
            set
            {
                if (value != this.PricePerFullRoll)
                {
                    // With no roll length there is nothing to divide by, so the new price is
                    // dropped silently.
                    if (this.RollLength <= 0)
                        return;
                    decimal price =
                        value / (decimal)this.RollLength;
                    price = price * 1000000;
                    
                    if(this.PricePerMillimeter != price)
                        PricePerMillimeter = price;
                }
            }
        }

        public decimal PricePerFoot
        {
            get
            {
                return MeasurementConverter.Instance.MillimeterToFoot(
                    PricePerMillimeter);
            }
            set
            {
                if (value != this.PricePerFoot)
                {
                    // Per-foot, per-yard and per-metre prices are all stored by converting them to
                    // per millimetre. Setting one raises notifications for all the others through
                    // the PricePerMillimeter setter.
                    PricePerMillimeter = MeasurementConverter.Instance.FootToMillimeter(value);
                }
            }
        }

        public decimal PricePerYard
        {
            get
            {
                return MeasurementConverter.Instance.MillimeterToYard(
                    PricePerMillimeter);
            }
            set
            {
                if (value != this.PricePerYard)
                    PricePerMillimeter = MeasurementConverter.Instance.YardToMillimeter(value);
            }
        }

        public decimal PricePerMeter
        {
            get
            {
                return MeasurementConverter.Instance.MillimeterToMeter(
                    PricePerMillimeter);
            }
            set
            {
                if (value != this.PricePerMeter)
                    PricePerMillimeter = MeasurementConverter.Instance.MeterToMillimeter(value);
            }
        }

        [MappableProperty]
        public EdgingPricingMethod PriceMethod
        {
            get { return _priceMethod; }
            set
            {
                if (_priceMethod != value)
                {
                    // PricingDescription switches on this value, so its text is refreshed along
                    // with it.
                    _priceMethod = value;
                    OnPropertyChanged("PriceMethod");
                    OnPropertyChanged("PricingDescription");
                }
            }
        }

        [MappableProperty]
        public double Width
        {
            get { return _width; }
            set
            {
                _width = value;
                OnPropertyChanged("Width");
            }
        }

        [MappableProperty]
        public double ThicknessDisplay
        {
            get { return _thicknessDisplay; }
            set
            {
                // Dimensions is notified here too, so anything bound to it is refreshed when the
                // display thickness changes.
                _thicknessDisplay = value;
                OnPropertyChanged("ThicknessDisplay");
                OnPropertyChanged("ThicknessDisplayString");
                OnPropertyChanged("Dimensions");
            }
        }

        [MappableProperty]
        public double Thickness
        {
            get { return _thickness; }
            set
            {
                // ThicknessString and Dimensions are both built from this value, so they are
                // notified with it.
                _thickness = value;
                OnPropertyChanged("Thickness");
                OnPropertyChanged("ThicknessString");
                OnPropertyChanged("Dimensions");
            }
        }

        public string ThicknessDisplayString
        {
            get
            {
                // The display thickness is turned into text by UnitMeasure's base-measure
                // conversion, the same one ThicknessString uses.
                return UnitMeasure.ConvertBaseMeasureToString(
                    ThicknessDisplay);
            }
        }

        public string ThicknessString
        {
            get
            {
                return UnitMeasure.ConvertBaseMeasureToString(
                    Thickness);
            }
        }

        public bool IsSelected
        {
            get { return this._isSelected; }
            set { this._isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public BitmapSource Image
        {
            get
            {
                try
                {
                    // The image is looked up by UID on every read and is not cached here. Any
                    // exception from the repository gives an empty bitmap instead of propagating.
                    return ImageRepository.Current.GetImage(UID);
                }
                catch
                {
                    return new BitmapImage();
                }
            }
        }

        [MappableProperty]
        public string ReportTags
        {
            get { return this._reportTags; }
            set { this._reportTags = value; OnPropertyChanged("ReportTags"); }
        }
        #endregion

        #region Static Methods
        public static EdgingMaterial NoneMaterial
        {
            get
            {
                // One shared instance, named from resources, that callers can use to stand for no
                // edging.
                return _noneMaterial;
            }
        }

        public static EdgingMaterial BlankMaterial
        {
            // One shared instance with every field at its default value, including no name.
            get { return _blankMaterial; }
        }

        public static string NewUID()
        {
            // A new GUID string is returned on each call. Nothing here assigns it to UID.
            return Guid.NewGuid().ToString();
        }
        #endregion
    }
}

/*
 * Models one cut-list piece: its size, quantity, sheet material, four edging slots and free-text
 * fields, and raises PropertyChanged for each value a bound view may show. Materials are stored as
 * UIDs and resolved on every read through the current sheet and edging catalogs, while each UID
 * setter also copies the resolved name into a fallback property. Width and Height feed derived
 * sizes: the adjusted sizes subtract edging thickness when IncludeEdgingThickness is set, and the
 * outer sizes add it when it is not. Setters that affect fit call Validate, which only announces
 * IsValid; the value itself is recomputed from ValidateHeight, ValidateWidth, ValidateQuantity and
 * a material check whenever a listener reads it, and a saved-options event from the shared
 * aggregator triggers the same announcement.
 */
using System.ComponentModel;
using Catalog;
using LorlaLiaCommon;
using LorlaLiaCommon.Events;
using LorlaLiaCommon.Measurements;
using LorlaLiaCommon.Services;
using WelneTec.Interfaces;
using WelneTec.Properties;
using RalviNia;
using Microsoft.Practices.Composite.Events;

namespace WelneTec
{
    /// <summary>
    /// Change notification is written by hand: each raised name is either a literal or a
    /// StringTable lookup, so renaming a property means updating every raise call that names it, or
    /// bound views stop refreshing.
    /// </summary>
    public class Piece : IPiece, INotifyPropertyChanged
    {
        private string _uid;
        private string _name;
        private double _width;
        private double _height;
        private int _quantity;
        private string _notes;
        private string _reportTags;
        private int _holes;
        private int _groove;
        private CanRotateOptions _canRotate;
        /// <summary>
        /// The two length slots hold edging that changes the width values, and the two width slots
        /// hold edging that changes the height values.
        /// </summary>
        private string _edgeWidth1MaterialUID;
        private string _edgeWidth2MaterialUID;
        private string _edgeLength1MaterialUID;
        private string _edgeLength2MaterialUID;
        private int _priority;
        private string _materialUID;
        /// <summary>
        /// Fallback names keep the last resolved material name for the sheet and for each edge
        /// slot; they are refreshed by the UID setters and by UpdateMaterialNameFallBack.
        /// </summary>
        private string _materialNameFallBack;
        private string _edgeWidth1MaterialNameFallBack;
        private string _edgeWidth2MaterialNameFallBack;
        private string _edgeLength1MaterialNameFallBack;
        private string _edgeLength2MaterialNameFallBack;
        private string _note1;
        private string _note2;
        private string _note3;
        private string _note4;
        private string _group;
        private bool _isSelected;
        private bool _includeEdgingThickness;
        /// <summary>
        /// Set once in the constructor from the shared ConstantObjects instance and used there only
        /// to subscribe to OptionsSavedEvent.
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Defaults go through the property setters, so turning the initial nulls into empty
        /// strings runs the same change logic as later edits. That includes resolving each edge
        /// material and the sheet material from the current catalogs to fill the fallback names, so
        /// those catalogs must be reachable before a Piece is built. Quantity and Priority start at
        /// 1 and both sizes at 0.
        /// </summary>
        public Piece()
        {
            UID = "";
            Name = "";

            Width = 0;
            Height = 0;

            Quantity = 1;

            Notes = "";
            ReportTags = "";
            Holes = 0;

            Groove = 0;

            CanRotate = CanRotateOptions.SameAsSheet;

            EdgeLength1MaterialUID = "";
            EdgeLength2MaterialUID = "";
            EdgeWidth1MaterialUID = "";
            EdgeWidth2MaterialUID = "";

            Priority = 1;
            MaterialUID = "";

            // The subscription runs after all defaults are set; from then on every
            // OptionsSavedEvent announces IsValid again, so bound views recheck fit against the
            // settings that ValidateWidth and ValidateHeight read.
            _eventAggregator = ConstantObjects.Instance.EventAgg;
            _eventAggregator.GetEvent<OptionsSavedEvent>().Subscribe(e => Validate());
        }

        #region PropertyChanged

        #region IPiece Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// The delegate is copied to a local before the null check, so a handler removed between
        /// the check and the call cannot cause a null invocation.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region PropertiesForThisClass

        [MappableProperty]
        public string UID
        {
            get { return _uid; }
            set
            {
                // Because of the guard, assigning the current value raises nothing. The same guard
                // appears in every setter here except MaterialNameFallBack and IsSelected, which
                // raise on each assignment.
                if (_uid != value)
                {
                    _uid = value;
                    // The name is fetched from the string table instead of written as a literal; a
                    // binding refreshes only when the raised name matches the property it is bound
                    // to.
                    OnPropertyChanged(StringTable.GetString(764));
                }
            }
        }

        [MappableProperty]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged(StringTable.GetString(771));
                }
            }
        }


        [MappableProperty]
        public string Note1
        {
            get { return _note1; }
            set
            {
                if (_note1 != value)
                {
                    _note1 = value;
                    OnPropertyChanged("Note1");
                }
            }
        }

        [MappableProperty]
        public string Note2
        {
            get { return _note2; }
            set
            {
                if (_note2 != value)
                {
                    _note2 = value;
                    OnPropertyChanged(StringTable.GetString(1395));
                }
            }
        }


        [MappableProperty]
        public string Note3
        {
            get { return _note3; }
            set
            {
                if (_note3 != value)
                {
                    _note3 = value;
                    OnPropertyChanged(StringTable.GetString(1406));
                }
            }
        }


        [MappableProperty]
        public string Note4
        {
            get { return _note4; }
            set
            {
                if (_note4 != value)
                {
                    _note4 = value;
                    OnPropertyChanged(StringTable.GetString(1417));
                }
            }
        }

        
        [MappableProperty]
        public string Group
        {
            get { return _group; }
            set
            {
                if (_group != value)
                {
                    _group = value;
                    OnPropertyChanged("Group");
                }
            }
        }

        #endregion

        #region Calculated Properties

        /// <summary>
        /// Decides whether Width and Height are read as finished sizes that already include edging.
        /// Both the adjusted sizes and the outer sizes depend on this flag, so all eight derived
        /// values and IsValid are announced when it flips.
        /// </summary>
        [MappableProperty]
        public bool IncludeEdgingThickness
        {
            get { return _includeEdgingThickness; }
            set
            {
                if (_includeEdgingThickness != value)
                {
                    _includeEdgingThickness = value;
                    OnPropertyChanged("IncludeEdgingThickness");
                    OnPropertyChanged("AdjustedWidth");
                    OnPropertyChanged("AdjustedWidthDisplay");
                    OnPropertyChanged("OuterPieceWidth");
                    OnPropertyChanged("OuterPieceWidthDisplay");
                    OnPropertyChanged("AdjustedHeight");
                    OnPropertyChanged("AdjustedHeightDisplay");
                    OnPropertyChanged("OuterPieceHeight");
                    OnPropertyChanged("OuterPieceHeightDisplay");
                    Validate();
                }
            }
        }

        /// <summary>
        /// The cut width before edging is applied. For example, with the flag set, Width 600 and
        /// both length slots holding 2-thick edging, the result is 600 - 2 - 2 = 596; with the flag
        /// clear it is simply 600.
        /// </summary>
        public double AdjustedWidth
        {
            get
            {
                double adjustedWidth = Width;

                if (!IncludeEdgingThickness)
                {
                    return adjustedWidth;
                }

                // A slot whose UID equals the None material's UID adds no thickness; any other UID
                // has its resolved material's Thickness subtracted.
                if (EdgeLength1MaterialUID != EdgingMaterial.NoneMaterial.UID)
                {
                    adjustedWidth -= EdgeLength1Material.Thickness;
                }

                if (EdgeLength2MaterialUID != EdgingMaterial.NoneMaterial.UID)
                {
                    adjustedWidth -= EdgeLength2Material.Thickness;
                }

                return adjustedWidth;
            }
        }

        /// <summary>
        /// The mirror of AdjustedWidth: with the flag clear, Width 600 and two 2-thick length edges
        /// give 604. With the flag set, Width already counts the edging and is returned unchanged.
        /// For any flag value, either this or AdjustedWidth equals the raw Width.
        /// </summary>
        public double OuterPieceWidth
        {
            get
            {
                double outerPieceWidth = Width;
                if (IncludeEdgingThickness == true)
                {
                    return outerPieceWidth;
                }

                if (EdgeLength1MaterialUID != EdgingMaterial.NoneMaterial.UID)
                {
                    outerPieceWidth += EdgeLength1Material.Thickness;
                }

                if (EdgeLength2MaterialUID != EdgingMaterial.NoneMaterial.UID)
                {
                    outerPieceWidth += EdgeLength2Material.Thickness;
                }

                return outerPieceWidth;
            }
        }

        /// <summary>
        /// Uses the two width-edge slots, which is why only the width-edge UID setters announce the
        /// height values.
        /// </summary>
        public double OuterPieceHeight
        {
            get
            {
                double outerPieceHeight = Height;

                if (IncludeEdgingThickness == true)
                {
                    return outerPieceHeight;
                }

                if (EdgeWidth1MaterialUID != EdgingMaterial.NoneMaterial.UID)
                {
                    outerPieceHeight += EdgeWidth1Material.Thickness;
                }

                if (EdgeWidth2MaterialUID != EdgingMaterial.NoneMaterial.UID)
                {
                    outerPieceHeight += EdgeWidth2Material.Thickness;
                }

                return outerPieceHeight;
            }
        }

        /// <summary>
        /// The display strings have no fields of their own. They are formatted from the base
        /// measure on each read and refresh only when the size, flag or edge setters raise their
        /// names.
        /// </summary>
        public string OuterPieceHeightDisplay
        {
            get { return UnitMeasure.ConvertBaseMeasureToString(OuterPieceHeight); }
        }

        public string OuterPieceWidthDisplay
        {
            get { return UnitMeasure.ConvertBaseMeasureToString(OuterPieceWidth); }
        }

        public string AdjustedHeightDisplay
        {
            get { return UnitMeasure.ConvertBaseMeasureToString(AdjustedHeight); }
        }

        public string AdjustedWidthDisplay
        {
            get { return UnitMeasure.ConvertBaseMeasureToString(AdjustedWidth); }
        }

        /// <summary>
        /// With the flag set, Height 800 and a 1-thick width edge in each width slot, the result is
        /// 798; with the flag clear it is 800.
        /// </summary>
        public double AdjustedHeight
        {
            get
            {
                double adjustedHeight = Height;

                if (IncludeEdgingThickness == false)
                {
                    return adjustedHeight;
                }

                if (EdgeWidth1MaterialUID != EdgingMaterial.NoneMaterial.UID)
                {
                    adjustedHeight -= EdgeWidth1Material.Thickness;
                }

                if (EdgeWidth2MaterialUID != EdgingMaterial.NoneMaterial.UID)
                {
                    adjustedHeight -= EdgeWidth2Material.Thickness;
                }

                return adjustedHeight;
            }
        }

        #endregion

        /// <summary>
        /// Besides Width, this setter announces the adjusted and outer width values, their display
        /// strings and Dimensions, since each is computed from this field. Validate follows because
        /// both fit checks read the adjusted width.
        /// </summary>
        [MappableProperty]
        public double Width
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    OnPropertyChanged("Width");
                    OnPropertyChanged("AdjustedWidth");
                    OnPropertyChanged("AdjustedWidthDisplay");
                    OnPropertyChanged("OuterPieceWidth");
                    OnPropertyChanged("OuterPieceWidthDisplay");
                    OnPropertyChanged("Dimensions");
                    Validate();
                }
            }
        }

        /// <summary>
        /// Mirrors Width for the height side: it announces every value computed from Height, then
        /// revalidates.
        /// </summary>
        [MappableProperty]
        public double Height
        {
            get { return _height; }
            set
            {
                if (_height != value)
                {
                    _height = value;
                    OnPropertyChanged("Height");
                    OnPropertyChanged("AdjustedHeight");
                    OnPropertyChanged("AdjustedHeightDisplay");
                    OnPropertyChanged("OuterPieceHeight");
                    OnPropertyChanged("OuterPieceHeightDisplay");
                    OnPropertyChanged("Dimensions");
                    Validate();
                }
            }
        }

        /// <summary>
        /// Height comes first, then a separator from the string table, then Width, each formatted
        /// from the base measure.
        /// </summary>
        public string Dimensions
        {
            get
            {
                return UnitMeasure.ConvertBaseMeasureToString(Height) + StringTable.GetString(1810) +
                       UnitMeasure.ConvertBaseMeasureToString(Width);
            }
        }

        /// <summary>
        /// Revalidates because ValidateQuantity rejects anything below 1.
        /// </summary>
        [MappableProperty]
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity != value)
                {
                    _quantity = value;
                    OnPropertyChanged("Quantity");
                    Validate();
                }
            }
        }

        [MappableProperty]
        public string Notes
        {
            get { return _notes; }
            set
            {
                if (_notes != value)
                {
                    _notes = value;
                    OnPropertyChanged("Notes");
                }
            }
        }

        [MappableProperty]
        public string ReportTags
        {
            get { return _reportTags; }
            set
            {
                if (_reportTags != value)
                {
                    _reportTags = value;
                    OnPropertyChanged("ReportTags");
                }
            }
        }

        [MappableProperty]
        public int Holes
        {
            get { return _holes; }
            set
            {
                if (_holes != value)
                {
                    _holes = value;
                    OnPropertyChanged("Holes");
                }
            }
        }

        [MappableProperty]
        public int Groove
        {
            get { return _groove; }
            set
            {
                if (_groove != value)
                {
                    _groove = value;
                    OnPropertyChanged("Groove");
                }
            }
        }

        [MappableProperty]
        public CanRotateOptions CanRotate
        {
            get { return _canRotate; }
            set
            {
                if (_canRotate != value)
                {
                    _canRotate = value;
                    OnPropertyChanged("CanRotate");
                    // Which sheet side the piece may take depends on rotation, so validity is
                    // rechecked.
                    Validate();
                }
            }
        }

        /// <summary>
        /// Each edge material is resolved from the current edging catalog on every read and is not
        /// cached, so a catalog change shows up on the next access.
        /// </summary>
        public IEdgingMaterial EdgeWidth1Material
        {
            get { return EdgingMaterials.Current.GetMaterialByUID(EdgeWidth1MaterialUID); }
        }

        public IEdgingMaterial EdgeWidth2Material
        {
            get { return EdgingMaterials.Current.GetMaterialByUID(EdgeWidth2MaterialUID); }
        }

        /// <summary>
        /// Combines all four edge materials with the raw Height and Width in the format chosen in
        /// the settings; each edge UID setter announces it.
        /// </summary>
        public string EdgingDisplay
        {
            get
            {
                return EdgingDiplayFormatter.Format(EdgeLength1Material, EdgeLength2Material, EdgeWidth1Material, EdgeWidth2Material, Height, Width,
                                                                   RalviNia.Settings.EdgingDisplayFormat);
            }
        }

        public IEdgingMaterial EdgeLength1Material
        {
            get { return EdgingMaterials.Current.GetMaterialByUID(EdgeLength1MaterialUID); }
        }

        public IEdgingMaterial EdgeLength2Material
        {
            get { return EdgingMaterials.Current.GetMaterialByUID(EdgeLength2MaterialUID); }
        }

        [MappableProperty]
        public string EdgeLength1MaterialUID
        {
            get { return _edgeLength1MaterialUID; }
            set
            {
                if (_edgeLength1MaterialUID != value)
                {
                    _edgeLength1MaterialUID = value;

                    // The fallback name is copied from the resolved material at the moment the UID
                    // changes, so the stored name always follows the last UID set. Only the width
                    // sizes depend on the length edges, so only those are announced. The adjusted
                    // size takes part in the fit checks, so validity is rechecked.
                    EdgeLength1MaterialNameFallBack = EdgeLength1Material.Name;
                    OnPropertyChanged("EdgingDisplay");
                    OnPropertyChanged(StringTable.GetString(840));
                    OnPropertyChanged("EdgeLength1Material");

                    OnPropertyChanged("AdjustedWidth");
                    OnPropertyChanged("AdjustedWidthDisplay");

                    OnPropertyChanged("OuterPieceWidth");
                    OnPropertyChanged("OuterPieceWidthDisplay");
                    Validate();
                }
            }
        }

        [MappableProperty]
        public string EdgeLength2MaterialUID
        {
            get { return _edgeLength2MaterialUID; }
            set
            {
                if (_edgeLength2MaterialUID != value)
                {
                    _edgeLength2MaterialUID = value;

                    EdgeLength2MaterialNameFallBack = EdgeLength2Material.Name;
                    OnPropertyChanged("EdgingDisplay");
                    OnPropertyChanged(StringTable.GetString(885));
                    OnPropertyChanged("EdgeLength2Material");

                    OnPropertyChanged("AdjustedWidth");
                    OnPropertyChanged("AdjustedWidthDisplay");

                    OnPropertyChanged("OuterPieceWidth");
                    OnPropertyChanged("OuterPieceWidthDisplay");
                    Validate();
                }
            }
        }

        [MappableProperty]
        public string EdgeWidth1MaterialUID
        {
            get { return _edgeWidth1MaterialUID; }
            set
            {
                if (_edgeWidth1MaterialUID != value)
                {
                    _edgeWidth1MaterialUID = value;

                    // Width slots feed the height values, so only the adjusted and outer height
                    // are announced here, unlike the length slots.
                    EdgeWidth1MaterialNameFallBack = EdgeWidth1Material.Name;
                    OnPropertyChanged("EdgingDisplay");
                    OnPropertyChanged(StringTable.GetString(930));
                    OnPropertyChanged("EdgeWidth1Material");

                    OnPropertyChanged("AdjustedHeight");
                    OnPropertyChanged("AdjustedHeightDisplay");

                    OnPropertyChanged("OuterPieceHeight");
                    OnPropertyChanged("OuterPieceHeightDisplay");
                    Validate();
                }
            }
        }

        [MappableProperty]
        public string EdgeWidth2MaterialUID
        {
            get { return _edgeWidth2MaterialUID; }
            set
            {
                if (_edgeWidth2MaterialUID != value)
                {
                    _edgeWidth2MaterialUID = value;

                    // Same sequence as the first width slot, for the second: fallback name first,
                    // then the edging and height notifications, then revalidation.
                    EdgeWidth2MaterialNameFallBack = EdgeWidth2Material.Name;
                    OnPropertyChanged("EdgingDisplay");
                    OnPropertyChanged(StringTable.GetString(973));
                    OnPropertyChanged("EdgeWidth2Material");

                    OnPropertyChanged("AdjustedHeight");
                    OnPropertyChanged("AdjustedHeightDisplay");

                    OnPropertyChanged("OuterPieceHeight");
                    OnPropertyChanged("OuterPieceHeightDisplay");
                    Validate();
                }
            }
        }

        [MappableProperty]
        public string EdgeLength1MaterialNameFallBack
        {
            get { return _edgeLength1MaterialNameFallBack; }
            set
            {
                if (_edgeLength1MaterialNameFallBack != value)
                {
                    _edgeLength1MaterialNameFallBack = value;
                    OnPropertyChanged("EdgeLength1MaterialNameFallBack");
                }
            }
        }

        [MappableProperty]
        public string EdgeLength2MaterialNameFallBack
        {
            get { return _edgeLength2MaterialNameFallBack; }
            set
            {
                if (_edgeLength2MaterialNameFallBack != value)
                {
                    _edgeLength2MaterialNameFallBack = value;
                    OnPropertyChanged("EdgeLength2MaterialNameFallBack");
                }
            }
        }

        [MappableProperty]
        public string EdgeWidth1MaterialNameFallBack
        {
            get { return _edgeWidth1MaterialNameFallBack; }
            set
            {
                if (_edgeWidth1MaterialNameFallBack != value)
                {
                    _edgeWidth1MaterialNameFallBack = value;
                    OnPropertyChanged("EdgeWidth1MaterialNameFallBack");
                }
            }
        }

        [MappableProperty]
        public string EdgeWidth2MaterialNameFallBack
        {
            get { return _edgeWidth2MaterialNameFallBack; }
            set
            {
                if (_edgeWidth2MaterialNameFallBack != value)
                {
                    _edgeWidth2MaterialNameFallBack = value;
                    OnPropertyChanged("EdgeWidth2MaterialNameFallBack");
                }
            }
        }

        [MappableProperty]
        public int Priority
        {
            get { return _priority; }
            set
            {
                if (_priority != value)
                {
                    _priority = value;
                    OnPropertyChanged("Priority");
                }
            }
        }

        /// <summary>
        /// Resolved from the current sheet catalog on every read. IsValid and both fit checks
        /// compare this instance against the placeholder materials.
        /// </summary>
        public ISheetMaterial Material
        {
            get { return SheetMaterials.Current.GetMaterialByUID(MaterialUID); }
        }

        [MappableProperty]
        public string MaterialUID
        {
            get { return _materialUID; }
            set
            {
                if (_materialUID != value)
                {
                    _materialUID = value;

                    // The name is read after the field is updated, so it belongs to the new UID.
                    // Validate follows because IsValid tests the resolved material and the fit
                    // checks read its sheet sizes and grain.
                    MaterialNameFallBack = Material.Name;
                    OnPropertyChanged(StringTable.GetString(1320));
                    OnPropertyChanged("Material");
                    Validate();
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one has no equality guard, so every assignment raises a
        /// notification even when the value is unchanged.
        /// </summary>
        [MappableProperty]
        public string MaterialNameFallBack
        {
            get { return _materialNameFallBack; }
            set
            {
                _materialNameFallBack = value;
                OnPropertyChanged(StringTable.GetString(1343));
            }
        }

        /// <summary>
        /// View selection state only: it is not marked as mappable, triggers no validation and
        /// raises on every assignment.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// The checks run in order height, width, quantity, then material, and stop at the first
        /// failure. Their error messages are discarded, so callers that need the reason must call
        /// the Validate methods directly.
        /// </summary>
        public bool IsValid
        {
            get
            {
                string ErrorMessage;
                return (ValidateHeight(out ErrorMessage) && ValidateWidth(out ErrorMessage) &&
                        ValidateQuantity(out ErrorMessage) && (Material != SheetMaterial.BlankMaterial));
            }
        }

        /// <summary>
        ///   Update MaterialNameFallBack and all the edging to there current value
        /// </summary>
        public void UpdateMaterialNameFallBack()
        {
            // Resolves all five materials once up front, then copies names only from real
            // materials. The sheet name is skipped for the blank and please-select placeholders,
            // and edge names for the blank and none placeholders, so a stored name is never
            // replaced by a placeholder's name.
            ISheetMaterial sheetMaterial = Material;

            IEdgingMaterial edgeLengthMaterial1 = EdgeLength1Material;
            IEdgingMaterial edgeLengthMaterial2 = EdgeLength2Material;

            IEdgingMaterial edgeWidthMaterial1 = EdgeWidth1Material;
            IEdgingMaterial edgeWidthMaterial2 = EdgeWidth2Material;

            if (sheetMaterial != SheetMaterial.BlankMaterial && sheetMaterial != SheetMaterial.PleaseSelectMaterial)
            {
                MaterialNameFallBack = sheetMaterial.Name;
            }

            if (edgeLengthMaterial1 != EdgingMaterial.BlankMaterial)
            {
                if (edgeLengthMaterial1 != EdgingMaterial.NoneMaterial)
                {
                    EdgeLength1MaterialNameFallBack = edgeLengthMaterial1.Name;
                }
            }
            if (edgeLengthMaterial2 != EdgingMaterial.BlankMaterial)
            {
                if (edgeLengthMaterial2 != EdgingMaterial.NoneMaterial)
                {
                    EdgeLength2MaterialNameFallBack = edgeLengthMaterial2.Name;
                }
            }
            if (edgeWidthMaterial1 != EdgingMaterial.BlankMaterial && edgeWidthMaterial1 != EdgingMaterial.NoneMaterial)
            {
                EdgeWidth1MaterialNameFallBack = edgeWidthMaterial1.Name;
            }
            if (edgeWidthMaterial2 != EdgingMaterial.BlankMaterial && edgeWidthMaterial2 != EdgingMaterial.NoneMaterial)
            {
                EdgeWidth2MaterialNameFallBack = edgeWidthMaterial2.Name;
            }
        }

        /// <summary>
        /// Uses the raw Width and Height, not the adjusted or outer sizes, scaled by 0.000001; for
        /// example 600 × 400 × quantity 2 gives 480000 × 0.000001 = 0.48.
        /// </summary>
        public double GetSQM()
        {
            return (Width*Height*Quantity*0.000001);
        }

        /// <summary>
        /// A slot counts when its UID is not empty: length slots add Height and width slots add
        /// Width, and the sum is then multiplied by Quantity. For example, Height 800, Width 400,
        /// both length slots and one width slot set, quantity 3 gives (800 + 800 + 400) × 3 = 6000.
        /// </summary>
        public double GetTotalEdging()
        {
            double totalEdging = 0.0;
            if (EdgeLength1MaterialUID != "")
            {
                totalEdging += Height;
            }
            if (EdgeLength2MaterialUID != "")
            {
                totalEdging += Height;
            }
            if (EdgeWidth1MaterialUID != "")
            {
                totalEdging += Width;
            }
            if (EdgeWidth2MaterialUID != "")
            {
                totalEdging += Width;
            }
            totalEdging *= Quantity;
            return totalEdging;
        }

        /// <summary>
        /// The parameter hides the MaterialUID property, so inside this method every comparison
        /// uses the argument, not the piece's sheet material. Only slots holding exactly that UID
        /// count, with the same Height and Width rule and multiplication by Quantity as the
        /// overload above.
        /// </summary>
        public double GetTotalEdging(string MaterialUID)
        {
            double totalEdging = 0.0;
            if (EdgeLength1MaterialUID == MaterialUID)
            {
                totalEdging += Height;
            }
            if (EdgeLength2MaterialUID == MaterialUID)
            {
                totalEdging += Height;
            }
            if (EdgeWidth1MaterialUID == MaterialUID)
            {
                totalEdging += Width;
            }
            if (EdgeWidth2MaterialUID == MaterialUID)
            {
                totalEdging += Width;
            }
            totalEdging *= Quantity;
            return totalEdging;
        }

        /// <summary>
        /// Does no checking itself; it only raises IsValid, and listeners that read IsValid
        /// recompute it from the current values.
        /// </summary>
        public void Validate()
        {
            OnPropertyChanged("IsValid");
        }

        #region Validate 

        /// <summary>
        /// Returns false with a resource message on the first rule broken, or true with an empty
        /// message.
        /// </summary>
        public bool ValidateWidth(out string ErrorMessage)
        {
            ErrorMessage = "";
            ISheetMaterial material = Material;
            double sheetLength = material.AdjustedLength;
            double sheetWidth = material.AdjustedWidth;
            bool hasGrain = material.HasGrain;
            double minLength = RalviNia.Settings.MinPieceLength;
            double minWidth = RalviNia.Settings.MinPieceWidth;

            // The piece keeps its orientation when the material has grain and rotation follows the
            // sheet, or when rotation is turned off. In that case its width must fit the sheet's
            // width directly.
            if ((hasGrain && CanRotate == CanRotateOptions.SameAsSheet) || CanRotate == CanRotateOptions.No)
            {
                // The sheet-size check is skipped for the blank and please-select placeholders,
                // but the minimum-size check below still runs.
                if ((material != SheetMaterial.BlankMaterial) && (material != SheetMaterial.PleaseSelectMaterial))
                {
                    if (AdjustedWidth > sheetWidth)
                    {
                        ErrorMessage = Resources.WidthIsGreaterThanSheetWidth;
                        return false;
                    }
                }
                // The minimum is checked against the raw Width, not the adjusted one.
                if (Width < minWidth)
                {
                    ErrorMessage = Resources.WidthIsLessThanTheMinimumWidth;
                    return false;
                }
            }
            else
            {
                // When the piece may turn, its width fails only if it exceeds both sheet sides.
                // For example, on a sheet with adjusted length 2440 and width 1220, a width of
                // 1500 passes here but fails in the locked branch above.
                if ((material != SheetMaterial.BlankMaterial) && (material != SheetMaterial.PleaseSelectMaterial))
                {
                    if (AdjustedWidth > sheetWidth && AdjustedWidth > sheetLength)
                    {
                        ErrorMessage = Resources.PieceCantFitOnSheet;
                        return false;
                    }
                }

                // When the piece may turn, it is too small only if its width is under both minimum
                // settings.
                if (Width < minWidth && Width < minLength)
                {
                    ErrorMessage = Resources.PieceToSmall;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same pattern as ValidateWidth, but the height is paired with the sheet's length, and in
        /// the rotatable case it depends on which sheet side the width ends up using.
        /// </summary>
        public bool ValidateHeight(out string ErrorMessage)
        {
            ErrorMessage = "";
            ISheetMaterial material = Material;
            double sheetLength = material.AdjustedLength;
            double sheetWidth = material.AdjustedWidth;
            bool hasGrain = material.HasGrain;
            double minLength = RalviNia.Settings.MinPieceLength;
            double minWidth = RalviNia.Settings.MinPieceWidth;

            if ((hasGrain && CanRotate == CanRotateOptions.SameAsSheet) || CanRotate == CanRotateOptions.No)
            {
                if ((material != SheetMaterial.BlankMaterial) && (material != SheetMaterial.PleaseSelectMaterial))
                {
                    // In the locked case the adjusted height must fit the sheet's adjusted length.
                    if (AdjustedHeight > sheetLength)
                    {
                        ErrorMessage = Resources.HeightIsGreaterThanTheSheetWidth;
                        return false;
                    }
                }
                // The locked minimum uses MinPieceLength against the raw Height.
                if (Height < minLength)
                {
                    ErrorMessage = Resources.HeightIsLessThanTheMinimumWidth;
                    return false;
                }
            }
            else
            {
                // Each of the three checks below assumes a placement of the width and then tests
                // the height against the remaining sheet side. For example, on a 2440 × 1220
                // sheet, width 1500 only fits along the length, so height 1300 must fit 1220 and
                // fails at the second check.
                if ((material != SheetMaterial.BlankMaterial) && (material != SheetMaterial.PleaseSelectMaterial))
                {
                    // The width fits across the sheet, so the height must fit along the length.
                    if ((AdjustedWidth <= sheetWidth) && (AdjustedHeight > sheetLength))
                    {
                        ErrorMessage = Resources.PieceCantFitOnSheet;
                        return false;
                    }
                    // The width fits only along the length, so the piece is turned and the height
                    // must fit across the sheet's width.
                    if (AdjustedWidth > sheetWidth && AdjustedWidth <= sheetLength)
                    {
                        if (AdjustedHeight > sheetWidth)
                        {
                            ErrorMessage = Resources.PieceCantFitOnSheet;
                            return false;
                        }
                    }
                    // A height longer than both sheet sides can never fit, whatever the width
                    // does.
                    if (AdjustedHeight > sheetLength && AdjustedHeight > sheetWidth)
                    {
                        ErrorMessage = Resources.PieceCantFitOnSheet;
                        return false;
                    }
                }
                // The width takes the width slot and the height is shorter than MinPieceLength, or
                // the width takes the length slot and the height is shorter than MinPieceWidth.
                if (((Width >= minWidth) && (Height < minLength)) || ((Width < minWidth) && (Width >= minLength) && (Height < minWidth)))
                {
                    ErrorMessage = Resources.PieceToSmall;
                    return false;
                }
                // A height under both minimum settings is too small in any orientation.
                if ((Height < minLength) && (Height < minWidth))
                {
                    ErrorMessage = Resources.PieceToSmall;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Zero and negative quantities fail; 1 and above pass with an empty message.
        /// </summary>
        public bool ValidateQuantity(out string ErrorMessage)
        {
            ErrorMessage = "";
            if (Quantity < 1)
            {
                ErrorMessage = Resources.QuantityMustBe1OrMore;
                return false; 
            }
            return true;
        }

        #endregion

        /// <summary>
        /// The constructor leaves UID empty; callers that need a unique identifier assign the
        /// string returned here, which is a new GUID in its standard text form.
        /// </summary>
        public static string NewUID()
        {
            return System.Guid.NewGuid().ToString();
        }
    }
}

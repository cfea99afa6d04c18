/*
 * Holds the application's settings as process-wide static state and persists them to the current
 * user's registry. Each value sits in a private static field behind a plain get/set property with
 * no validation, and only RecentFiles raises change notifications, through its
 * ObservableCollection. LoadFromDisk opens or creates the key named by RegPath under
 * HKEY_CURRENT_USER and fills the properties, falling back to literal or resource defaults for
 * missing values. SaveToDisk writes them back under the same value names. Reset restores the
 * identity text fields in memory, and GetJobCodeAndIncreaseCounter advances the job counter and
 * saves everything at once.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;

using Microsoft.Win32;

using Microsoft.Practices.Composite.Events;

namespace RalviNia
{
    public class Settings
    {
        /// <summary>
        /// Subkey path below HKEY_CURRENT_USER that both SaveToDisk and LoadFromDisk open. It is a
        /// mutable public field, so assigning it before a call points that call at another key. The
        /// doubled backslash is the C# escape for a single path separator.
        /// </summary>
        public static string RegPath = "Software\\Lorlalia";   

        /// <summary>
        /// Runs once before any static member is used and creates the RecentFiles collection.
        /// Because of this, LoadFromDisk can call Clear and Add on it even on the very first load.
        /// </summary>
        static Settings()
        {
            RecentFiles = new ObservableCollection<string>();
        }

        public static double BladeWidth
        {
            get
            {
                return _bladeWidth;
            }
            set
            {
                _bladeWidth = value;
            }
        }

        /// <summary>
        /// Text value. Both LoadFromDisk and Reset fall back to the YourTaxNumber resource
        /// placeholder, so a fresh profile shows that placeholder rather than an empty string.
        /// </summary>
        public static string TaxNumber
        {
            get
            {
                return _taxNumber;
            }
            set
            {
                _taxNumber = value;
            }
        }

        /// <summary>
        /// Saved as decimal text and parsed back with Convert.ToDecimal, defaulting to 0 when
        /// missing. For example, 15m is written as "15" and loads again as 15m.
        /// </summary>
        public static decimal TaxPercentage
        {
            get
            {
                return _taxPercentage;
            }
            set
            {
                _taxPercentage = value;
            }
        }

        /// <summary>
        /// Defaults to the YourTaxName resource. TaxSecondName uses the same placeholder, so both
        /// tax names start out identical until one is edited.
        /// </summary>
        public static string TaxName
        {
            get
            {
                return _taxName;
            }
            set
            {
                _taxName = value;
            }
        }

        /// <summary>
        /// A bool is written as the text bool.ToString produces, and Convert.ToBoolean parses that
        /// text on load. A missing value loads as false.
        /// </summary>
        public static bool TaxChargeApply
        {
            get
            {
                return _taxChargeApply;
            }
            set
            {
                _taxChargeApply = value;
            }
        }

        /// <summary>
        /// Second tax rate, persisted the same way as TaxPercentage with a default of 0. Reset
        /// leaves it unchanged.
        /// </summary>
        public static decimal TaxSecondPercentage
        {
            get
            {
                return _taxSecondPercentage;
            }
            set
            {
                _taxSecondPercentage = value;
            }
        }

        /// <summary>
        /// Loaded with the YourTaxName resource as its default, and Reset sets it to that same
        /// resource.
        /// </summary>
        public static string TaxSecondName
        {
            get
            {
                return _taxSecondName;
            }
            set
            {
                _taxSecondName = value;
            }
        }

        /// <summary>
        /// Boolean flag for the second tax, defaulting to false on load and left alone by Reset.
        /// </summary>
        public static bool TaxSecondChargeApply
        {
            get
            {
                return _taxSecondChargeApply;
            }
            set
            {
                _taxSecondChargeApply = value;
            }
        }

        /// <summary>
        /// Flag stored with the other second-tax values. It defaults to false and is not touched by
        /// Reset.
        /// </summary>
        public static bool TaxSecondCompoundTax1
        {
            get
            {
                return _taxSecondCompoundTax1;
            }
            set
            {
                _taxSecondCompoundTax1 = value;
            }
        }

        /// <summary>
        /// Boolean option that loads as false when absent. This class only stores it; nothing here
        /// reads it to seed anything.
        /// </summary>
        public static bool OptimizationRandomSeed
        {
            get
            {
                return _optimizationRandomSeed;
            }
            set
            {
                _optimizationRandomSeed = value;
            }
        }

        /// <summary>
        /// User identity text. It loads with the YourName resource as its default, and Reset sets
        /// it back to that resource.
        /// </summary>
        public static string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }

        /// <summary>
        /// Loads with the YourEmailAddress resource as its default, and Reset sets it back to that
        /// resource.
        /// </summary>
        public static string UserEmailAddress
        {
            get
            {
                return _userEmailAddress;
            }
            set
            {
                _userEmailAddress = value;
            }
        }

        /// <summary>
        /// Loads with the YourTitle resource as its default, and Reset sets it back to that
        /// resource.
        /// </summary>
        public static string UserTitle
        {
            get
            {
                return _userTitle;
            }
            set
            {
                _userTitle = value;
            }
        }

        /// <summary>
        /// First of the company identity fields. Reset and LoadFromDisk both restore each of them
        /// from a matching resource placeholder.
        /// </summary>
        public static string CompanyName
        {
            get
            {
                return _companyName;
            }
            set
            {
                _companyName = value;
            }
        }

        /// <summary>
        /// Defaults to the YourCompanyNumber resource on load and on Reset.
        /// </summary>
        public static string CompanyRegNumber
        {
            get
            {
                return _companyRegNumber;
            }
            set
            {
                _companyRegNumber = value;
            }
        }

        /// <summary>
        /// Company phone, fax, e-mail and website each default to their own resource placeholder.
        /// </summary>
        public static string CompanyPhone
        {
            get
            {
                return _companyPhone;
            }
            set
            {
                _companyPhone = value;
            }
        }

        public static string CompanyFax
        {
            get
            {
                return _companyFax;
            }
            set
            {
                _companyFax = value;
            }
        }

        public static string CompanyEmail
        {
            get
            {
                return _companyEmail;
            }
            set
            {
                _companyEmail = value;
            }
        }

        public static string CompanyWebsite
        {
            get
            {
                return _companyWebsite;
            }
            set
            {
                _companyWebsite = value;
            }
        }

        /// <summary>
        /// Defaults to the YourCompanyAddress resource with " 1" appended, while Street2 gets " 2",
        /// so the two placeholder lines differ. If the resource were "Address", the defaults would
        /// be "Address 1" and "Address 2".
        /// </summary>
        public static string CompanyAddressStreet1
        {
            get
            {
                return _companyAddressStreet1;
            }
            set
            {
                _companyAddressStreet1 = value;
            }
        }

        public static string CompanyAddressStreet2
        {
            get
            {
                return _companyAddressStreet2;
            }
            set
            {
                _companyAddressStreet2 = value;
            }
        }

        /// <summary>
        /// Area, province and country default to their own resource placeholders, both on load and
        /// on Reset.
        /// </summary>
        public static string CompanyAddressArea
        {
            get
            {
                return _companyAddressArea;
            }
            set
            {
                _companyAddressArea = value;
            }
        }

        public static string CompanyAddressProvince
        {
            get
            {
                return _companyAddressProvince;
            }
            set
            {
                _companyAddressProvince = value;
            }
        }

        public static string CompanyAddressCountry
        {
            get
            {
                return _companyAddressCountry;
            }
            set
            {
                _companyAddressCountry = value;
            }
        }

        /// <summary>
        /// The last job number handed out. GetJobCodeAndIncreaseCounter increments the backing
        /// field directly and then saves. A long is written as text and read back with
        /// Convert.ToInt64, defaulting to 0, so the first generated code uses 1.
        /// </summary>
        public static long StartupJobCodeCounter
        {
            get
            {
                return _startupJobCodeCounter;
            }
            set
            {
                _startupJobCodeCounter = value;
            }
        }

        /// <summary>
        /// When true, GetJobCodeAndIncreaseCounter returns a composed job code. When false it
        /// returns an empty string, but the counter still advances and is saved.
        /// </summary>
        public static bool StartupJobCodeAutoIncrement
        {
            get
            {
                return _startupJobCodeAutoIncrement;
            }
            set
            {
                _startupJobCodeAutoIncrement = value;
            }
        }

        /// <summary>
        /// Text placed before the counter in generated job codes. It loads as an empty string when
        /// absent, so a code is then just the number plus any suffix.
        /// </summary>
        public static string StartupJobCodePrefix
        {
            get
            {
                return _startupJobCodePrefix;
            }
            set
            {
                _startupJobCodePrefix = value;
            }
        }

        /// <summary>
        /// Text placed after the counter in generated job codes, empty by default.
        /// </summary>
        public static string StartupJobCodeSuffix
        {
            get
            {
                return _startupJobCodeSuffix;
            }
            set
            {
                _startupJobCodeSuffix = value;
            }
        }

        /// <summary>
        /// The startup job and client fields are plain text that load as an empty string when
        /// missing, so they are never null after LoadFromDisk.
        /// </summary>
        public static string StartupJobReference
        {
            get
            {
                return _startupJobReference;
            }
            set
            {
                _startupJobReference = value;
            }
        }

        /// <summary>
        /// Empty by default. It is saved and loaded under its own name like the other client
        /// fields.
        /// </summary>
        public static string StartupClientName
        {
            get
            {
                return _startupClientName;
            }
            set
            {
                _startupClientName = value;
            }
        }

        public static string StartupClientAddress
        {
            get
            {
                return _startupClientAddress;
            }
            set
            {
                _startupClientAddress = value;
            }
        }

        public static string StartupClientCell
        {
            get
            {
                return _startupClientCell;
            }
            set
            {
                _startupClientCell = value;
            }
        }

        public static string StartupClientPhone
        {
            get
            {
                return _startupClientPhone;
            }
            set
            {
                _startupClientPhone = value;
            }
        }

        public static string StartupClientFax
        {
            get
            {
                return _startupClientFax;
            }
            set
            {
                _startupClientFax = value;
            }
        }

        public static string StartupClientEmail
        {
            get
            {
                return _startupClientEmail;
            }
            set
            {
                _startupClientEmail = value;
            }
        }

        /// <summary>
        /// Read as a double with a default of 0, so a fresh profile holds 0 until a value is saved.
        /// </summary>
        public static double MinPieceLength
        {
            get
            {
                return _minPieceLength;
            }
            set
            {
                _minPieceLength = value;
            }
        }

        /// <summary>
        /// Width counterpart of MinPieceLength, also defaulting to 0.
        /// </summary>
        public static double MinPieceWidth
        {
            get
            {
                return _minPieceWidth;
            }
            set
            {
                _minPieceWidth = value;
            }
        }

        /// <summary>
        /// Label size defaults to 200 by 200 on load. Integers like this are stored as registry
        /// DWORDs, because SetValue maps an int to that kind.
        /// </summary>
        public static int LabelHeight
        {
            get
            {
                return _labelHeight;
            }
            set
            {
                _labelHeight = value;
            }
        }

        public static int LabelWidth
        {
            get
            {
                return _labelWidth;
            }
            set
            {
                _labelWidth = value;
            }
        }

        /// <summary>
        /// The four label paddings each default to 0 on load.
        /// </summary>
        public static int LabelPaddingLeft
        {
            get
            {
                return _labelPaddingLeft;
            }
            set
            {
                _labelPaddingLeft = value;
            }
        }

        public static int LabelPaddingRight
        {
            get
            {
                return _labelPaddingRight;
            }
            set
            {
                _labelPaddingRight = value;
            }
        }

        public static int LabelPaddingTop
        {
            get
            {
                return _labelPaddingTop;
            }
            set
            {
                _labelPaddingTop = value;
            }
        }

        public static int LabelPaddingBottom
        {
            get
            {
                return _labelPaddingBottom;
            }
            set
            {
                _labelPaddingBottom = value;
            }
        }

        /// <summary>
        /// Integer option code that defaults to 0 on load.
        /// </summary>
        public static int LayoutViewOrientation
        {
            get
            {
                return _layoutViewOrientation;
            }
            set
            {
                _layoutViewOrientation = value;
            }
        }

        /// <summary>
        /// The startup delivery text fields load as empty strings when missing.
        /// </summary>
        public static string StartupDeliveryAddress1
        {
            get
            {
                return _startupDeliveryAddress1;
            }
            set
            {
                _startupDeliveryAddress1 = value;
            }
        }

        public static string StartupDeliveryAddress2
        {
            get
            {
                return _startupDeliveryAddress2;
            }
            set
            {
                _startupDeliveryAddress2 = value;
            }
        }

        public static string StartupDeliveryAreaName
        {
            get
            {
                return _startupDeliveryAreaName;
            }
            set
            {
                _startupDeliveryAreaName = value;
            }
        }

        public static string StartupDeliveryAreaCode
        {
            get
            {
                return _startupDeliveryAreaCode;
            }
            set
            {
                _startupDeliveryAreaCode = value;
            }
        }

        public static string StartupDeliveryProvince
        {
            get
            {
                return _startupDeliveryProvince;
            }
            set
            {
                _startupDeliveryProvince = value;
            }
        }

        public static string StartupDeliveryCountry
        {
            get
            {
                return _startupDeliveryCountry;
            }
            set
            {
                _startupDeliveryCountry = value;
            }
        }

        /// <summary>
        /// Kept as free text, with no parsing or validation in this class. It defaults to an empty
        /// string.
        /// </summary>
        public static string StartupDeliveryGPSCoord
        {
            get
            {
                return _startupDeliveryGPSCoord;
            }
            set
            {
                _startupDeliveryGPSCoord = value;
            }
        }

        /// <summary>
        /// Saved as decimal text and loaded with Convert.ToDecimal, defaulting to 0. It is the
        /// first value LoadFromDisk reads, but that order has no effect on the other values.
        /// </summary>
        public static decimal StartupDeliveryCharge
        {
            get
            {
                return _startupDeliveryCharge;
            }
            set
            {
                _startupDeliveryCharge = value;
            }
        }

        /// <summary>
        /// Screen drawing thicknesses default to 6 and screen label font sizes to 40 on load. The
        /// matching print settings default to 1 and 16, so screen and print drawings keep separate
        /// styles.
        /// </summary>
        public static int DrawingScreenLineThicknessSheet
        {
            get
            {
                return _drawingScreenLineThicknessSheet;
            }
            set
            {
                _drawingScreenLineThicknessSheet = value;
            }
        }

        public static int DrawingScreenLineThicknessPiece
        {
            get
            {
                return _drawingScreenLineThicknessPiece;
            }
            set
            {
                _drawingScreenLineThicknessPiece = value;
            }
        }

        public static int DrawingScreenLineThicknessEdging
        {
            get
            {
                return _drawingScreenLineThicknessEdging;
            }
            set
            {
                _drawingScreenLineThicknessEdging = value;
            }
        }

        /// <summary>
        /// Font size for piece labels on screen, defaulting to 40 like the four dimension label
        /// sizes that follow.
        /// </summary>
        public static int DrawingScreenFontSizeLabelPiece
        {
            get
            {
                return _drawingScreenFontSizeLabelPiece;
            }
            set
            {
                _drawingScreenFontSizeLabelPiece = value;
            }
        }

        public static int DrawingScreenFontSizeLabelSheetDimensionTop
        {
            get
            {
                return _drawingScreenFontSizeLabelSheetDimensionTop;
            }
            set
            {
                _drawingScreenFontSizeLabelSheetDimensionTop = value;
            }
        }

        public static int DrawingScreenFontSizeLabelSheetDimensionSide
        {
            get
            {
                return _drawingScreenFontSizeLabelSheetDimensionSide;
            }
            set
            {
                _drawingScreenFontSizeLabelSheetDimensionSide = value;
            }
        }

        public static int DrawingScreenFontSizeLabelPieceDimensionTop
        {
            get
            {
                return _drawingScreenFontSizeLabelPieceDimensionTop;
            }
            set
            {
                _drawingScreenFontSizeLabelPieceDimensionTop = value;
            }
        }

        public static int DrawingScreenFontSizeLabelPieceDimensionSide
        {
            get
            {
                return _drawingScreenFontSizeLabelPieceDimensionSide;
            }
            set
            {
                _drawingScreenFontSizeLabelPieceDimensionSide = value;
            }
        }

        /// <summary>
        /// Colours are kept as text. LoadFromDisk reads them back through ToString rather than a
        /// cast, so a value stored as another registry kind still loads in its text form. The
        /// defaults are the string literals given in LoadFromDisk.
        /// </summary>
        public static string DrawingScreenLineColourSheet
        {
            get
            {
                return _drawingScreenLineColourSheet;
            }
            set
            {
                _drawingScreenLineColourSheet = value;
            }
        }

        public static string DrawingScreenLineColourPiece
        {
            get
            {
                return _drawingScreenLineColourPiece;
            }
            set
            {
                _drawingScreenLineColourPiece = value;
            }
        }

        /// <summary>
        /// Screen fill colours have their own default literals, separate from the line and font
        /// colours.
        /// </summary>
        public static string DrawingScreenFillColourSheet
        {
            get
            {
                return _drawingScreenFillColourSheet;
            }
            set
            {
                _drawingScreenFillColourSheet = value;
            }
        }

        public static string DrawingScreenFillColourPiece
        {
            get
            {
                return _drawingScreenFillColourPiece;
            }
            set
            {
                _drawingScreenFillColourPiece = value;
            }
        }

        public static string DrawingScreenFontColourLabelPiece
        {
            get
            {
                return _drawingScreenFontColourLabelPiece;
            }
            set
            {
                _drawingScreenFontColourLabelPiece = value;
            }
        }

        public static string DrawingScreenFontColourLabelSheetDimensionTop
        {
            get
            {
                return _drawingScreenFontColourLabelSheetDimensionTop;
            }
            set
            {
                _drawingScreenFontColourLabelSheetDimensionTop = value;
            }
        }

        public static string DrawingScreenFontColourLabelSheetDimensionSide
        {
            get
            {
                return _drawingScreenFontColourLabelSheetDimensionSide;
            }
            set
            {
                _drawingScreenFontColourLabelSheetDimensionSide = value;
            }
        }

        public static string DrawingScreenFontColourLabelPieceDimensionTop
        {
            get
            {
                return _drawingScreenFontColourLabelPieceDimensionTop;
            }
            set
            {
                _drawingScreenFontColourLabelPieceDimensionTop = value;
            }
        }

        public static string DrawingScreenFontColourLabelPieceDimensionSide
        {
            get
            {
                return _drawingScreenFontColourLabelPieceDimensionSide;
            }
            set
            {
                _drawingScreenFontColourLabelPieceDimensionSide = value;
            }
        }

        /// <summary>
        /// Integer option for the screen drawing, defaulting to 0. The print drawing keeps its own
        /// copy in DrawingPrintPieceSymbolOption.
        /// </summary>
        public static int DrawingScreenPieceSymbolOption
        {
            get
            {
                return _drawingScreenPieceSymbolOption;
            }
            set
            {
                _drawingScreenPieceSymbolOption = value;
            }
        }

        /// <summary>
        /// Print counterpart of the screen drawing settings. It is persisted under its own value
        /// name, so screen and print can differ.
        /// </summary>
        public static int DrawingPrintLineThicknessSheet
        {
            get
            {
                return _drawingPrintLineThicknessSheet;
            }
            set
            {
                _drawingPrintLineThicknessSheet = value;
            }
        }

        public static int DrawingPrintLineThicknessPiece
        {
            get
            {
                return _drawingPrintLineThicknessPiece;
            }
            set
            {
                _drawingPrintLineThicknessPiece = value;
            }
        }

        public static int DrawingPrintLineThicknessEdging
        {
            get
            {
                return _drawingPrintLineThicknessEdging;
            }
            set
            {
                _drawingPrintLineThicknessEdging = value;
            }
        }

        /// <summary>
        /// Print font sizes default to 16, against 40 for the screen.
        /// </summary>
        public static int DrawingPrintFontSizeLabelPiece
        {
            get
            {
                return _drawingPrintFontSizeLabelPiece;
            }
            set
            {
                _drawingPrintFontSizeLabelPiece = value;
            }
        }

        public static int DrawingPrintFontSizeLabelSheetDimensionTop
        {
            get
            {
                return _drawingPrintFontSizeLabelSheetDimensionTop;
            }
            set
            {
                _drawingPrintFontSizeLabelSheetDimensionTop = value;
            }
        }

        public static int DrawingPrintFontSizeLabelSheetDimensionSide
        {
            get
            {
                return _drawingPrintFontSizeLabelSheetDimensionSide;
            }
            set
            {
                _drawingPrintFontSizeLabelSheetDimensionSide = value;
            }
        }

        public static int DrawingPrintFontSizeLabelPieceDimensionTop
        {
            get
            {
                return _drawingPrintFontSizeLabelPieceDimensionTop;
            }
            set
            {
                _drawingPrintFontSizeLabelPieceDimensionTop = value;
            }
        }

        public static int DrawingPrintFontSizeLabelPieceDimensionSide
        {
            get
            {
                return _drawingPrintFontSizeLabelPieceDimensionSide;
            }
            set
            {
                _drawingPrintFontSizeLabelPieceDimensionSide = value;
            }
        }

        public static string DrawingPrintLineColourSheet
        {
            get
            {
                return _drawingPrintLineColourSheet;
            }
            set
            {
                _drawingPrintLineColourSheet = value;
            }
        }

        public static string DrawingPrintLineColourPiece
        {
            get
            {
                return _drawingPrintLineColourPiece;
            }
            set
            {
                _drawingPrintLineColourPiece = value;
            }
        }

        /// <summary>
        /// Print fill colours have their own default literals in LoadFromDisk, independent of the
        /// screen fill colours.
        /// </summary>
        public static string DrawingPrintFillColourSheet
        {
            get
            {
                return _drawingPrintFillColourSheet;
            }
            set
            {
                _drawingPrintFillColourSheet = value;
            }
        }

        public static string DrawingPrintFillColourPiece
        {
            get
            {
                return _drawingPrintFillColourPiece;
            }
            set
            {
                _drawingPrintFillColourPiece = value;
            }
        }

        public static string DrawingPrintFontColourLabelPiece
        {
            get
            {
                return _drawingPrintFontColourLabelPiece;
            }
            set
            {
                _drawingPrintFontColourLabelPiece = value;
            }
        }

        public static string DrawingPrintFontColourLabelSheetDimensionTop
        {
            get
            {
                return _drawingPrintFontColourLabelSheetDimensionTop;
            }
            set
            {
                _drawingPrintFontColourLabelSheetDimensionTop = value;
            }
        }

        public static string DrawingPrintFontColourLabelSheetDimensionSide
        {
            get
            {
                return _drawingPrintFontColourLabelSheetDimensionSide;
            }
            set
            {
                _drawingPrintFontColourLabelSheetDimensionSide = value;
            }
        }

        public static string DrawingPrintFontColourLabelPieceDimensionTop
        {
            get
            {
                return _drawingPrintFontColourLabelPieceDimensionTop;
            }
            set
            {
                _drawingPrintFontColourLabelPieceDimensionTop = value;
            }
        }

        public static string DrawingPrintFontColourLabelPieceDimensionSide
        {
            get
            {
                return _drawingPrintFontColourLabelPieceDimensionSide;
            }
            set
            {
                _drawingPrintFontColourLabelPieceDimensionSide = value;
            }
        }

        /// <summary>
        /// Print copy of the piece symbol option, defaulting to 0.
        /// </summary>
        public static int DrawingPrintPieceSymbolOption
        {
            get
            {
                return _drawingPrintPieceSymbolOption;
            }
            set
            {
                _drawingPrintPieceSymbolOption = value;
            }
        }

        /// <summary>
        /// Optimisation and piece-handling options are integer codes that default to 0. What each
        /// code means is decided by whatever reads them, not by this class.
        /// </summary>
        public static int PieceEdgingType
        {
            get
            {
                return _pieceEdgingType;
            }
            set
            {
                _pieceEdgingType = value;
            }
        }

        public static int PieceRotationType
        {
            get
            {
                return _pieceRotationType;
            }
            set
            {
                _pieceRotationType = value;
            }
        }

        public static int OptimizationType
        {
            get
            {
                return _optimizationType;
            }
            set
            {
                _optimizationType = value;
            }
        }

        public static int WastageType
        {
            get
            {
                return _wastageType;
            }
            set
            {
                _wastageType = value;
            }
        }

        /// <summary>
        /// Integer count that defaults to 0 when absent.
        /// </summary>
        public static int OptimizationNoStages
        {
            get
            {
                return _optimizationNoStages;
            }
            set
            {
                _optimizationNoStages = value;
            }
        }

        /// <summary>
        /// Remembered folder for open and save. When absent it defaults to the user's Personal
        /// (documents) folder, taken from Environment.GetFolderPath.
        /// </summary>
        public static string LastOpenSavePath
        {
            get
            {
                return _lastOpenSavePath;
            }
            set
            {
                _lastOpenSavePath = value;
            }
        }

        /// <summary>
        /// Loads as an empty string when absent.
        /// </summary>
        public static string LastOpenSaveFileName
        {
            get
            {
                return _lastOpenSaveFileName;
            }
            set
            {
                _lastOpenSaveFileName = value;
            }
        }

        /// <summary>
        /// Defaults to "ProductList.txt". The edging and sheet file names default to
        /// "EdgingList.txt" and "StockList.txt", and all three paths default to the documents
        /// folder.
        /// </summary>
        public static string LastPieceImportExportFileName
        {
            get
            {
                return _lastPieceImportExportFileName;
            }
            set
            {
                _lastPieceImportExportFileName = value;
            }
        }

        public static string LastPieceImportExportPath
        {
            get
            {
                return _lastPieceImportExportPath;
            }
            set
            {
                _lastPieceImportExportPath = value;
            }
        }

        public static string LastEdgingImportExportFileName
        {
            get
            {
                return _lastEdgingImportExportFileName;
            }
            set
            {
                _lastEdgingImportExportFileName = value;
            }
        }

        public static string LastEdgingImportExportPath
        {
            get
            {
                return _lastEdgingImportExportPath;
            }
            set
            {
                _lastEdgingImportExportPath = value;
            }
        }

        public static string LastSheetImportExportPath
        {
            get
            {
                return _lastSheetImportExportPath;
            }
            set
            {
                _lastSheetImportExportPath = value;
            }
        }

        public static string LastSheetImportExportFileName
        {
            get
            {
                return _lastSheetImportExportFileName;
            }
            set
            {
                _lastSheetImportExportFileName = value;
            }
        }

        /// <summary>
        /// Language, Theme and Measurement default to the NotSet resource text, so a first run
        /// holds that text rather than an empty string.
        /// </summary>
        public static string Language
        {
            get
            {
                return _language;
            }
            set
            {
                _language = value;
            }
        }

        public static string Theme
        {
            get
            {
                return _theme;
            }
            set
            {
                _theme = value;
            }
        }

        public static string Measurement
        {
            get
            {
                return _measurement;
            }
            set
            {
                _measurement = value;
            }
        }

        /// <summary>
        /// Persisted as the enum's underlying integer, using the (int) cast in SaveToDisk and the
        /// cast back in LoadFromDisk. A missing value becomes the member whose value is 0. Any
        /// stored integer is accepted, even one that matches no member.
        /// </summary>
        public static UnitTypes UnitType
        {
            get
            {
                return _unitType;
            }
            set
            {
                _unitType = value;
            }
        }

        /// <summary>
        /// 64-bit integer written as text and parsed with Convert.ToInt64. It defaults to 1, unlike
        /// most numeric settings here, which default to 0.
        /// </summary>
        public static Int64 BaseDenominator
        {
            get
            {
                return _baseDenominator;
            }
            set
            {
                _baseDenominator = value;
            }
        }

        /// <summary>
        /// The four sheet trim amounts are doubles that each default to 0 on load.
        /// </summary>
        public static Double SheetTrimTop
        {
            get
            {
                return _sheetTrimTop;
            }
            set
            {
                _sheetTrimTop = value;
            }
        }

        public static Double SheetTrimLeft
        {
            get
            {
                return _sheetTrimLeft;
            }
            set
            {
                _sheetTrimLeft = value;
            }
        }

        public static Double SheetTrimBottom
        {
            get
            {
                return _sheetTrimBottom;
            }
            set
            {
                _sheetTrimBottom = value;
            }
        }

        public static Double SheetTrimRight
        {
            get
            {
                return _sheetTrimRight;
            }
            set
            {
                _sheetTrimRight = value;
            }
        }

        /// <summary>
        /// Integer display option code that defaults to 0.
        /// </summary>
        public static int EdgingDisplayFormat
        {
            get
            {
                return _edgingDisplayFormat;
            }
            set
            {
                _edgingDisplayFormat = value;
            }
        }

        /// <summary>
        /// The resource list view column widths each default to 120 when not yet saved.
        /// </summary>
        public static Double ResourceListViewUnitsColumnWidth
        {
            get
            {
                return _resourceListViewUnitsColumnWidth;
            }
            set
            {
                _resourceListViewUnitsColumnWidth = value;
            }
        }

        public static Double ResourceListViewLinePriceColumnWidth
        {
            get
            {
                return _resourceListViewLinePriceColumnWidth;
            }
            set
            {
                _resourceListViewLinePriceColumnWidth = value;
            }
        }

        public static Double ResourceListViewResourceNameColumnWidth
        {
            get
            {
                return _resourceListViewResourceNameColumnWidth;
            }
            set
            {
                _resourceListViewResourceNameColumnWidth = value;
            }
        }

        public static Double ResourceListViewUnitDescriptionColumnWidth
        {
            get
            {
                return _resourceListViewUnitDescriptionColumnWidth;
            }
            set
            {
                _resourceListViewUnitDescriptionColumnWidth = value;
            }
        }

        /// <summary>
        /// Piece list column widths default to 120 for name, material and edging, 100 for
        /// dimensions and quantity, and 150 for notes and report tags.
        /// </summary>
        public static Double PieceListViewNameColumnWidth
        {
            get
            {
                return _pieceListViewNameColumnWidth;
            }
            set
            {
                _pieceListViewNameColumnWidth = value;
            }
        }

        public static Double PieceListViewDimensionsColumnWidth
        {
            get
            {
                return _pieceListViewDimensionsColumnWidth;
            }
            set
            {
                _pieceListViewDimensionsColumnWidth = value;
            }
        }

        public static Double PieceListViewQuantityColumnWidth
        {
            get
            {
                return _pieceListViewQuantityColumnWidth;
            }
            set
            {
                _pieceListViewQuantityColumnWidth = value;
            }
        }

        public static Double PieceListViewMaterialColumnWidth
        {
            get
            {
                return _pieceListViewMaterialColumnWidth;
            }
            set
            {
                _pieceListViewMaterialColumnWidth = value;
            }
        }

        public static Double PieceListViewEdgingColumnWidth
        {
            get
            {
                return _pieceListViewEdgingColumnWidth;
            }
            set
            {
                _pieceListViewEdgingColumnWidth = value;
            }
        }

        public static Double PieceListViewNotesColumnWidth
        {
            get
            {
                return _pieceListViewNotesColumnWidth;
            }
            set
            {
                _pieceListViewNotesColumnWidth = value;
            }
        }

        public static Double PieceListViewReportTagsColumnWidth
        {
            get
            {
                return _pieceListViewReportTagsColumnWidth;
            }
            set
            {
                _pieceListViewReportTagsColumnWidth = value;
            }
        }

        /// <summary>
        /// Version text. When absent it defaults to the executing assembly's own version string, so
        /// a new profile starts with the running build's version.
        /// </summary>
        public static string UpdateLastCheckedVersion
        {
            get
            {
                return _updateLastCheckedVersion;
            }
            set
            {
                _updateLastCheckedVersion = value;
            }
        }

        /// <summary>
        /// Address text for update checks. LoadFromDisk supplies a fixed default when the value is
        /// missing.
        /// </summary>
        public static string UpdateURL
        {
            get
            {
                return _updateURL;
            }
            set
            {
                _updateURL = value;
            }
        }

        /// <summary>
        /// Batch print options are integers that default to 0. Each is saved as a registry DWORD
        /// under its own name.
        /// </summary>
        public static int BatchPrintCurrentLayout
        {
            get
            {
                return _batchPrintCurrentLayout;
            }
            set
            {
                _batchPrintCurrentLayout = value;
            }
        }

        public static int BatchPrintJobLayout
        {
            get
            {
                return _batchPrintJobLayout;
            }
            set
            {
                _batchPrintJobLayout = value;
            }
        }

        public static int BatchPrintInputItemList
        {
            get
            {
                return _batchPrintInputItemList;
            }
            set
            {
                _batchPrintInputItemList = value;
            }
        }

        public static int BatchPrintCuttingList
        {
            get
            {
                return _batchPrintCuttingList;
            }
            set
            {
                _batchPrintCuttingList = value;
            }
        }

        public static int BatchPrintJobInvoice
        {
            get
            {
                return _batchPrintJobInvoice;
            }
            set
            {
                _batchPrintJobInvoice = value;
            }
        }

        public static int BatchPrintJobQuote
        {
            get
            {
                return _batchPrintJobQuote;
            }
            set
            {
                _batchPrintJobQuote = value;
            }
        }

        public static int BatchPrintJobSummary
        {
            get
            {
                return _batchPrintJobSummary;
            }
            set
            {
                _batchPrintJobSummary = value;
            }
        }

        /// <summary>
        /// Three separate label-per-sheet options follow. Each is persisted independently with a
        /// default of 0.
        /// </summary>
        public static int BatchPrintPieceLabelsPerSheet
        {
            get
            {
                return _batchPrintPieceLabelsPerSheet;
            }
            set
            {
                _batchPrintPieceLabelsPerSheet = value;
            }
        }

        public static int BatchPrintPieceLabelsPerSheetLayout2
        {
            get
            {
                return _batchPrintPieceLabelsPerSheetLayout2;
            }
            set
            {
                _batchPrintPieceLabelsPerSheetLayout2 = value;
            }
        }

        public static int BatchPrintPieceLabelsPerSheetVisualEdging
        {
            get
            {
                return _batchPrintPieceLabelsPerSheetVisualEdging;
            }
            set
            {
                _batchPrintPieceLabelsPerSheetVisualEdging = value;
            }
        }

        /// <summary>
        /// A text value, but LoadFromDisk passes the integer 0 as its default. Convert.ToString
        /// therefore turns a missing value into the string "0", not an empty string.
        /// </summary>
        public static string LastPrintedReport
        {
            get
            {
                return _lastPrintedReport;
            }
            set
            {
                _lastPrintedReport = value;
            }
        }

        public static string LastPrintedLabel
        {
            get
            {
                return _lastPrintedLabel;
            }
            set
            {
                _lastPrintedLabel = value;
            }
        }

        /// <summary>
        /// Observable list of recent file paths. LoadFromDisk empties and refills this same
        /// instance, so anything holding or bound to it sees the changes. SaveToDisk flattens it
        /// into one '|'-separated string. Assigning a new collection replaces the instance those
        /// methods work on.
        /// </summary>
        public static ObservableCollection<string> RecentFiles
        {
            get
            {
                return _recentFiles;
            }
            set
            {
                _recentFiles = value;
            }
        }

        /// <summary>
        /// Shared event aggregator reference held for other code. It is neither saved nor loaded,
        /// stays null until assigned, and Reset does not touch it.
        /// </summary>
        public static IEventAggregator EventAggregator
        {
            get
            {

                return _eventAggregator;
            }
            set
            {
                _eventAggregator = value;
            }
        }

        /// <summary>
        /// Sets the tax names and number, the user details and the company details back to their
        /// resource placeholder texts, in memory only. Call SaveToDisk to persist them. Rates,
        /// flags, drawing settings, paths and all other values keep their current contents.
        /// </summary>
        public static void Reset()
        {
            // Tax  
            TaxNumber = RalviNia.Properties.Resources.YourTaxNumber;
            TaxName = RalviNia.Properties.Resources.YourTaxName;
            // The second tax name shares the first tax name's placeholder resource.
            TaxSecondName = RalviNia.Properties.Resources.YourTaxName;

            // User
            UserName = RalviNia.Properties.Resources.YourName;
            UserEmailAddress = RalviNia.Properties.Resources.YourEmailAddress;
            UserTitle = RalviNia.Properties.Resources.YourTitle;

            // Company
            CompanyName = RalviNia.Properties.Resources.YourCompany;
            CompanyRegNumber = RalviNia.Properties.Resources.YourCompanyNumber;
            CompanyPhone = RalviNia.Properties.Resources.YourCompanyPhone;
            CompanyFax = RalviNia.Properties.Resources.YourCompanyFax;
            CompanyEmail = RalviNia.Properties.Resources.YourCompanyEmail;
            CompanyWebsite = RalviNia.Properties.Resources.YourCompanyWebsite;
            // Uses the same " 1" and " 2" suffixes that LoadFromDisk applies to missing street
            // lines, so a reset matches the first-run defaults.
            CompanyAddressStreet1 = RalviNia.Properties.Resources.YourCompanyAddress + " 1";
            CompanyAddressStreet2 = RalviNia.Properties.Resources.YourCompanyAddress + " 2";
            CompanyAddressArea = RalviNia.Properties.Resources.YourCompanyArea;
            CompanyAddressProvince = RalviNia.Properties.Resources.YourCompanyProvince;
            CompanyAddressCountry = RalviNia.Properties.Resources.YourCompanyCountry;
            
        }

        /// <summary>
        /// Writes each persisted property under a value name equal to the property name. SetValue
        /// picks the registry kind from the runtime type: int becomes a DWORD, string stays a
        /// string, and double, decimal, long and bool are stored as their ToString text. SetValue
        /// rejects a null value, so every string property written here must already be set, for
        /// example by LoadFromDisk.
        /// </summary>
        public static void SaveToDisk()
        {
            // CreateSubKey opens the key if it exists, or creates it, and returns a writable
            // handle. The using block releases the handle even if a SetValue call throws part way
            // through.
            using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(RegPath)) // Open or create
            {
                registryKey.SetValue("BladeWidth", BladeWidth);
                registryKey.SetValue("TaxSecondPercentage", TaxSecondPercentage);
                registryKey.SetValue("TaxSecondName", TaxSecondName);
                registryKey.SetValue("TaxSecondChargeApply", TaxSecondChargeApply);
                registryKey.SetValue("TaxSecondCompoundTax1", TaxSecondCompoundTax1);
                registryKey.SetValue("TaxPercentage", TaxPercentage);
                // Decimal and double values go through ToString with the current culture, and
                // LoadFromDisk parses them with Convert, which also uses the current culture. For
                // example, 2.5 is written as "2,5" under a comma-decimal culture and read back
                // correctly under that same culture.
                registryKey.SetValue("StartupDeliveryCharge", StartupDeliveryCharge);            
                registryKey.SetValue("TaxNumber", TaxNumber);
                registryKey.SetValue("TaxName", TaxName);
                registryKey.SetValue("TaxChargeApply", TaxChargeApply);
                registryKey.SetValue("OptimizationRandomSeed", OptimizationRandomSeed);
                registryKey.SetValue("StartupJobCodeAutoIncrement", StartupJobCodeAutoIncrement);
                registryKey.SetValue("UserName", UserName);
                registryKey.SetValue("UserEmailAddress", UserEmailAddress);
                registryKey.SetValue("UserTitle", UserTitle);
                registryKey.SetValue("CompanyName", CompanyName);
                registryKey.SetValue("CompanyRegNumber", CompanyRegNumber);
                registryKey.SetValue("CompanyPhone", CompanyPhone);
                registryKey.SetValue("CompanyFax", CompanyFax);
                registryKey.SetValue("CompanyEmail", CompanyEmail);
                registryKey.SetValue("CompanyWebsite", CompanyWebsite);
                registryKey.SetValue("CompanyAddressStreet1", CompanyAddressStreet1);
                registryKey.SetValue("CompanyAddressStreet2", CompanyAddressStreet2);
                registryKey.SetValue("CompanyAddressArea", CompanyAddressArea);
                registryKey.SetValue("CompanyAddressProvince", CompanyAddressProvince);
                registryKey.SetValue("CompanyAddressCountry", CompanyAddressCountry);
                registryKey.SetValue("StartupJobCodeAutoIncrement", StartupJobCodeAutoIncrement);
                registryKey.SetValue("StartupJobCodePrefix", StartupJobCodePrefix);
                registryKey.SetValue("StartupJobCodeSuffix", StartupJobCodeSuffix);
                registryKey.SetValue("StartupJobReference", StartupJobReference);
                registryKey.SetValue("StartupClientName", StartupClientName);
                registryKey.SetValue("StartupClientAddress", StartupClientAddress);
                registryKey.SetValue("StartupClientCell", StartupClientCell);
                registryKey.SetValue("StartupClientPhone", StartupClientPhone);
                registryKey.SetValue("StartupClientFax", StartupClientFax);
                registryKey.SetValue("StartupClientEmail", StartupClientEmail);
                registryKey.SetValue("StartupDeliveryAddress1", StartupDeliveryAddress1);
                registryKey.SetValue("StartupDeliveryAddress2", StartupDeliveryAddress2);
                registryKey.SetValue("StartupDeliveryAreaCode", StartupDeliveryAreaCode);
                registryKey.SetValue("StartupDeliveryAreaName", StartupDeliveryAreaName);
                registryKey.SetValue("StartupDeliveryProvince", StartupDeliveryProvince);
                registryKey.SetValue("StartupDeliveryCountry", StartupDeliveryCountry);
                registryKey.SetValue("StartupDeliveryGPSCoord", StartupDeliveryGPSCoord);
                // A long is stored as text here, and LoadFromDisk parses it back with
                // Convert.ToInt64.
                registryKey.SetValue("StartupJobCodeCounter", StartupJobCodeCounter);                         
                registryKey.SetValue("MinPieceLength", MinPieceLength);
                registryKey.SetValue("MinPieceWidth", MinPieceWidth);

                registryKey.SetValue("LayoutViewOrientation", LayoutViewOrientation);            
                registryKey.SetValue("LabelHeight", LabelHeight);
                registryKey.SetValue("LabelWidth", LabelWidth);
                registryKey.SetValue("LabelPaddingLeft", LabelPaddingLeft);
                registryKey.SetValue("LabelPaddingRight", LabelPaddingRight);
                registryKey.SetValue("LabelPaddingTop", LabelPaddingTop);
                registryKey.SetValue("LabelPaddingBottom", LabelPaddingBottom);

                registryKey.SetValue("DrawingScreenLineThicknessSheet", DrawingScreenLineThicknessSheet);
                registryKey.SetValue("DrawingScreenLineThicknessPiece", DrawingScreenLineThicknessPiece);
                registryKey.SetValue("DrawingScreenLineThicknessEdging", DrawingScreenLineThicknessEdging);
                registryKey.SetValue("DrawingScreenFontSizeLabelPiece", DrawingScreenFontSizeLabelPiece);
                registryKey.SetValue("DrawingScreenFontSizeLabelSheetDimensionTop", DrawingScreenFontSizeLabelSheetDimensionTop);
                registryKey.SetValue("DrawingScreenFontSizeLabelSheetDimensionSide", DrawingScreenFontSizeLabelSheetDimensionSide);
                registryKey.SetValue("DrawingScreenFontSizeLabelPieceDimensionTop", DrawingScreenFontSizeLabelPieceDimensionTop);
                registryKey.SetValue("DrawingScreenFontSizeLabelPieceDimensionSide", DrawingScreenFontSizeLabelPieceDimensionSide);
                registryKey.SetValue("DrawingScreenLineColourSheet", DrawingScreenLineColourSheet);
                registryKey.SetValue("DrawingScreenLineColourPiece", DrawingScreenLineColourPiece);
                registryKey.SetValue("DrawingScreenFillColourSheet", DrawingScreenFillColourSheet);
                registryKey.SetValue("DrawingScreenFillColourPiece", DrawingScreenFillColourPiece);
                registryKey.SetValue("DrawingScreenFontColourLabelPiece", DrawingScreenFontColourLabelPiece);
                registryKey.SetValue("DrawingScreenFontColourLabelSheetDimensionTop", DrawingScreenFontColourLabelSheetDimensionTop);
                registryKey.SetValue("DrawingScreenFontColourLabelSheetDimensionSide", DrawingScreenFontColourLabelSheetDimensionSide);
                registryKey.SetValue("DrawingScreenFontColourLabelPieceDimensionTop", DrawingScreenFontColourLabelPieceDimensionTop);
                registryKey.SetValue("DrawingScreenFontColourLabelPieceDimensionSide", DrawingScreenFontColourLabelPieceDimensionSide);
                registryKey.SetValue("DrawingScreenPieceSymbolOption", DrawingScreenPieceSymbolOption);

                registryKey.SetValue("DrawingPrintLineThicknessSheet", DrawingPrintLineThicknessSheet);
                registryKey.SetValue("DrawingPrintLineThicknessPiece", DrawingPrintLineThicknessPiece);
                registryKey.SetValue("DrawingPrintLineThicknessEdging", DrawingPrintLineThicknessEdging);
                registryKey.SetValue("DrawingPrintFontSizeLabelPiece", DrawingPrintFontSizeLabelPiece);
                registryKey.SetValue("DrawingPrintFontSizeLabelSheetDimensionTop", DrawingPrintFontSizeLabelSheetDimensionTop);
                registryKey.SetValue("DrawingPrintFontSizeLabelSheetDimensionSide", DrawingPrintFontSizeLabelSheetDimensionSide);
                registryKey.SetValue("DrawingPrintFontSizeLabelPieceDimensionTop", DrawingPrintFontSizeLabelPieceDimensionTop);
                registryKey.SetValue("DrawingPrintFontSizeLabelPieceDimensionSide", DrawingPrintFontSizeLabelPieceDimensionSide);
                registryKey.SetValue("DrawingPrintLineColourSheet", DrawingPrintLineColourSheet);
                registryKey.SetValue("DrawingPrintLineColourPiece", DrawingPrintLineColourPiece);
                registryKey.SetValue("DrawingPrintFillColourSheet", DrawingPrintFillColourSheet);
                registryKey.SetValue("DrawingPrintFillColourPiece", DrawingPrintFillColourPiece);
                registryKey.SetValue("DrawingPrintFontColourLabelPiece", DrawingPrintFontColourLabelPiece);
                registryKey.SetValue("DrawingPrintFontColourLabelSheetDimensionTop", DrawingPrintFontColourLabelSheetDimensionTop);
                registryKey.SetValue("DrawingPrintFontColourLabelSheetDimensionSide", DrawingPrintFontColourLabelSheetDimensionSide);
                registryKey.SetValue("DrawingPrintFontColourLabelPieceDimensionTop", DrawingPrintFontColourLabelPieceDimensionTop);
                registryKey.SetValue("DrawingPrintFontColourLabelPieceDimensionSide", DrawingPrintFontColourLabelPieceDimensionSide);
                registryKey.SetValue("DrawingPrintPieceSymbolOption", DrawingPrintPieceSymbolOption);

                registryKey.SetValue("OptimizationType", OptimizationType);
                registryKey.SetValue("PieceEdgingType", PieceEdgingType);
                registryKey.SetValue("PieceRotationType", PieceRotationType);
                registryKey.SetValue("WastageType", WastageType);
                registryKey.SetValue("OptimizationNoStages", OptimizationNoStages);

                registryKey.SetValue("LastOpenSavePath", LastOpenSavePath);
                registryKey.SetValue("LastOpenSaveFileName", LastOpenSaveFileName);
                registryKey.SetValue("LastPieceImportExportFileName", LastPieceImportExportFileName);
                registryKey.SetValue("LastPieceImportExportPath", LastPieceImportExportPath);
                registryKey.SetValue("LastEdgingImportExportPath", LastEdgingImportExportPath);
                registryKey.SetValue("LastEdgingImportExportFileName", LastEdgingImportExportFileName);
                registryKey.SetValue("LastSheetImportExportPath", LastSheetImportExportPath);
                registryKey.SetValue("LastSheetImportExportFileName", LastSheetImportExportFileName);
                registryKey.SetValue("Language", Language);
                registryKey.SetValue("Theme", Theme);
                registryKey.SetValue("Measurement", Measurement);
                // The enum is cast to int so it is stored as a DWORD, which LoadFromDisk reads
                // with Convert.ToInt32 and casts back.
                registryKey.SetValue("UnitType", (int)UnitType);
                registryKey.SetValue("BaseDenominator", BaseDenominator);
            
                // Appends each recent path followed by '|'. For example, ["a.cut", "b.cut"]
                // becomes "a.cut|b.cut|", and an empty list becomes an empty string.
                // LoadFromDisk's split drops the empty piece after the trailing separator.
                string files = "";
                foreach (string file in RecentFiles)
                {
                    files = files + file + "|";
                }

                // All recent files go into one string value instead of one registry value per
                // entry, so the whole list is replaced on every save.
                registryKey.SetValue("RecentFiles", files);

                registryKey.SetValue("SheetTrimTop", SheetTrimTop);
                registryKey.SetValue("SheetTrimLeft", SheetTrimLeft);
                registryKey.SetValue("SheetTrimBottom", SheetTrimBottom);
                registryKey.SetValue("SheetTrimRight", SheetTrimRight);

                registryKey.SetValue("EdgingDisplayFormat", EdgingDisplayFormat);

                registryKey.SetValue("ResourceListViewUnitsColumnWidth", ResourceListViewUnitsColumnWidth);
                registryKey.SetValue("ResourceListViewLinePriceColumnWidth", ResourceListViewLinePriceColumnWidth); 
                registryKey.SetValue("ResourceListViewResourceNameColumnWidth", ResourceListViewResourceNameColumnWidth); 
                registryKey.SetValue("ResourceListViewUnitDescriptionColumnWidth", ResourceListViewUnitDescriptionColumnWidth);

                registryKey.SetValue("PieceListViewNameColumnWidth", PieceListViewNameColumnWidth);
                registryKey.SetValue("PieceListViewDimensionsColumnWidth", PieceListViewDimensionsColumnWidth);
                registryKey.SetValue("PieceListViewQuantityColumnWidth", PieceListViewQuantityColumnWidth);
                registryKey.SetValue("PieceListViewMaterialColumnWidth", PieceListViewMaterialColumnWidth);
                registryKey.SetValue("PieceListViewEdgingColumnWidth", PieceListViewEdgingColumnWidth);
                registryKey.SetValue("PieceListViewNotesColumnWidth", PieceListViewNotesColumnWidth);
                registryKey.SetValue("PieceListViewReportTagsColumnWidth", PieceListViewReportTagsColumnWidth);

                registryKey.SetValue("BatchPrintCurrentLayout", BatchPrintCurrentLayout);
                registryKey.SetValue("BatchPrintJobLayout", BatchPrintJobLayout);
                registryKey.SetValue("BatchPrintInputItemList", BatchPrintInputItemList);
                registryKey.SetValue("BatchPrintCuttingList", BatchPrintCuttingList);
                registryKey.SetValue("BatchPrintJobInvoice", BatchPrintJobInvoice);
                registryKey.SetValue("BatchPrintJobQuote", BatchPrintJobQuote);
                registryKey.SetValue("BatchPrintJobSummary", BatchPrintJobSummary);
                registryKey.SetValue("BatchPrintPieceLabelsPerSheet", BatchPrintPieceLabelsPerSheet);
                registryKey.SetValue("BatchPrintPieceLabelsPerSheetLayout2", BatchPrintPieceLabelsPerSheetLayout2);
                registryKey.SetValue("BatchPrintPieceLabelsPerSheetVisualEdging", BatchPrintPieceLabelsPerSheetVisualEdging);

                registryKey.SetValue("LastPrintedReport", LastPrintedReport);
                registryKey.SetValue("LastPrintedLabel", LastPrintedLabel);
            
                registryKey.SetValue("UpdateLastCheckedVersion", UpdateLastCheckedVersion);
                registryKey.SetValue("UpdateURL", UpdateURL);
            }
        }

        /// <summary>
        /// Opens or creates the same key and assigns the persisted properties. GetValue's default
        /// argument is used whenever a value name is missing, so on a first run with an empty key
        /// each property gets its built-in or resource default. Numbers and flags go through
        /// Convert, which accepts either the DWORD ints or the text SaveToDisk wrote. Text that
        /// does not parse makes Convert throw, which stops the load at that property.
        /// </summary>
        public static void LoadFromDisk()
        {
            // Uses CreateSubKey rather than OpenSubKey, so the key always exists and GetValue
            // needs no null check on the key. This opens the key with write access even though the
            // method only reads.
            using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(RegPath)) // Open or create
            {
                // GetValue returns the supplied default only when the name is absent. The boxed
                // int 0 then converts to 0m.
                StartupDeliveryCharge = Convert.ToDecimal(registryKey.GetValue("StartupDeliveryCharge", 0));
                TaxPercentage = Convert.ToDecimal(registryKey.GetValue("TaxPercentage", 0));
                // The cast expects a string-kind registry value. The ?? fallback applies only when
                // GetValue itself returns null, which the resource default prevents unless that
                // resource is null.
                TaxNumber = (string)registryKey.GetValue("TaxNumber", RalviNia.Properties.Resources.YourTaxNumber) ?? RalviNia.Properties.Resources.YourTaxNumber;
                TaxName = (string)registryKey.GetValue("TaxName", RalviNia.Properties.Resources.YourTaxName) ?? RalviNia.Properties.Resources.YourTaxName;
                TaxChargeApply = Convert.ToBoolean(registryKey.GetValue("TaxChargeApply", false));
                TaxSecondPercentage = Convert.ToDecimal(registryKey.GetValue("TaxSecondPercentage", 0));
                TaxSecondName = (string)registryKey.GetValue("TaxSecondName", RalviNia.Properties.Resources.YourTaxName) ?? RalviNia.Properties.Resources.YourTaxName;
                TaxSecondChargeApply = Convert.ToBoolean(registryKey.GetValue("TaxSecondChargeApply", false));
                TaxSecondCompoundTax1 = Convert.ToBoolean(registryKey.GetValue("TaxSecondCompoundTax1", false));
                // Same default of 0 as the other doubles. A stored text such as "3.2" is parsed
                // with the current culture.
                BladeWidth = Convert.ToDouble(registryKey.GetValue("BladeWidth", 0));

                OptimizationRandomSeed = Convert.ToBoolean(registryKey.GetValue("OptimizationRandomSeed", false));
                StartupJobCodeAutoIncrement = Convert.ToBoolean(registryKey.GetValue("StartupJobCodeAutoIncrement", false));
                UserName = (string)registryKey.GetValue("UserName", RalviNia.Properties.Resources.YourName) ?? RalviNia.Properties.Resources.YourName;
                UserEmailAddress = (string)registryKey.GetValue("UserEmailAddress", RalviNia.Properties.Resources.YourEmailAddress) ?? RalviNia.Properties.Resources.YourEmailAddress;
                UserTitle = (string)registryKey.GetValue("UserTitle", RalviNia.Properties.Resources.YourTitle) ?? RalviNia.Properties.Resources.YourTitle;
                CompanyName = (string)registryKey.GetValue("CompanyName", RalviNia.Properties.Resources.YourCompany) ?? RalviNia.Properties.Resources.YourCompany;
                CompanyRegNumber = (string)registryKey.GetValue("CompanyRegNumber", RalviNia.Properties.Resources.YourCompanyNumber) ?? RalviNia.Properties.Resources.YourCompanyNumber;
                CompanyPhone = (string)registryKey.GetValue("CompanyPhone", RalviNia.Properties.Resources.YourCompanyPhone) ?? RalviNia.Properties.Resources.YourCompanyPhone;
                CompanyFax = (string)registryKey.GetValue("CompanyFax", RalviNia.Properties.Resources.YourCompanyFax) ?? RalviNia.Properties.Resources.YourCompanyFax;
                CompanyEmail = (string)registryKey.GetValue("CompanyEmail", RalviNia.Properties.Resources.YourCompanyEmail) ?? RalviNia.Properties.Resources.YourCompanyEmail;
                CompanyWebsite = (string)registryKey.GetValue("CompanyWebsite", RalviNia.Properties.Resources.YourCompanyWebsite) ?? RalviNia.Properties.Resources.YourCompanyWebsite;
                // The default repeats the " 1" suffix used by Reset, so a fresh profile and a
                // reset produce the same street line.
                CompanyAddressStreet1 = (string)registryKey.GetValue("CompanyAddressStreet1", RalviNia.Properties.Resources.YourCompanyAddress + " 1") ?? RalviNia.Properties.Resources.YourCompanyAddress + " 1";
                CompanyAddressStreet2 = (string)registryKey.GetValue("CompanyAddressStreet2", RalviNia.Properties.Resources.YourCompanyAddress + " 2") ?? RalviNia.Properties.Resources.YourCompanyAddress + " 2";
                CompanyAddressArea = (string)registryKey.GetValue("CompanyAddressArea", RalviNia.Properties.Resources.YourCompanyArea) ?? RalviNia.Properties.Resources.YourCompanyArea;
                CompanyAddressProvince = (string)registryKey.GetValue("CompanyAddressProvince", RalviNia.Properties.Resources.YourCompanyProvince) ?? RalviNia.Properties.Resources.YourCompanyProvince;
                CompanyAddressCountry = (string)registryKey.GetValue("CompanyAddressCountry", RalviNia.Properties.Resources.YourCompanyCountry) ?? RalviNia.Properties.Resources.YourCompanyCountry;
            
                // With empty-string defaults, these fields load as "" rather than null, which
                // keeps a later SaveToDisk from receiving null.
                StartupDeliveryAddress1 = (string)registryKey.GetValue("StartupDeliveryAddress1", "") ?? "";
                StartupDeliveryAddress2 = (string)registryKey.GetValue("StartupDeliveryAddress2", "") ?? "";
                StartupDeliveryAreaCode = (string)registryKey.GetValue("StartupDeliveryAreaCode", "") ?? "";
                StartupDeliveryAreaName = (string)registryKey.GetValue("StartupDeliveryAreaName", "") ?? "";
                StartupDeliveryProvince = (string)registryKey.GetValue("StartupDeliveryProvince", "") ?? "";
                StartupDeliveryCountry = (string)registryKey.GetValue("StartupDeliveryCountry", "") ?? "";
                StartupDeliveryGPSCoord = (string)registryKey.GetValue("StartupDeliveryGPSCoord", "") ?? "";

                StartupJobCodePrefix = (string)registryKey.GetValue("StartupJobCodePrefix", "") ?? "";
                StartupJobCodeSuffix = (string)registryKey.GetValue("StartupJobCodeSuffix", "") ?? "";
                StartupJobReference = (string)registryKey.GetValue("StartupJobReference", "") ?? "";
                StartupClientAddress = (string)registryKey.GetValue("StartupClientAddress", "") ?? "";
                StartupClientName = (string)registryKey.GetValue("StartupClientName", "") ?? "";
                StartupClientCell = (string)registryKey.GetValue("StartupClientCell", "") ?? "";
                StartupClientPhone = (string)registryKey.GetValue("StartupClientPhone", "") ?? "";
                StartupClientFax = (string)registryKey.GetValue("StartupClientFax", "") ?? "";
                StartupClientEmail = (string)registryKey.GetValue("StartupClientEmail", "") ?? "";

                // SaveToDisk wrote the counter as text, so Convert.ToInt64 parses it here. For
                // example, a stored "41" loads as 41, and the next generated code uses 42.
                StartupJobCodeCounter = Convert.ToInt64(registryKey.GetValue("StartupJobCodeCounter", 0));    

                // limitations            
                MinPieceLength = Convert.ToDouble(registryKey.GetValue("MinPieceLength", 0)); // smallest length of a rectangular piece that can be produced
                MinPieceWidth = Convert.ToDouble(registryKey.GetValue("MinPieceWidth", 0)); // smallest width of a rectangular piece that can be produced

                // Integer options like this were stored as DWORDs, so Convert.ToInt32 simply
                // unboxes them.
                LayoutViewOrientation = Convert.ToInt32(registryKey.GetValue("LayoutViewOrientation", 0));

                // Label size falls back to 200 by 200, and the paddings fall back to 0.
                LabelHeight = Convert.ToInt32(registryKey.GetValue("LabelHeight", 200));
                LabelWidth = Convert.ToInt32(registryKey.GetValue("LabelWidth", 200));
                LabelPaddingLeft = Convert.ToInt32(registryKey.GetValue("LabelPaddingLeft", 0));
                LabelPaddingRight = Convert.ToInt32(registryKey.GetValue("LabelPaddingRight", 0));
                LabelPaddingTop = Convert.ToInt32(registryKey.GetValue("LabelPaddingTop", 0));
                LabelPaddingBottom = Convert.ToInt32(registryKey.GetValue("LabelPaddingBottom", 0));
            
                // Screen drawing defaults are thickness 6 and font size 40 for each element.
                DrawingScreenLineThicknessSheet = Convert.ToInt32(registryKey.GetValue("DrawingScreenLineThicknessSheet", 6));
                DrawingScreenLineThicknessPiece = Convert.ToInt32(registryKey.GetValue("DrawingScreenLineThicknessPiece", 6));
                DrawingScreenLineThicknessEdging = Convert.ToInt32(registryKey.GetValue("DrawingScreenLineThicknessEdging", 6));
                DrawingScreenFontSizeLabelPiece = Convert.ToInt32(registryKey.GetValue("DrawingScreenFontSizeLabelPiece", 40));
                DrawingScreenFontSizeLabelSheetDimensionTop = Convert.ToInt32(registryKey.GetValue("DrawingScreenFontSizeLabelSheetDimensionTop", 40));
                DrawingScreenFontSizeLabelSheetDimensionSide = Convert.ToInt32(registryKey.GetValue("DrawingScreenFontSizeLabelSheetDimensionSide", 40));
                DrawingScreenFontSizeLabelPieceDimensionTop = Convert.ToInt32(registryKey.GetValue("DrawingScreenFontSizeLabelPieceDimensionTop", 40));
                DrawingScreenFontSizeLabelPieceDimensionSide = Convert.ToInt32(registryKey.GetValue("DrawingScreenFontSizeLabelPieceDimensionSide", 40));
                // ToString instead of a cast turns whatever registry kind is stored into text. The
                // default literal is used only when the name is missing.
                DrawingScreenLineColourSheet = registryKey.GetValue("DrawingScreenLineColourSheet", "#FF000000").ToString();
                DrawingScreenLineColourPiece = registryKey.GetValue("DrawingScreenLineColourPiece", "#FF000000").ToString();
                DrawingScreenFillColourSheet = registryKey.GetValue("DrawingScreenFillColourSheet", "#FFD35301").ToString();
                DrawingScreenFillColourPiece = registryKey.GetValue("DrawingScreenFillColourPiece", "#FF9BD351").ToString();
                DrawingScreenFontColourLabelPiece = registryKey.GetValue("DrawingScreenFontColourLabelPiece", "#FF000000").ToString();
                DrawingScreenFontColourLabelSheetDimensionTop = registryKey.GetValue("DrawingScreenFontColourLabelSheetDimensionTop", "#FF000000").ToString();
                DrawingScreenFontColourLabelSheetDimensionSide = registryKey.GetValue("DrawingScreenFontColourLabelSheetDimensionSide", "#FF000000").ToString();
                DrawingScreenFontColourLabelPieceDimensionTop = registryKey.GetValue("DrawingScreenFontColourLabelPieceDimensionTop", "#FF000000").ToString();
                DrawingScreenFontColourLabelPieceDimensionSide = registryKey.GetValue("DrawingScreenFontColourLabelPieceDimensionSide", "#FF000000").ToString();
                DrawingScreenPieceSymbolOption = Convert.ToInt32(registryKey.GetValue("DrawingScreenPieceSymbolOption", 0));
            
                // Print drawing defaults are thickness 1 and font size 16, independent of the
                // screen values above.
                DrawingPrintLineThicknessSheet = Convert.ToInt32(registryKey.GetValue("DrawingPrintLineThicknessSheet", 1));
                DrawingPrintLineThicknessPiece = Convert.ToInt32(registryKey.GetValue("DrawingPrintLineThicknessPiece", 1));
                DrawingPrintLineThicknessEdging = Convert.ToInt32(registryKey.GetValue("DrawingPrintLineThicknessEdging", 1));
                DrawingPrintFontSizeLabelPiece = Convert.ToInt32(registryKey.GetValue("DrawingPrintFontSizeLabelPiece", 16));
                DrawingPrintFontSizeLabelSheetDimensionTop = Convert.ToInt32(registryKey.GetValue("DrawingPrintFontSizeLabelSheetDimensionTop", 16));
                DrawingPrintFontSizeLabelSheetDimensionSide = Convert.ToInt32(registryKey.GetValue("DrawingPrintFontSizeLabelSheetDimensionSide", 16));
                DrawingPrintFontSizeLabelPieceDimensionTop = Convert.ToInt32(registryKey.GetValue("DrawingPrintFontSizeLabelPieceDimensionTop", 16));
                DrawingPrintFontSizeLabelPieceDimensionSide = Convert.ToInt32(registryKey.GetValue("DrawingPrintFontSizeLabelPieceDimensionSide", 16));
                DrawingPrintLineColourSheet = registryKey.GetValue("DrawingPrintLineColourSheet", "#FF000000").ToString();
                DrawingPrintLineColourPiece = registryKey.GetValue("DrawingPrintLineColourPiece", "#FF000000").ToString();
                DrawingPrintFillColourSheet = registryKey.GetValue("DrawingPrintFillColourSheet", "#FFFFFFFF").ToString();
                DrawingPrintFillColourPiece = registryKey.GetValue("DrawingPrintFillColourPiece", "#FFFFFFFF").ToString();
                DrawingPrintFontColourLabelPiece = registryKey.GetValue("DrawingPrintFontColourLabelPiece", "#FF000000").ToString();
                DrawingPrintFontColourLabelSheetDimensionTop = registryKey.GetValue("DrawingPrintFontColourLabelSheetDimensionTop", "#FF000000").ToString();
                DrawingPrintFontColourLabelSheetDimensionSide = registryKey.GetValue("DrawingPrintFontColourLabelSheetDimensionSide", "#FF000000").ToString();
                DrawingPrintFontColourLabelPieceDimensionTop = registryKey.GetValue("DrawingPrintFontColourLabelPieceDimensionTop", "#FF000000").ToString();
                DrawingPrintFontColourLabelPieceDimensionSide = registryKey.GetValue("DrawingPrintFontColourLabelPieceDimensionSide", "#FF000000").ToString();
                DrawingPrintPieceSymbolOption = Convert.ToInt32(registryKey.GetValue("DrawingPrintPieceSymbolOption", 0));
            
                // Piece and optimisation option codes all fall back to 0.
                PieceEdgingType = Convert.ToInt32(registryKey.GetValue("PieceEdgingType", 0));
                PieceRotationType = Convert.ToInt32(registryKey.GetValue("PieceRotationType", 0));
                OptimizationType = Convert.ToInt32(registryKey.GetValue("OptimizationType", 0));
                WastageType = Convert.ToInt32(registryKey.GetValue("WastageType", 0));
                OptimizationNoStages = Convert.ToInt32(registryKey.GetValue("OptimizationNoStages", 0));
            
                // Convert.ToString turns a null result into an empty string, so path and file name
                // settings hold text after loading. A missing path falls back to the documents
                // folder.
                LastOpenSavePath = Convert.ToString(registryKey.GetValue("LastOpenSavePath", Environment.GetFolderPath(Environment.SpecialFolder.Personal)));
                LastOpenSaveFileName = Convert.ToString(registryKey.GetValue("LastOpenSaveFileName", ""));
                LastPieceImportExportFileName = Convert.ToString(registryKey.GetValue("LastPieceImportExportFileName", "ProductList.txt"));
                LastPieceImportExportPath = Convert.ToString(registryKey.GetValue("LastPieceImportExportPath", Environment.GetFolderPath(Environment.SpecialFolder.Personal)));
                LastEdgingImportExportPath = Convert.ToString(registryKey.GetValue("LastEdgingImportExportPath", Environment.GetFolderPath(Environment.SpecialFolder.Personal)));
                LastEdgingImportExportFileName = Convert.ToString(registryKey.GetValue("LastEdgingImportExportFileName", "EdgingList.txt"));
                LastSheetImportExportPath = Convert.ToString(registryKey.GetValue("LastSheetImportExportPath", Environment.GetFolderPath(Environment.SpecialFolder.Personal)));
                LastSheetImportExportFileName = Convert.ToString(registryKey.GetValue("LastSheetImportExportFileName", "StockList.txt"));
                // Missing Language, Theme and Measurement values become the NotSet resource text.
                Language = Convert.ToString(registryKey.GetValue("Language", RalviNia.Properties.Resources.NotSet));
                Theme = Convert.ToString(registryKey.GetValue("Theme", RalviNia.Properties.Resources.NotSet));
                Measurement = Convert.ToString(registryKey.GetValue("Measurement", RalviNia.Properties.Resources.NotSet));
            
                // Casts the stored integer back to UnitTypes. A missing value yields the member
                // with underlying value 0.
                UnitType = (UnitTypes)Convert.ToInt32(registryKey.GetValue("UnitType", 0));

                // Defaults to 1 when absent, matching the BaseDenominator property comment.
                BaseDenominator = Convert.ToInt64(registryKey.GetValue("BaseDenominator", 1));

                // Splits the '|'-joined string saved by SaveToDisk. RemoveEmptyEntries drops the
                // piece after the trailing separator, so "a.cut|b.cut|" gives two paths and ""
                // gives none.
                string[] fileList = Convert.ToString(registryKey.GetValue("RecentFiles", "")).Split(new Char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                // Clears the existing collection instead of replacing it, so references and
                // bindings to it stay attached while the list is refilled.
                RecentFiles.Clear();
                foreach (string file in fileList)
                {
                    FileInfo fi = new FileInfo(file);
                    // Keeps only paths whose file still exists. A moved or deleted file drops out
                    // of the list and is not written back on the next save.
                    if (fi.Exists)
                    {
                        RecentFiles.Add(file);
                    }
                }

                // The four trims default to 0, read as doubles with the current culture.
                SheetTrimTop = Convert.ToDouble(registryKey.GetValue("SheetTrimTop", 0));
                SheetTrimLeft = Convert.ToDouble(registryKey.GetValue("SheetTrimLeft", 0));
                SheetTrimBottom = Convert.ToDouble(registryKey.GetValue("SheetTrimBottom", 0));
                SheetTrimRight = Convert.ToDouble(registryKey.GetValue("SheetTrimRight", 0));

                EdgingDisplayFormat = Convert.ToInt32(registryKey.GetValue("EdgingDisplayFormat", 0));

                // Resource list columns default to 120 each.
                ResourceListViewUnitsColumnWidth = Convert.ToDouble(registryKey.GetValue("ResourceListViewUnitsColumnWidth", 120));
                ResourceListViewLinePriceColumnWidth = Convert.ToDouble(registryKey.GetValue("ResourceListViewLinePriceColumnWidth", 120)); 
                ResourceListViewResourceNameColumnWidth = Convert.ToDouble(registryKey.GetValue("ResourceListViewResourceNameColumnWidth", 120)); 
                ResourceListViewUnitDescriptionColumnWidth = Convert.ToDouble(registryKey.GetValue("ResourceListViewUnitDescriptionColumnWidth", 120));

                // Piece list defaults are 120, 100, 100, 120, 120, 150 and 150, in the order of
                // the lines below.
                PieceListViewNameColumnWidth = Convert.ToDouble(registryKey.GetValue("PieceListViewNameColumnWidth", 120));
                PieceListViewDimensionsColumnWidth = Convert.ToDouble(registryKey.GetValue("PieceListViewDimensionsColumnWidth", 100));
                PieceListViewQuantityColumnWidth = Convert.ToDouble(registryKey.GetValue("PieceListViewQuantityColumnWidth", 100));
                PieceListViewMaterialColumnWidth = Convert.ToDouble(registryKey.GetValue("PieceListViewMaterialColumnWidth", 120));
                PieceListViewEdgingColumnWidth = Convert.ToDouble(registryKey.GetValue("PieceListViewEdgingColumnWidth", 120));
                PieceListViewNotesColumnWidth = Convert.ToDouble(registryKey.GetValue("PieceListViewNotesColumnWidth", 150));
                PieceListViewReportTagsColumnWidth = Convert.ToDouble(registryKey.GetValue("PieceListViewReportTagsColumnWidth", 150));

                // Batch print options default to 0 when absent.
                BatchPrintCurrentLayout = Convert.ToInt32(registryKey.GetValue("BatchPrintCurrentLayout", 0));
                BatchPrintJobLayout = Convert.ToInt32(registryKey.GetValue("BatchPrintJobLayout", 0));
                BatchPrintInputItemList = Convert.ToInt32(registryKey.GetValue("BatchPrintInputItemList", 0));
                BatchPrintCuttingList = Convert.ToInt32(registryKey.GetValue("BatchPrintCuttingList", 0));
                BatchPrintJobInvoice = Convert.ToInt32(registryKey.GetValue("BatchPrintJobInvoice", 0));
                BatchPrintJobQuote = Convert.ToInt32(registryKey.GetValue("BatchPrintJobQuote", 0));
                BatchPrintJobSummary = Convert.ToInt32(registryKey.GetValue("BatchPrintJobSummary", 0));
                BatchPrintPieceLabelsPerSheet = Convert.ToInt32(registryKey.GetValue("BatchPrintPieceLabelsPerSheet", 0));
                BatchPrintPieceLabelsPerSheetLayout2 = Convert.ToInt32(registryKey.GetValue("BatchPrintPieceLabelsPerSheetLayout2", 0));
                BatchPrintPieceLabelsPerSheetVisualEdging = Convert.ToInt32(registryKey.GetValue("BatchPrintPieceLabelsPerSheetVisualEdging", 0));

                // The integer default 0 means a missing value loads as the text "0".
                LastPrintedReport = Convert.ToString(registryKey.GetValue("LastPrintedReport", 0));
                LastPrintedLabel = Convert.ToString(registryKey.GetValue("LastPrintedLabel", 0));
            
                // Falls back to the running assembly's version in the dotted text form that
                // Version.ToString produces.
                UpdateLastCheckedVersion = Convert.ToString(registryKey.GetValue("UpdateLastCheckedVersion", Assembly.GetExecutingAssembly().GetName().Version.ToString()));
                // Missing update address values fall back to the literal default given here.
                UpdateURL = Convert.ToString(registryKey.GetValue("UpdateURL", "http://lorlalia.co.za/Website/updates.php"));
            }
        }

        /// <summary>
        /// Empty instance constructor. All state is static, so an instance carries nothing of its
        /// own and sees the same values as every other caller.
        /// </summary>
        public Settings()
        {
        }

        /// <summary>
        /// Increments the backing counter, then saves every setting through SaveToDisk, so the new
        /// number is stored before it is returned. With auto-increment on, it returns prefix +
        /// counter + suffix: prefix "JOB-", counter 41 and suffix "/A" give "JOB-42/A". With
        /// auto-increment off, it returns an empty string, but the counter has still advanced and
        /// been saved.
        /// </summary>
        public static string GetJobCodeAndIncreaseCounter()
        {
            // Increments the field directly. This is equivalent to using the property, whose
            // setter does nothing more.
            _startupJobCodeCounter++;
            // SaveToDisk writes all settings, so any unsaved edits to other properties are
            // persisted at this point too. It also throws if a string property is still null.
            SaveToDisk();
            if (StartupJobCodeAutoIncrement == true)
            {
                // The counter is formatted with long.ToString and no padding, so 7 becomes "7",
                // not a fixed-width number.
                return StartupJobCodePrefix + _startupJobCodeCounter.ToString() + StartupJobCodeSuffix;
            }
            else
            {
                return "";
            }

        }

        /// <summary>
        /// Backing field for UnitType. Like every field below, it holds its type default (0, false
        /// or null) until LoadFromDisk assigns it. _recentFiles is the only one set earlier, in the
        /// static constructor.
        /// </summary>
        private static UnitTypes _unitType;

        /// <summary>
        /// Blade and first-tax fields, read and written only through their matching properties.
        /// </summary>
        private static double _bladeWidth;
        private static string _taxNumber;
        private static decimal _taxPercentage;
        private static string _taxName;
        private static bool _taxChargeApply;

        /// <summary>
        /// Second-tax fields. The rate is a decimal like the first tax rate.
        /// </summary>
        private static decimal _taxSecondPercentage;
        private static string _taxSecondName;
        private static bool _taxSecondChargeApply;
        private static bool _taxSecondCompoundTax1;

        private static bool _optimizationRandomSeed;

        /// <summary>
        /// User identity fields, which Reset and LoadFromDisk fill from resource placeholders.
        /// </summary>
        private static string _userName;
        private static string _userEmailAddress;
        private static string _userTitle;

        /// <summary>
        /// Company identity fields. Each is null until LoadFromDisk or Reset runs.
        /// </summary>
        private static string _companyName;
        private static string _companyRegNumber;
        private static string _companyPhone;
        private static string _companyFax;
        private static string _companyEmail;
        private static string _companyWebsite;
        private static string _companyAddressStreet1;
        private static string _companyAddressStreet2;
        private static string _companyAddressArea;
        private static string _companyAddressProvince;
        private static string _companyAddressCountry;

        /// <summary>
        /// Also incremented directly by GetJobCodeAndIncreaseCounter, bypassing the property.
        /// </summary>
        private static long _startupJobCodeCounter;
        private static bool _startupJobCodeAutoIncrement;
        private static string _startupJobCodePrefix;
        private static string _startupJobCodeSuffix;
        private static string _startupJobReference;
        private static string _startupClientName;
        private static string _startupClientAddress;
        private static string _startupClientCell;
        private static string _startupClientPhone;
        private static string _startupClientFax;
        private static string _startupClientEmail;

        /// <summary>
        /// A decimal, like the tax rates, so the amount is kept without binary floating-point
        /// rounding.
        /// </summary>
        private static decimal _startupDeliveryCharge;
        private static string _startupDeliveryAddress1;
        private static string _startupDeliveryAddress2;
        private static string _startupDeliveryAreaName;
        private static string _startupDeliveryAreaCode;
        private static string _startupDeliveryProvince;
        private static string _startupDeliveryCountry;        
        private static string _startupDeliveryGPSCoord;

        /// <summary>
        /// Doubles for the minimum piece sizes, 0 until loaded.
        /// </summary>
        private static double _minPieceLength;
        private static double _minPieceWidth;

        /// <summary>
        /// Label and layout integers. They stay 0 until LoadFromDisk supplies its defaults, such as
        /// 200 for the label size.
        /// </summary>
        private static int _labelHeight;
        private static int _labelWidth;
        private static int _labelPaddingLeft;
        private static int _labelPaddingRight;
        private static int _labelPaddingTop;
        private static int _labelPaddingBottom;
        private static int _layoutViewOrientation;

        /// <summary>
        /// Screen drawing fields hold zero sizes and null colours until LoadFromDisk supplies
        /// defaults.
        /// </summary>
        private static int _drawingScreenLineThicknessSheet;
        private static int _drawingScreenLineThicknessPiece;
        private static int _drawingScreenLineThicknessEdging;
        private static int _drawingScreenFontSizeLabelPiece;
        private static int _drawingScreenFontSizeLabelSheetDimensionTop;
        private static int _drawingScreenFontSizeLabelSheetDimensionSide;
        private static int _drawingScreenFontSizeLabelPieceDimensionTop;
        private static int _drawingScreenFontSizeLabelPieceDimensionSide;
        private static string _drawingScreenLineColourSheet;
        private static string _drawingScreenLineColourPiece;
        private static string _drawingScreenFillColourSheet;
        private static string _drawingScreenFillColourPiece;
        private static string _drawingScreenFontColourLabelPiece;
        private static string _drawingScreenFontColourLabelSheetDimensionTop;
        private static string _drawingScreenFontColourLabelSheetDimensionSide;
        private static string _drawingScreenFontColourLabelPieceDimensionTop;
        private static string _drawingScreenFontColourLabelPieceDimensionSide;
        private static int _drawingScreenPieceSymbolOption;

        /// <summary>
        /// Print drawing fields, kept separate from the screen fields so the two styles can differ.
        /// </summary>
        private static int _drawingPrintLineThicknessSheet;
        private static int _drawingPrintLineThicknessPiece;
        private static int _drawingPrintLineThicknessEdging;
        private static int _drawingPrintFontSizeLabelPiece;
        private static int _drawingPrintFontSizeLabelSheetDimensionTop;
        private static int _drawingPrintFontSizeLabelSheetDimensionSide;
        private static int _drawingPrintFontSizeLabelPieceDimensionTop;
        private static int _drawingPrintFontSizeLabelPieceDimensionSide;
        private static string _drawingPrintLineColourSheet;
        private static string _drawingPrintLineColourPiece;
        private static string _drawingPrintFillColourSheet;
        private static string _drawingPrintFillColourPiece;
        private static string _drawingPrintFontColourLabelPiece;
        private static string _drawingPrintFontColourLabelSheetDimensionTop;
        private static string _drawingPrintFontColourLabelSheetDimensionSide;
        private static string _drawingPrintFontColourLabelPieceDimensionTop;
        private static string _drawingPrintFontColourLabelPieceDimensionSide;
        private static int _drawingPrintPieceSymbolOption;

        /// <summary>
        /// Integer option codes for pieces and optimisation, 0 until loaded.
        /// </summary>
        private static int _pieceEdgingType;
        private static int _pieceRotationType;
        private static int _optimizationType;
        private static int _wastageType;
        private static int _optimizationNoStages;

        /// <summary>
        /// Remembered paths, file names and display choices. Each is null until LoadFromDisk gives
        /// it text.
        /// </summary>
        private static string _lastOpenSavePath;
        private static string _lastOpenSaveFileName;
        private static string _lastPieceImportExportFileName;
        private static string _lastPieceImportExportPath;
        private static string _lastEdgingImportExportPath;
        private static string _lastEdgingImportExportFileName;
        private static string _lastSheetImportExportPath;
        private static string _lastSheetImportExportFileName;
        private static string _language;
        private static string _theme;
        private static string _measurement;
        /// <summary>
        /// Stays 0 until loaded, even though LoadFromDisk's default for it is 1.
        /// </summary>
        private static Int64 _baseDenominator;
        private static Double _sheetTrimTop;
        private static Double _sheetTrimLeft;
        private static Double _sheetTrimBottom;
        private static Double _sheetTrimRight;
        private static int _edgingDisplayFormat;

        /// <summary>
        /// Column width doubles for the resource list view.
        /// </summary>
        private static Double _resourceListViewUnitsColumnWidth;
        private static Double _resourceListViewLinePriceColumnWidth;
        private static Double _resourceListViewResourceNameColumnWidth;
        private static Double _resourceListViewUnitDescriptionColumnWidth;

        /// <summary>
        /// Column width doubles for the piece list view.
        /// </summary>
        private static Double _pieceListViewNameColumnWidth;
        private static Double _pieceListViewDimensionsColumnWidth;
        private static Double _pieceListViewQuantityColumnWidth;
        private static Double _pieceListViewMaterialColumnWidth;
        private static Double _pieceListViewEdgingColumnWidth;
        private static Double _pieceListViewNotesColumnWidth;
        private static Double _pieceListViewReportTagsColumnWidth;

        /// <summary>
        /// Update check values, null until loaded.
        /// </summary>
        private static string _updateLastCheckedVersion;
        private static string _updateURL;

        /// <summary>
        /// Batch print integers plus the two last-printed text values.
        /// </summary>
        private static int _batchPrintCurrentLayout;
        private static int _batchPrintJobLayout;
        private static int _batchPrintInputItemList;
        private static int _batchPrintCuttingList;
        private static int _batchPrintJobInvoice;
        private static int _batchPrintJobQuote;
        private static int _batchPrintJobSummary;
        private static int _batchPrintPieceLabelsPerSheet;
        private static int _batchPrintPieceLabelsPerSheetLayout2;
        private static int _batchPrintPieceLabelsPerSheetVisualEdging;
        private static string _lastPrintedReport;
        private static string _lastPrintedLabel;
        
        /// <summary>
        /// Created by the static constructor. It is the only private field that has a value before
        /// LoadFromDisk runs.
        /// </summary>
        private static ObservableCollection<string> _recentFiles;

        /// <summary>
        /// Null until some caller assigns EventAggregator.
        /// </summary>
        private static IEventAggregator _eventAggregator;
    }
}

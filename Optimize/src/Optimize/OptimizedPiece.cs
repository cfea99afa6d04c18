using System.Text;
using LorlaLia;

namespace Optimize
{
    /// <summary>
    /// A piece as placed on an optimized sheet, with its position, rotation, owning sheet and the
    /// input piece it came from.
    /// </summary>
    public class OptimizedPiece
    {
        #region Data Members

        private int _PieceSymbolOption;

        private string _SymbolAlphabetic;
        private string _SymbolNumeric;
        private bool _IsRotated;
        private InputPiece _LinkedInputPiece;
        public optPosition Position = new optPosition();
        public OptimizedSheet ParentSheet;

        #endregion

        #region Constructors

        public OptimizedPiece (int width, int height)
        {
            Position.Width = width;
            Position.Height = height;
            // The symbol option is read from the settings when the piece is built, so a later
            // change of the setting does not affect existing pieces.
            _PieceSymbolOption = RalviNia.Settings.DrawingPrintPieceSymbolOption;
        }

        public OptimizedPiece (int left, int top, int right, int bottom, bool isRotated, OptimizedSheet parentSheet, InputPiece inputPiece)
        {
            Position.Width = right - left;
            Position.Height = bottom - top;
            Position.Left = left;
            Position.Top = top;
            IsRotated = isRotated;
            ParentSheet = parentSheet;
            LinkedInputPiece = inputPiece;
            _PieceSymbolOption = RalviNia.Settings.DrawingPrintPieceSymbolOption;
        }

        public OptimizedPiece(int left, int top, int right, int bottom, InputPiece inputPiece, bool isRotated, OptimizedSheet parentSheet)
        {
            // This overload passes every coordinate through ConvertRoundedUpIntToDouble, while the
            // overload above stores the ints as they are.
            Position.Width = ConvertSpecial.ConvertRoundedUpIntToDouble(right - left);
            Position.Height = ConvertSpecial.ConvertRoundedUpIntToDouble(bottom - top);
            Position.Left = ConvertSpecial.ConvertRoundedUpIntToDouble(left);
            Position.Top = ConvertSpecial.ConvertRoundedUpIntToDouble(top);
            IsRotated = isRotated;
            ParentSheet = parentSheet;
            LinkedInputPiece = inputPiece;
            _PieceSymbolOption = RalviNia.Settings.DrawingPrintPieceSymbolOption;
        }

        #endregion

        #region Properties

        public string SymbolAlphabetic
        {
            get { return _SymbolAlphabetic; }
            set { _SymbolAlphabetic = value; }
        }

        public string SymbolNumeric
        {
            get { return _SymbolNumeric; }
            set { _SymbolNumeric = value; }
        }

        public bool IsRotated
        {
            get { return _IsRotated; }
            set { _IsRotated = value; }
        }

        public InputPiece LinkedInputPiece
        {
            get { return _LinkedInputPiece; }
            set { _LinkedInputPiece = value; }
        }

        public double Area
        {
            get
            {
                // Width times height scaled by 0.000001, e.g. 2000 x 1000 gives 2.0; in square
                // metres when dimensions are in millimetres.
                return this.Position.Width * this.Position.Height * 0.000001;
            }
        }

        #endregion

        /// <summary>
        /// The symbol is taken from the argument, but the choice between numeric and alphabetic
        /// uses this instance's option.
        /// </summary>
        public string GetPieceSymbol(OptimizedPiece MyPiece)
        {
            if (_PieceSymbolOption == (int)PrintPiecesSymbolOption.Numeric)
                return MyPiece.SymbolNumeric;
            else
                return MyPiece.SymbolAlphabetic;

        }

        public override string ToString()
        {
            return Compression.StringPool.GetString(1);
        }
    }
}

using LorlaLia;

namespace Optimize
{
    /// <summary>
    /// Summary of one distinct piece size on a sheet, with how many pieces share it and the symbol
    /// they were given.
    /// </summary>
    public class UniqueDimensionPiece
    {
        private string _SymbolAlphabetic;
        private string _SymbolNumeric;
        private double _Width;
        private double _Height;
        private int _Quantity;

        /// <summary>
        /// Starts a count of one for the size of the given piece and copies its symbols.
        /// </summary>
        public UniqueDimensionPiece (OptimizedPiece piece)
        {
            Width = piece.Position.Width;
            Height = piece.Position.Height;
            Quantity = 1;
            SymbolAlphabetic = piece.SymbolAlphabetic;
            SymbolNumeric = piece.SymbolNumeric;
        }

        public UniqueDimensionPiece ()
        {
        }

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

        public double Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        public double Height
        {
            get { return _Height; }
            set { _Height = value; }
        }

        public int Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }

        /// <summary>
        /// Orientation-free view: a 300 x 500 piece and a 500 x 300 piece both give 500 here and
        /// 300 below.
        /// </summary>
        public double LargerDimension
        {
            get
            {
                if (Width > Height)
                    return Width;
                else
                    return Height;
            }
        }

        public double SmallerDimension
        {
            get
            {
                // On equal sides both properties return Height, so a square piece gives the same
                // value for each.
                if (Width < Height)
                    return Width;
                else
                    return Height;
            }
        }
    }
}

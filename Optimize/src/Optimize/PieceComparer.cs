namespace Optimize
{
    /// <summary>
    /// Three-way comparisons for List.Sort, ordering ascending by one key and then by a second key.
    /// </summary>
    public class PieceComparer
    {
        public PieceComparer ()
        {
        }

        /// <summary>
        /// Height first, then width; a 100 x 200 piece sorts before a 50 x 300 piece because its
        /// height is smaller.
        /// </summary>
        public static int CompareHeightWidth(OptimizedPiece x, OptimizedPiece y)
        {
            if (x.Position.Height > y.Position.Height)
            {
                return 1;
            }
            else if (x.Position.Height == y.Position.Height)
            {
                if (x.Position.Width > y.Position.Width)
                {
                    return 1;
                }
                else if (x.Position.Width == y.Position.Width)
                    return 0;
                else
                    return -1;
            }
            else
                return -1;
        }

        /// <summary>
        /// Compares ignoring orientation, so 300 x 500 and 500 x 300 compare equal and end up
        /// adjacent after sorting.
        /// </summary>
        public static int CompareLargerSmallerDimension(OptimizedPiece x, OptimizedPiece y)
        {
            if (x.Position.LargerDimension > y.Position.LargerDimension)
            {
                return 1;
            }
            else if (x.Position.LargerDimension == y.Position.LargerDimension)
            {
                if (x.Position.SmallerDimension > y.Position.SmallerDimension)
                {
                    return 1;
                }
                else if (x.Position.SmallerDimension == y.Position.SmallerDimension)
                    return 0;
                else
                    return -1;
            }
            else
                return -1;
        }

        /// <summary>
        /// Width first, then height.
        /// </summary>
        public static int CompareWidthHeight(OptimizedPiece x, OptimizedPiece y)
        {
            if (x.Position.Width > y.Position.Width)
            {
                return 1;
            }
            else if (x.Position.Width == y.Position.Width)
            {
                if (x.Position.Height > y.Position.Height)
                {
                    return 1;
                }
                else if (x.Position.Height == y.Position.Height)
                    return 0;
                else
                    return -1;
            }
            else
                return -1;
        }
    }
}

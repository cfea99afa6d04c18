using LorlaLiaCommon.Services;

namespace Optimize
{
    /// <summary>
    /// A requested piece: its size, how many are needed, whether it may be rotated, and a priority.
    /// </summary>
    [MappableObject]
    public class InputPiece
    {
        private string _ExternalPieceID;
        private double _Width;
        private double _Height;
        private int _Quantity;
        private bool _CanRotate;
        private int _Priority;

        #region Constructors

        public InputPiece ()
        {
            // Defaults are empty ID, zero size and quantity, no rotation, and priority 0.
            ExternalPieceID = "";
            Width = 0.0;
            Height = 0.0;
            Quantity = 0;
            CanRotate = false;
            Priority = 0;
        }

        /// <summary>
        /// Takes int sizes but stores them as double; note the argument order puts quantity before
        /// priority and canRotate last.
        /// </summary>
        public InputPiece (string externalPieceID, int width, int height, int quantity, int priority, bool canRotate)
        {
            ExternalPieceID = externalPieceID;
            Width = width;
            Height = height;
            Quantity = quantity;
            CanRotate = canRotate;
            Priority = priority;
        }

        #endregion

        #region Properties

        public string ExternalPieceID
        {
            get { return _ExternalPieceID; }
            set { _ExternalPieceID = value; }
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

        public bool CanRotate
        {
            get { return _CanRotate; }
            set { _CanRotate = value; }
        }

        public int Priority
        {
            get { return _Priority; }
            set { _Priority = value; }
        }

        #endregion
    }
}

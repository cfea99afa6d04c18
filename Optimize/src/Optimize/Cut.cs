using System;

namespace Optimize
{
    /// <summary>
    /// A cut line between a top point and a bottom point, with the cut's thickness.
    /// </summary>
    public class Cut
    {
        double _topX = 0, _topY = 0, _bottomX = 0, _bottomY = 0, _thick = 0;

        /// <summary>
        /// Thick arrives as an int and is stored as a double. The assignment order has no effect.
        /// </summary>
        public Cut(double tx, double ty, double bx, double by, int thick)
        {
            TopX = tx;
            TopY = ty;
            BottomY = by;
            BottomX = bx;
            Thick = thick;
        }

        public double TopX
        {
            get
            {
                return _topX;
            }
            set
            {
                _topX = value;
            }
        }
        
        public double TopY
        {
            get
            {
                return _topY;
            }
            set
            {
                _topY = value;
            }
        }

        public double BottomX
        {
            get
            {
                return _bottomX;
            }
            set
            {
                _bottomX = value;
            }
        }

        public double BottomY
        {
            get
            {
                return _bottomY;
            }
            set
            {
                _bottomY = value;
            }
        }

        public double Thick
        {
            get
            {
                return _thick;
            }
            set
            {
                _thick = value;
            }
        }

        /// <summary>
        /// Adds the X and Y spans. A horizontal or vertical line gives its true length. A diagonal
        /// line gives the sum of both spans, so (0,0)-(3,4) gives 7.
        /// </summary>
        public double Length
        {
            get
            {
                double dblLength = 0;

                // Calculate if the line is horizontal
                if (this.TopX != this.BottomX)
                {
                    dblLength += Math.Abs(this.TopX - this.BottomX);
                }

                // Calculate if the line is vertical
                if (this.TopY != this.BottomY)
                {
                    dblLength += Math.Abs(this.TopY - this.BottomY);
                }

                return dblLength;
            }
        }
    }
}

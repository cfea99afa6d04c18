namespace Optimize
{
    /// <summary>
    /// Rectangle in sheet units; Left and Top place the part, and Width and Height are its size.
    /// All four start at zero.
    /// </summary>
    public class optPosition
    {
        double _left = 0, _top = 0, _width = 0, _height = 0;

        public double Left { get { return _left; } set { _left = value; } }

        public double Top { get{ return _top;} set { _top = value; } }

        public double Width { get { return _width; } set { _width = value; } }

        public double Height { get { return _height; } set { _height = value; } }

        /// <summary>
        /// The larger of Width and Height. When they are equal, Height is returned, which has the
        /// same value.
        /// </summary>
        public double LargerDimension {
            get
            {
                double dblLarger = this.Width;

                if (dblLarger > this.Height)
                {
                    //nothing
                }
                else
                {
                    dblLarger = this.Height;
                }

                return dblLarger;
            }
        }

        /// <summary>
        /// The smaller of Width and Height. When they are equal, Height is returned. For 600 x 400
        /// this gives 400.
        /// </summary>
        public double SmallerDimension
        {
            get
            {
                double dblSmaller = this.Width;

                if (dblSmaller < this.Height)
                {
                    //nothing
                }
                else
                {
                    dblSmaller = this.Height;
                }

                return dblSmaller;
            }
        }

        /// <summary>
        /// Writes "Left,Top,Width,Height" using current-culture number formatting, so the decimal
        /// separator follows the machine's culture.
        /// </summary>
        public override string ToString()
        {
            string strTemp = "";

            strTemp = this.Left.ToString() + "," + this.Top.ToString() + "," + this.Width.ToString() + "," + this.Height.ToString();

            return strTemp;
        }
        /// <summary>
        /// Gives the same result as LargerDimension.
        /// </summary>
        public double LargestDimension
        {
            get
            {
                double dblLarger = this.Width;

                if (dblLarger > this.Height)
                {
                    //nothing
                }
                else
                {
                    dblLarger = this.Height;
                }

                return dblLarger;
            }
        }

        /// <summary>
        /// Gives the same result as SmallerDimension.
        /// </summary>
        public double SmallestDimension
        {
            get
            {
                double dblSmaller = this.Width;

                if (dblSmaller < this.Height)
                {
                    //nothing
                }
                else
                {
                    dblSmaller = this.Height;
                }

                return dblSmaller;
            }
        }
    }


}

using System.Collections.Generic;

namespace Optimize
{
    /// <summary>
    /// Groups sheets that share a layout description under a display name.
    /// </summary>
    public class SheetTemplate
    {
        public List<OptimizedSheet> OptimizedSheets;
        private string _LayoutDescription;
        private string _Name;

        public SheetTemplate ()
        {
            this.OptimizedSheets = new List<OptimizedSheet>();
        }

        public string LayoutDescription
        {
            get { return _LayoutDescription; }
            set { _LayoutDescription = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// The name is what is shown when the template is displayed as text.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}

namespace Optimize
{
    /// <summary>
    /// Sheet size and grain are static, so every instance and caller shares one set of values.
    /// Setting them anywhere changes them for all.
    /// </summary>
    public class OptimizeSettings
    {
        static double _sheetHeight = 0, _sheetWidth = 0;
        static bool _sheetGrain = false;

        /// <summary>
        /// Holds no per-instance state.
        /// </summary>
        public OptimizeSettings()
        {
        }

        public static double SheetHeight
        {
            get
            {
                return _sheetHeight;
            }
            set
            {
                _sheetHeight = value;
            }
        }
        
        public static double SheetWidth
        {
            get
            {
                return _sheetWidth;
            }
            set
            {
                _sheetWidth = value;
            }
        }

        public static bool SheetGrain
        {
            get
            {
                return _sheetGrain;
            }
            set
            {
                _sheetGrain = value;
            }
        }
    }
}

using System.Collections.Generic;
using System.Windows.Media;
using System.Globalization;

namespace LorlaLiaCommon.Parsers.Colour
{
    /// <summary>
    /// Hex colours are eight digits in AARRGGBB order, alpha first, with an optional leading '#'.
    /// </summary>
    public class ColourParsers
    {
        public ColourParsers()
        {
        }

        /// <summary>
        /// Converts a string hex value to an RGBa color
        /// </summary>
        public static Color ColourFromHex(string hex)
        {
            return ColourFromHex(hex, Colors.Black);
        }

        /// <summary>
        /// Converts a string hex value to an RGBa color
        /// </summary>
        public static Color ColourFromHex(string hex, Color defaultColour)
        {

            // A lone "#" is kept and then fails the length check.
            if (hex.Length > 1 && hex[0] == '#')
                hex = hex.Remove(0, 1);

            // Six-digit RGB text is not accepted. It returns the default rather than assuming an
            // opaque colour.
            if (hex.Length != 8)
                return defaultColour;

            byte[] args = new byte[4];

            // Any non-hex pair returns the default instead of throwing.
            try                             
            {                                 
                // a = 1                                 
                args[0] = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);                                 
                // r = 2                                 
                args[1] = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber); 
                // g = 3                                 
                args[2] = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);                                 
                // b = 4                                 
                args[3] = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);                             
            }                             
            catch             
            {                                 
                return defaultColour;             
            }              
            return Color.FromArgb(args[0], args[1], args[2], args[3]);         
        } 

        /// <summary>
        /// Converts a rgba structure to a string hex pattern
        /// </summary>
        public static string HexFromColour(Color colour)
        {
            // Each channel is padded to two lowercase digits with no '#', so the output is always
            // eight characters and reads back through ColourFromHex. Opaque red gives "ffff0000".
            string hex = string.Empty;
            if (colour.A < 0x10)
                hex += '0';
            hex += colour.A.ToString("x");
            if (colour.R < 0x10)
                hex += '0';
            hex += colour.R.ToString("x");
            if (colour.G < 0x10)
                hex += '0';
            hex += colour.G.ToString("x");
            if (colour.B < 0x10)
                hex += '0';
            hex += colour.B.ToString("x");
            return hex;
        }

    }
}

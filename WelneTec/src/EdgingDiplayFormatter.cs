/*
 * Builds a short text label for a piece's four edging materials by joining their display names
 * with "x" in the order width 1, width 2, length 1, length 2. Format picks the builder from an
 * integer code, and each name comes from GetMaterialDisplayName, which maps a missing or
 * placeholder material to "(None)".
 */
using System;
using LorlaLiaCommon.Measurements;
using WelneTec.Interfaces;

namespace WelneTec
{
    public class EdgingDiplayFormatter
    {
        static bool EdgingIsNoMaterial(IEdgingMaterial eMat)
        {
            // A null material is treated like the two shared placeholder materials, so callers get
            // "(None)" rather than a null dereference.
            if (eMat == null) return true;
            if (eMat == EdgingMaterial.NoneMaterial) return true;
            if (eMat == EdgingMaterial.BlankMaterial) return true;

            return false;
        }

        static string GetMaterialDisplayName(IEdgingMaterial eMat)
        {
            if (EdgingIsNoMaterial(eMat))
            {
                return "(None)";
            }
            // ShortName wins if it has any non-whitespace character, and it is returned untrimmed;
            // a blank or whitespace-only ShortName falls back to Name.
            if (eMat.ShortName.Trim().Length > 0) return eMat.ShortName;
            return eMat.Name;
        }

        /// <summary>
        /// Example: width 1 "ABS", width 2 none, length 1 "PVC", length 2 null gives
        /// "ABSx(None)xPVCx(None)".
        /// </summary>
        static string EdgingMaterialsFormat_Full(IEdgingMaterial edgeLength1, IEdgingMaterial edgeLength2, IEdgingMaterial edgeWidth1, IEdgingMaterial edgeWidth2, double height, double width)
        {
            string r = "";
            r += GetMaterialDisplayName(edgeWidth1) + "x";
            r += GetMaterialDisplayName(edgeWidth2) + "x";
            r += GetMaterialDisplayName(edgeLength1) + "x";
            r += GetMaterialDisplayName(edgeLength2);
            return r;
        }

        static string EdgingMaterialsFormat_Display(IEdgingMaterial edgeLength1, IEdgingMaterial edgeLength2, IEdgingMaterial edgeWidth1, IEdgingMaterial edgeWidth2, double height, double width)
        {
            string r = "";
            r += GetMaterialDisplayName(edgeWidth1) + "x";
            r += GetMaterialDisplayName(edgeWidth2) + "x";
            r += GetMaterialDisplayName(edgeLength1) + "x";
            r += GetMaterialDisplayName(edgeLength2);
            throw new Exception("Unabled to format edging for display, unknown edging configuration");
        }

        public static string Format(IEdgingMaterial edgeLength1, IEdgingMaterial edgeLength2, IEdgingMaterial edgeWidth1, IEdgingMaterial edgeWidth2, double height, double width, int format)
        {
            switch (format)
            {
                case 1:
                    return EdgingMaterialsFormat_Display(edgeLength1, edgeLength2, edgeWidth1, edgeWidth2, height, width);
                // Every code other than 1, including 0 and negative values, produces the full
                // label.
                default:
                    return EdgingMaterialsFormat_Full(edgeLength1, edgeLength2, edgeWidth1, edgeWidth2, height, width);
            }
        }
    }
}

/*
 * Contract for exporting a list of sheet materials to an output destination.
 */
using System.Collections.Generic;
using WelneTec.Interfaces;

namespace WelneTec.Export.Materials
{
    public interface ISheetMaterialsWriter
    {
        void WriteMaterials(List<ISheetMaterial> materials);
    }
}

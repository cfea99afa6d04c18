/*
 * Contract for exporting a list of edging materials to an output destination.
 */
using System.Collections.Generic;
using WelneTec.Interfaces;

namespace WelneTec.Export.Materials
{
    public interface IEdgingMaterialsWriter
    {
        void WriteMaterials(List<IEdgingMaterial> materials);
    }
}

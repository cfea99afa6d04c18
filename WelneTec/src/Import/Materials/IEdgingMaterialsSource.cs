/*
 * Contract for reading edging materials from an import source into a list.
 */
using System.Collections.Generic;
using WelneTec.Interfaces;

namespace WelneTec.Import.Materials
{
    public interface IEdgingMaterialsSource
    {     
        List<IEdgingMaterial> GetMaterials();
    }
}

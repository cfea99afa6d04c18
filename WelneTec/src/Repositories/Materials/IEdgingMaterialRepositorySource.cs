/*
 * Storage contract that loads and saves the edging materials as one whole sequence per call.
 */
using System.Collections.Generic;
using WelneTec.Interfaces;

namespace WelneTec.Repositories.Materials
{
    public interface IEdgingMaterialRepositorySource
    {
        IEnumerable<IEdgingMaterial> Load();
        
		void Save(IEnumerable<IEdgingMaterial> edgingMaterials);


    }
}

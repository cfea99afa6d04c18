/*
 * Passes edging material loads and saves straight through to the source given at construction,
 * with no caching or conversion. Load returns exactly the sequence the source returns, and Save
 * hands the caller's sequence on unchanged.
 */
namespace WelneTec.Repositories.Materials
{
    using System.Collections.Generic;
    using WelneTec.Interfaces;

    public class EdgingMaterialRepository
    {
        private IEdgingMaterialRepositorySource _edgingMaterialRepositorySource;

        public EdgingMaterialRepository(IEdgingMaterialRepositorySource edgingMaterialRepositorySource) 
        {
            _edgingMaterialRepositorySource = edgingMaterialRepositorySource;
        }

        public void Save(IEnumerable<IEdgingMaterial> edgingMaterials)
        {
            _edgingMaterialRepositorySource.Save(edgingMaterials);
        }

        public IEnumerable<IEdgingMaterial> Load()
        {
            return _edgingMaterialRepositorySource.Load();
        }
    }
}

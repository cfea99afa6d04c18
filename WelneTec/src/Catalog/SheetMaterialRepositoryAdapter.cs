/*
 * Wraps a sheet-material repository source and forwards each Save and Load call to it unchanged,
 * so catalog code does not depend on how or where sheet materials are stored.
 */
using System.Collections.Generic;
using WelneTec.Repositories.Materials;

namespace Catalog
{
    internal class SheetMaterialRepositoryAdapter
    {
        ISheetMaterialRepositorySource internalSource;
        public SheetMaterialRepositoryAdapter(ISheetMaterialRepositorySource SheetMaterialRepositorySource)
        {
            internalSource = SheetMaterialRepositorySource;
        }

       
  
        public void Save(IEnumerable<WelneTec.Interfaces.ISheetMaterial> SheetMaterials)
        {
            internalSource.Save(SheetMaterials);
        }

        public IEnumerable<WelneTec.Interfaces.ISheetMaterial> Load()
        {
            return internalSource.Load();
        }
    }
}

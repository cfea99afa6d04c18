/*
 * Storage contract that loads and saves the sheet materials as one whole sequence per call.
 */
using System.Collections.Generic;
using WelneTec.Interfaces;

namespace WelneTec.Repositories.Materials
{
    public interface ISheetMaterialRepositorySource
    {
        IEnumerable<ISheetMaterial> Load();

        void Save(IEnumerable<ISheetMaterial> sheetMaterials);
    }
}

/*
 * Merges edging materials from a source into the shared EdgingMaterials.Current collection,
 * replacing entries that match and adding the rest. Each incoming material is matched first by
 * import code, then by name, and keeps the UID of the entry it replaces.
 */
using WelneTec.Interfaces;

namespace WelneTec.Import.Materials
{
    public class EdgingMaterialsImporter
    {
        IEdgingMaterialsSource _source;
        public EdgingMaterialsImporter(IEdgingMaterialsSource edgingMaterialsSource)
        {
            _source = edgingMaterialsSource;
        }

        public void Import()
        {
            foreach (IEdgingMaterial m in _source.GetMaterials())
            {
                string uid = "";

                // Without an import code the name is the only key. An empty string from either
                // lookup means no match was found.
                if (string.IsNullOrWhiteSpace(m.ImportCode))
                    uid = EdgingMaterials.Current.GetUIDByMaterialName(m.Name);
                else
                {
                    //1.) Look for material by code import code;
                    //2.) look for material import by name
                    uid = EdgingMaterials.Current.GetUIDByMaterialImportCode(m.ImportCode);
                    if (uid == "")
                        uid = EdgingMaterials.Current.GetUIDByMaterialName(m.Name);
                }

                if (uid != "")
                {
                    // newM refers to the source object itself, so setting UID changes m before it
                    // overwrites the existing entry.
                    var newM = m;
                    newM.UID = uid;
                    EdgingMaterials.Current[uid] = newM;
                }
                else
                {
                    IEdgingMaterial newM = new EdgingMaterial();
                    newM = m;
                    // Unmatched materials get a fresh UID and are added as new entries.
                    newM.UID = EdgingMaterial.NewUID();
                    EdgingMaterials.Current.Add(newM.UID, newM);
                }
            }
        }
    }
}

using WelneTec.Interfaces;

namespace WelneTec.Import.Materials
{
    /// <summary>
    /// Imports sheet materials from a source to the given repository.
    /// </summary>
    public class SheetMaterialsImporter
    {
        
        private ISheetMaterialsSource source;

        /// <summary>
        /// Constructs a new instance of the <see cref="SheetMaterialsImporter"/> class.
        /// </summary>
        /// <param name="sheetMaterialsSource">The object providing materials.</param>
        public SheetMaterialsImporter(ISheetMaterialsSource sheetMaterialsSource)
        {
            this.source = sheetMaterialsSource;
        }

        /// <summary>
        /// Performs the material import.
        /// </summary>
        public void Import()
        {
            // Each source item is either merged into an existing material or added under a new
            // UID.
            foreach (ISheetMaterial importedItem in this.source.GetMaterials())
            {
                string UIDOfExistingItem = "";

                // With no import code, matching is by name only; with one, the code is tried first
                // and the name is the fallback.
                if (string.IsNullOrWhiteSpace(importedItem.ImportCode))
                {
                    UIDOfExistingItem = SheetMaterials.Current.GetUIDByMaterialName(importedItem.Name);
                }
                else
                {
                    UIDOfExistingItem = SheetMaterials.Current.GetUIDByMaterialImportCode(importedItem.ImportCode);
                    if (UIDOfExistingItem == "") UIDOfExistingItem = SheetMaterials.Current.GetUIDByMaterialName(importedItem.Name);
                }
                
                
                // An empty UID means no match, so the item falls through to be added.
                if (UIDOfExistingItem != "")
                {
                    // edit the item in the db
                    ISheetMaterial existingItem = importedItem;
                    // The imported object itself replaces the stored entry under the matched key,
                    // keeping its UID so references stay valid.
                    existingItem.UID = UIDOfExistingItem;
                    SheetMaterials.Current[UIDOfExistingItem] = existingItem;
                    continue;
                }
                
                
                ISheetMaterial item = new SheetMaterial();
                // The new SheetMaterial is dropped at once: the imported object is what gets
                // stored, under a fresh UID.
                item = importedItem;
                item.UID = SheetMaterial.NewUID();
                SheetMaterials.Current.Add(item.UID, item);
            }

        }
        
        
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using WelneTec.Interfaces;
using WelneTec.Repositories.Materials;
using LorlaLiaCommon.Collections;
using Catalog;

namespace WelneTec
{
    /// <summary>
    /// This is the only class that should access the sheet material repository directly
    /// </summary>
    public class SheetMaterials : ObservableDictionary<string, ISheetMaterial> 
    {
        /// <summary>
        /// The XML catalogue lives under CommonApplicationData, so every user of the machine shares
        /// it.
        /// </summary>
        string _filePathName;

        /// <summary>
        /// Created eagerly when the type first loads; Load must still be called before it holds any
        /// data.
        /// </summary>
        private static SheetMaterials _current = new SheetMaterials();

        public SheetMaterials()
        {
            _filePathName = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"LorlaLia32\SheetMaterials.xml");
        }

        /// <summary>
        /// Clears all the current materials data and loads materials from source into collection
        /// </summary>
        public void Load()
        {
            // Clearing first means a failed load leaves the catalogue empty rather than partly
            // stale.
            this.Clear();
            ISheetMaterialRepositorySource _repSource = new XmlFileSheetRepositorySource(this._filePathName);
            var _sheetMaterialRepository = new SheetMaterialRepositoryAdapter(_repSource);
            foreach (ISheetMaterial m in _sheetMaterialRepository.Load())
            {
                // Add throws on a duplicate UID in the file.
                this.Add(m.UID, m);
            }
        }

        /// <summary>
        /// Saves the current Materials in memory
        /// </summary>
        public void Save()
        {
            ISheetMaterialRepositorySource _repSource = new XmlFileSheetRepositorySource(this._filePathName);
            var _sheetMaterialRepository = new SheetMaterialRepositoryAdapter(_repSource);

            // The snapshot is copied into a list so the repository receives a plain List.
            List<ISheetMaterial> _rMaterials = new List<ISheetMaterial>();
            foreach (ISheetMaterial m in this.Values)
            {
                _rMaterials.Add(m);
            }

            _sheetMaterialRepository.Save(_rMaterials);
        }

        /// <summary>
        /// A Singleton Instance of the SheetMaterials for use in the whole system.
        /// </summary>
        public static SheetMaterials Current
        {
            get
            {
                return _current;
            }
        }

        /// <summary>
        /// Returns the name of the SheetMaterial by the UID
        /// </summary>
        /// <param name="UID"></param>
        /// <returns></returns>
        public string GetMaterialNameByUID(string UID)
        {
            ISheetMaterial m;
            // Unknown UIDs yield the "Please Select" placeholder name instead of an error.
            if (this.TryGetValue(UID, out m))
                return m.Name;
            else
                return SheetMaterial.PleaseSelectMaterial.Name;

        }

        /// <summary>
        /// Gets a Material by its UID. 
        /// 1.)Checks to see if UID is in the database  yes: returns Material
        /// 2.)   If not returns BlankMaterial
        /// </summary>
        /// <param name="UID"></param>
        /// <returns></returns>
        public ISheetMaterial GetMaterialByUID(string UID)
        {
            ISheetMaterial m;
            if (this.TryGetValue(UID, out m))
                return m;
            return SheetMaterial.BlankMaterial;
        }

        /// <summary>
        /// Gets a Material by its UID, falling back to a lookup by name.
        /// </summary>
        /// <param name="UID">UID of the Material Record to search for.</param>
        /// <param name="MaterialNameFallBack">If no match for UID if found then this material will be used to look up the material by name.</param>
        /// <param name="MissingSheetMaterials">each distinct material name that isn't found is added once to the dictionary</param>
        /// <returns></returns>
        public ISheetMaterial GetMaterialByUID(string UID, string MaterialNameFallBack, ref Dictionary<string, string> MissingSheetMaterials)
        {
            // A blank UID is recorded once under the lowercase "Please Select" key, with the blank
            // UID as its value.
            if (UID.Trim() == "")
            {
                string val;
                if (!MissingSheetMaterials.TryGetValue(SheetMaterial.PleaseSelectMaterial.Name.ToLower(), out val))
                    MissingSheetMaterials.Add(SheetMaterial.PleaseSelectMaterial.Name.ToLower(), UID);

                //return a blank material for UID
                return SheetMaterial.BlankMaterial;
            }

            else
            {
                // This relies on BlankMaterial being one shared instance, compared by reference.
                if (this.GetMaterialByUID(UID) != SheetMaterial.BlankMaterial)
                    return this[UID];
                else
                {
                    //try and look material by name
                    var sM = this.GetUIDByMaterialName(MaterialNameFallBack);
                    if (sM != "")
                        return this[sM];
                    else
                    {
                        string val;
                        // Keys are lowercased, so names differing only in case are recorded once;
                        // the first UID seen is kept.
                        if (!MissingSheetMaterials.TryGetValue(MaterialNameFallBack.ToLower(), out val))
                            MissingSheetMaterials.Add(MaterialNameFallBack.ToLower(), UID);

                        return SheetMaterial.BlankMaterial;
                    }
                }
            }
        }

        /// <summary>
        /// Looks through SheetMaterials and returns UID of the first match for the material name given
        /// </summary>
        /// <param name="MaterialName"></param>
        /// <returns></returns>
        public string GetUIDByMaterialName(string MaterialName)
        {
            // The comparison ignores case via ToUpper; when several materials share a name, which
            // one is first depends on dictionary enumeration order.
            var uids = from p in Values
                      where p.Name.ToUpper() == MaterialName.ToUpper()
                      select p.UID;

            var uid = uids.FirstOrDefault();

            // A miss returns "" and never null, so callers test against "".
            return uid != null ? uid : "";
        }

        /// <summary>
        /// Looks through SheetMaterials and returns UID of the first match for the material import code given
        /// </summary>
        /// <param name="MaterialImportCode"></param>
        /// <returns></returns>
        public string GetUIDByMaterialImportCode(string MaterialImportCode)
        {
            // Every material needs a non-null ImportCode or this throws.
            var uids = from p in Values
                      where p.ImportCode.ToUpper() == MaterialImportCode.ToUpper()
                      select p.UID;

            var uid = uids.FirstOrDefault();

            return uid != null ? uid : "";
        }

        /// <summary>
        /// Returns a SheetMaterial by name.  If match isn't found creates a new material whose UID is the value
        /// stored for its name in MissingSheetMaterials.
        /// Material is added to MissingSheetMaterials so it can be displayed in a MessageBox later
        /// </summary>
        /// <param name="NaterialName"></param>
        /// <param name="MissingSheetMaterials"></param>
        /// <returns></returns>
        public ISheetMaterial GetMaterialByName(string NaterialName, ref Dictionary<string, string> MissingSheetMaterials)
        {
            //check for "Please Select" first
            if (NaterialName.Trim() == "")
            {
                //check dictionary to see if we've already added material name to dictionary
                string val;
                // A blank name is treated as "Please Select" and shares a single missing-list
                // entry.
                if (!MissingSheetMaterials.TryGetValue(SheetMaterial.PleaseSelectMaterial.Name.ToLower(), out val))
                {
                    //if not we'll assign it a uid count of total missing materials
                    val = MissingSheetMaterials.Count.ToString();
                    // The stored value is the count before adding, so placeholder UIDs run "0",
                    // "1", "2" in order of first miss.
                    MissingSheetMaterials.Add(SheetMaterial.PleaseSelectMaterial.Name.ToLower(), val);
                }

                //the new material gets the UID stored for "Please Select" in MissingSheetMaterials
                return new SheetMaterial() { UID = val };

            }
            else
            {
                //try to find material by name
                var sS = SheetMaterials.Current.GetUIDByMaterialName(NaterialName);
                // A name match returns the catalogue instance, not a copy.
                if (sS != "")
                {
                    //we found a match to return name match (we don't care about UIDs since we import by name only)
                    return SheetMaterials.Current[sS];
                }
                else
                {
                    //no name match

                    //check dictionary to see if we've already added material name to dictionary
                    string val;
                    // A repeated missing name reuses its earlier placeholder UID, so every
                    // reference to that name gets the same UID.
                    if (!MissingSheetMaterials.TryGetValue(NaterialName.ToLower(), out val))
                    {
                        //if not we'll assign it a uid count of total missing materials
                        val = MissingSheetMaterials.Count.ToString();
                        // For example, with two names already missing, a third new name gets UID
                        // "2".
                        MissingSheetMaterials.Add(NaterialName.ToLower(), val);
                    }
                    
                    //the new material gets the UID stored for this name in MissingSheetMaterials
                    return new SheetMaterial() { UID = val };
                }
            }
        }
    }
}

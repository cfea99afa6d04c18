/*
 * Keeps edging materials in a dictionary keyed by UID, loads them from an XML file in the common
 * application data folder and writes them back, and resolves UIDs, names and import codes to
 * materials. Load clears the dictionary and adds each material the repository returns. Save builds
 * a repository over the same path and passes it the current values. Lookups fall back to the
 * shared None and Blank materials, and two of them record unmatched names in a caller's dictionary
 * keyed by lower-cased name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace WelneTec
{
    public class EdgingMaterials : LorlaLiaCommon.Collections.ObservableDictionary<string, Interfaces.IEdgingMaterial>
    {
        private string FilePath;

        /// <summary>
        /// The shared instance starts empty; the constructor does not call Load, so Current has no
        /// entries until a caller loads it.
        /// </summary>
        private static EdgingMaterials instance = new EdgingMaterials();

        public EdgingMaterials()
        {
            FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EdgingMaterials.xml");
        }

        /// <summary>
        /// Loads the EdgingMaterials from the Xml file
        /// </summary>
        public void Load()
        {
            // Clearing first means a reload replaces the contents instead of adding to them.
            this.Clear();
            Repositories.Materials.XmlFileEdgingRepositorySource MaterialRepositorySource = new WelneTec.Repositories.Materials.XmlFileEdgingRepositorySource(FilePath);
            Repositories.Materials.EdgingMaterialRepository MaterialRepository = new Repositories.Materials.EdgingMaterialRepository(MaterialRepositorySource);

            foreach (Interfaces.IEdgingMaterial mat in MaterialRepository.Load())
            {
                this.Add(mat.UID, mat);
            }
        }
        /// <summary>
        /// Saves the Current EdgingMaterialList to an XmlFile
        /// </summary>
        public void Save()
        {
            Repositories.Materials.XmlFileEdgingRepositorySource MaterialRepositorySource = new WelneTec.Repositories.Materials.XmlFileEdgingRepositorySource(FilePath);
            Repositories.Materials.EdgingMaterialRepository MaterialRepository = new Repositories.Materials.EdgingMaterialRepository(MaterialRepositorySource);

            List<Interfaces.IEdgingMaterial> EMs = new List<Interfaces.IEdgingMaterial>();
            foreach (Interfaces.IEdgingMaterial EM in Values)
            {
                EMs.Add(EM);
            }
            MaterialRepository.Save(EMs);
        }

        #region Helpers 
        public string GetMaterialNameByUID(string UID)
        {
            // The None UID is checked before the dictionary, so it resolves without being stored;
            // an unknown UID gives the Blank name rather than null.
            if (UID == WelneTec.EdgingMaterial.NoneMaterial.UID)
                return WelneTec.EdgingMaterial.NoneMaterial.Name;
            else if (this.TryGetValue(UID, out Interfaces.IEdgingMaterial EM))
                return EM.Name;
            else
                return WelneTec.EdgingMaterial.BlankMaterial.Name;
        }

        public Interfaces.IEdgingMaterial GetMaterialByUID(string UID)
        {
            if (UID == EdgingMaterial.NoneMaterial.UID)
                return EdgingMaterial.NoneMaterial;
            else if (this.TryGetValue(UID, out Interfaces.IEdgingMaterial EM))
                return EM;
            else
                return EdgingMaterial.BlankMaterial;
        }
        /// <summary>
        /// Returns None when either the UID or the fallback name (in any case) is None. Otherwise
        /// it tries the UID, then the name. When both miss, it returns Blank and records the name:
        /// an unknown UID "x" with the unmatched name "Oak" adds "oak" -&gt; "x".
        /// </summary>
        public Interfaces.IEdgingMaterial GetMaterialByUID(string UID, string MaterialNameFallBack, ref Dictionary<string, string> MissingEdgingMaterials)
        {
            Interfaces.IEdgingMaterial EM = new EdgingMaterial();
            if(UID == EdgingMaterial.NoneMaterial.UID || MaterialNameFallBack.ToLower() == EdgingMaterial.NoneMaterial.Name.ToLower())
                EM = EdgingMaterial.NoneMaterial;
            else if (GetMaterialByUID(UID) != EdgingMaterial.BlankMaterial)
                EM = this[UID];
            else
            {
                string id = this.GetUIDByMaterialName(MaterialNameFallBack);
                if (id != "")
                    EM = this[id];
                else
                {
                    // Only the first UID seen for a name is kept.
                    if (!MissingEdgingMaterials.TryGetValue(MaterialNameFallBack.ToLower(), out string newid))
                        MissingEdgingMaterials.Add(MaterialNameFallBack.ToLower(), UID);
                    EM = EdgingMaterial.BlankMaterial;
                }
            }
            return EM;
        }

        public string GetUIDByMaterialName(string MaterialName)
        {
            // Both sides are upper-cased and trimmed, so " oak " matches "OAK"; with several
            // matches the first in Values order wins.
            string id = (from p in this.Values where p.Name.ToUpper().Trim() == MaterialName.ToUpper().Trim() select p.UID).FirstOrDefault();
            // An empty string, not null, means no match, and callers test against "".
            if (id != null)
                return id;
            else
                return "";
        }

        public string GetUIDByMaterialImportCode(string MaterialImportCode)
        {
            // Unlike names, import codes are not trimmed.
            string id = (from p in this.Values where p.ImportCode.ToUpper() == MaterialImportCode.ToUpper() select p.UID).FirstOrDefault();
            if (id != null)
                return id;
            else
                return "";
        }

        /// <summary>
        /// Empty, whitespace-only and None names give None. Other names are looked up in Current
        /// rather than in this instance.
        /// </summary>
        public Interfaces.IEdgingMaterial GetMaterialByName(string MaterialName, ref Dictionary<string, string> MissingEdgingMaterials)
        {
            Interfaces.IEdgingMaterial EM;
            if (MaterialName.Trim() == "" || MaterialName.ToLower() == WelneTec.EdgingMaterial.NoneMaterial.Name.ToLower())
                EM = EdgingMaterial.NoneMaterial;
            else
            {
                //For now, we only look in the current set of edging materials (EdgingMaterials.Current)
                string id = EdgingMaterials.Current.GetUIDByMaterialName(MaterialName);
                if(id != "")
                    EM =  EdgingMaterials.Current[id];
                else
                {
                    if (!MissingEdgingMaterials.TryGetValue(MaterialName.ToLower(), out string newid))
                    {
                        // A new name gets the count as its id, so with two names already recorded,
                        // "Walnut" gets "2". A repeated name reuses its id.
                        newid = MissingEdgingMaterials.Count.ToString();
                        MissingEdgingMaterials.Add(MaterialName.ToLower(), newid);
                    }
                    EM = new EdgingMaterial() { UID = newid };
                }
            }
            return EM;
        }

        #endregion

        /// <summary>
        /// Provides access to the current shared instance of EdgingMaterials
        /// </summary>
        public static EdgingMaterials Current { get { return instance; } }
    }
}

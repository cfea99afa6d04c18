/*
 * Holds autocomplete entries in a dictionary keyed by lowercased text and persists them to an XML
 * file whose path is fixed at construction. Callers use the shared static instance or their own,
 * call Load to replace the contents from the file, add entries with Add(string), and call Save to
 * write every value back. Load and Save turn any exception into a false return instead of
 * throwing.
 */
namespace WelneTec
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using LorlaLiaCommon.Collections;
    using WelneTec.Interfaces;
    using WelneTec.Repositories.AutoComplete;

    public class AutoCompleteItems : ObservableDictionary<string, IAutoCompleteItem>
    {
        /// <summary>
        /// Created when the type is first used; the file lives in the machine-wide
        /// CommonApplicationData folder under a file name taken from resources.
        /// </summary>
        private static AutoCompleteItems _pieceNameAutoCompletes
            = new AutoCompleteItems(
                Path.Combine(
                     Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                              Properties.Resources.AutoCompleteFileName));

        string _path;

        public AutoCompleteItems(string path)
        {
            _path = path;
        }

        public static AutoCompleteItems PieceNameAutoCompletes
        {
            get
            {
                return _pieceNameAutoCompletes;
            }
        }
        
        public void Add(string data) 
        {
            IAutoCompleteItem existingValue;

            // Keys are lowercased, so adding "Oak" and then "OAK" keeps one entry whose Data is
            // "Oak"; the first casing wins and later duplicates are ignored.
            if (!this.TryGetValue(data.ToLower(), out existingValue))
                this.Add(data.ToLower(), new AutoCompleteItem { Data = data });
        }

        public bool Load()
        {
            try
            {
                // Clearing happens before reading, so if the read fails the dictionary is left
                // empty or partly filled, and the method returns false.
                this.Clear();

                XmlAutoCompleteItemsRepositorySource s =
                    new XmlAutoCompleteItemsRepositorySource(_path);

                AutoCompleteItemsRepository repo = new AutoCompleteItemsRepository(s);

                foreach (IAutoCompleteItem a in repo.Load())
                    this.Add(a.Data.ToLower(), a);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool Save()
        {
            try
            {
                XmlAutoCompleteItemsRepositorySource s =
                    new XmlAutoCompleteItemsRepositorySource(_path);

                AutoCompleteItemsRepository repo = new AutoCompleteItemsRepository(s);

                // The values are copied into a list first so the repository gets a plain list
                // rather than the dictionary's value collection.
                List<IAutoCompleteItem> autos = new List<IAutoCompleteItem>();

                foreach (IAutoCompleteItem a in this.Values)
                    autos.Add(a);

                repo.Save(autos);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}

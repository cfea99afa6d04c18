/*
 * Keeps one shared, observable set of dash patterns keyed by UID and moves it to and from an XML
 * file under the common application data folder. Load and LoadOrCreateDefault each clear the set,
 * build an XML source and repository for that file, and add every loaded pattern under its UID.
 * LoadOrCreateDefault also seeds and saves five patterns when the file yields none. Save hands the
 * current values back through the same repository. Callers reach the set through Current, which
 * stays empty until one of the load methods runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LorlaLiaCommon.Collections;
using WelneTec.Repositories.DashPatterns;
using WelneTec.Interfaces;

namespace WelneTec
{
    public class DashPatterns : LorlaLiaCommon.Collections.ObservableDictionary<string, Interfaces.IDashPattern>
    {
        #region Members
        /// <summary>
        /// Full path of the pattern file, fixed in the constructor; Load, LoadOrCreateDefault and
        /// Save all read and write this same file.
        /// </summary>
        private string _filename;
        #endregion

        #region Initializers
        public DashPatterns()
        {
            _filename = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Bellanor Design",
                "Dash Patterns.xml"); 
        }
        #endregion

        #region Load / Save
        public void Load()
        {
            // Clearing first makes a reload replace what is in memory rather than merge with it.
            this.Clear();
            //Create Repository
            XmlDashPatternRepositorySource source = new XmlDashPatternRepositorySource(_filename);
            DashPatternRepository repository = new DashPatternRepository(source);

            foreach (Interfaces.IDashPattern dashpattern in repository.Load())
            {
                // Each pattern is stored under its own UID, so the dictionary key and the
                // pattern's UID property match.
                this.Add(dashpattern.UID, dashpattern);
            }
        }

        public void LoadOrCreateDefault()
        {
            this.Clear();
            //Create Repository
            XmlDashPatternRepositorySource source = new XmlDashPatternRepositorySource(_filename);
            DashPatternRepository repository = new DashPatternRepository(source);

            foreach (Interfaces.IDashPattern dashpattern in repository.Load())
            {
                this.Add(dashpattern.UID, dashpattern);
            }

            //Create a default dash pattern
            if (this.Count == 0)
            {
                // The defaults apply only when the file gave no patterns; each gets a fresh UID
                // that serves as both its key and its UID property.
                string UID1 = DashPattern.NewUID();
                string UID2 = DashPattern.NewUID();
                string UID3 = DashPattern.NewUID();
                string UID4 = DashPattern.NewUID();
                string UID5 = DashPattern.NewUID();

                this.Add(UID1, new DashPattern
                {
                    UID = UID1,
                    Dashes = new System.Collections.ObjectModel.ObservableCollection<double>()
                    {16,16}
                });

                this.Add(UID2, new DashPattern
                {
                    UID = UID2,
                    Dashes = new System.Collections.ObjectModel.ObservableCollection<double>()
                    {16,16,8,16}
                });

                this.Add(UID3, new DashPattern
                {
                    UID = UID3,
                    Dashes = new System.Collections.ObjectModel.ObservableCollection<double>()
                    {18,8}
                });

                this.Add(UID4, new DashPattern
                {
                    UID = UID4,
                    Dashes = new System.Collections.ObjectModel.ObservableCollection<double>()
                    {8,16}
                });

                this.Add(UID5, new DashPattern
                {
                    UID = UID5,
                    Dashes = new System.Collections.ObjectModel.ObservableCollection<double>()
                    {8,8,16,8}
                });

                // Writing the defaults straight away means the next load reads them from the file,
                // so they are not seeded again with new UIDs.
                this.Save();
            }
        }

        public void Save()
        {
            XmlDashPatternRepositorySource source = new XmlDashPatternRepositorySource(_filename);
            DashPatternRepository repository = new DashPatternRepository(source);

            // The dictionary's values are copied into a plain list because that is the form the
            // repository's Save takes.
            List<Interfaces.IDashPattern> list = new List<IDashPattern>();
            foreach (var item in this.Values)
            {
                list.Add(item);
            }
            repository.Save(list);
        }
        #endregion

        #region Static
        /// <summary>
        /// Created when the class is first used but left empty until Load or LoadOrCreateDefault is
        /// called.
        /// </summary>
        private static DashPatterns _instance = new DashPatterns();

        /// <summary>
        /// Provides the shared dash pattern collection
        /// </summary>
        public static DashPatterns Current
        {
            get
            {
                return _instance;
            }
        }
        #endregion
    }
}

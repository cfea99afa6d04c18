/*
 * Loads and saves sheet materials as an XML document that holds one Material element per item,
 * with a child element for each stored property. Load returns an empty list when the file is
 * absent; otherwise it reads every Material element, fills missing children with defaults and maps
 * them into SheetMaterial objects. Save writes the same element names, creating the target
 * directory if needed, so a file it writes can be read back by Load. The path given to the
 * constructor is the only state, and it is not checked until Load or Save runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using WelneTec.Interfaces;
using LorlaLiaCommon.Measurements;
using System.Xml.Serialization;
using System.Xml.Linq;

namespace WelneTec.Repositories.Materials
{
    /// <summary>
    /// Class to provide load and save of the sheet materials to Xml file
    /// </summary>
    public class XmlFileSheetRepositorySource : ISheetMaterialRepositorySource
    {
        #region Private

        private string _FilePath;

        #endregion

        #region Constructor

        /// <summary>
        /// Provide initialization of the class with the path to the file
        /// </summary>
        /// <param name="path">The path to the file</param>
        public XmlFileSheetRepositorySource(string path)
        {
            _FilePath = path;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Perform the actual loading of the file and populating the sheet material collection
        /// </summary>
        /// <returns>The collection of sheet materials</returns>
        public IEnumerable<ISheetMaterial> Load()
        {
            var file = new FileInfo(_FilePath);

            // A missing file is not an error here; the repository simply starts empty.
            if (file.Exists == false) return new List<ISheetMaterial>();

            var doc = XDocument.Load(_FilePath);

            IEnumerable<ISheetMaterial> result;

            // Descendants matches Material elements at any depth, not only direct children of the
            // root. The query is deferred, so nothing is parsed until the loop below enumerates
            // it.
            result = from c in doc.Descendants("Material")
                     select new
                     {
                         // Each missing child falls back to a default of empty string, 0 or false,
                         // except Tax1Apply and Tax2Apply, which default to true. A child that is
                         // present but cannot be parsed as the cast type throws a FormatException
                         // instead of taking the default. Element names differ from property names
                         // in two places: WasteAgePercent feeds WasteagePercent, and
                         // CuttingChargePerMillimeterAmount passes through
                         // CuttingChargePerUnitLengthAmount.
                         UID = (string)c.Element("UID") ?? "",
                         Name = (string)c.Element("Name") ?? "",
                         ShortName = (string)c.Element("ShortName") ?? "",
                         ImportCode = c.Element("ImportCode") == null ? "" : (string)c.Element("ImportCode") ?? "",
                         Thickness = (double?)c.Element("Thickness") ?? 0,
                         Length = (double?)c.Element("Length") ?? 0,
                         Width = (double?)c.Element("Width") ?? 0,
                         WasteagePercent = (double?)c.Element("WasteAgePercent") ?? 0,
                         HasGrain = (bool?)c.Element("HasGrain") ?? false,
                         PricePerSquareMillimeter = (decimal?)c.Element("PricePerSquareMillimeter") ?? 0,
                         CuttingChargePerSheetAmount = (decimal?)c.Element("CuttingChargePerSheetAmount") ?? 0,
                         CuttingChargePerUnitLengthApply = (bool?)c.Element("CuttingChargePerUnitLengthApply") ?? false,
                         CuttingChargePerUnitLengthAmount = c.Element("CuttingChargePerMillimeterAmount") == null ? 0 : (decimal)c.Element("CuttingChargePerMillimeterAmount"),
                         CuttingChargePerSheetApply = (bool?)c.Element("CuttingChargePerSheetApply") ?? false,
                         Tax1Apply = (bool?)c.Element("Tax1Apply") ?? true,
                         Tax2Apply = (bool?)c.Element("Tax2Apply") ?? true,
                         PriceMethod = (int?)c.Element("PriceMethod") ?? 0,
                         ReportTags = (string)c.Element("ReportTags") ?? "",
                         SupplierWebsite = (string)c.Element("SupplierWebsite") ?? "",

                     } into sm
                        select new SheetMaterial
                        {
                            // The anonymous record is copied field for field into a SheetMaterial.
                            // PriceMethod is held as an int and cast back to the enum, so an
                            // unknown number yields an undefined enum value rather than an error.
                            UID = sm.UID,
                            Name = sm.Name,
                            ShortName = sm.ShortName,
                            SupplierWebsite = sm.SupplierWebsite,
                            ImportCode = sm.ImportCode,

                            Thickness = sm.Thickness,
                            Length = sm.Length,
                            Width = sm.Width,
                            WasteagePercent = sm.WasteagePercent,
                            HasGrain = sm.HasGrain,
                            PricePerSquareMillimeter = sm.PricePerSquareMillimeter,
                            CuttingChargePerSheetAmount = sm.CuttingChargePerSheetAmount,
                            CuttingChargePerSheetApply = sm.CuttingChargePerSheetApply,
                            CuttingChargePerMillimeterAmount = sm.CuttingChargePerUnitLengthAmount,
                            CuttingChargePerUnitLengthApply = sm.CuttingChargePerUnitLengthApply,
                            Tax1Apply = sm.Tax1Apply,
                            Tax2Apply = sm.Tax2Apply,

                            PriceMethod = (LorlaLia.Enums.SheetPricingMethod)sm.PriceMethod,
                            ReportTags = sm.ReportTags,

                        };


            List<ISheetMaterial> data = new List<ISheetMaterial>();

            // Enumerating here runs the whole query, so any conversion error surfaces inside Load
            // and no partial list is returned.
            foreach (var sm in result)
            {
                data.Add(sm);
            }

            return data;
        }


        /// <summary>
        /// Perform the actual saving of the collection to the file
        /// </summary>
        /// <param name="SheetMaterials">The collection of sheet materials to save</param>
        public void Save(IEnumerable<ISheetMaterial> SheetMaterials)
        {
            // Load does not check the root name ArrayOfMaterial; it only looks for Material
            // elements.
            var data = new XElement("ArrayOfMaterial");

            foreach (var sm in SheetMaterials)
            {
                // Null strings are written as empty elements, and PriceMethod is written as its
                // integer value, which matches the int? read in Load.
                var o = new XElement("Material",
                    new XElement("UID", sm.UID ?? ""),
                        new XElement("Name", sm.Name ?? ""),
                        new XElement("ShortName", sm.ShortName ?? ""),
                        new XElement("ImportCode", sm.ImportCode ?? ""),
                        new XElement("Thickness", (double)sm.Thickness),
                        new XElement("Length", (double)sm.Length),
                        new XElement("Width", (double)sm.Width),
                        new XElement("WasteAgePercent",  (double)sm.WasteagePercent),
                        new XElement("HasGrain", sm.HasGrain),
                        new XElement("PricePerSquareMillimeter", sm.PricePerSquareMillimeter),
                        new XElement("CuttingChargePerSheetAmount", sm.CuttingChargePerSheetAmount),
                        new XElement("CuttingChargePerMillimeterAmount", sm.CuttingChargePerMillimeterAmount),
                        new XElement("CuttingChargePerUnitLengthApply", sm.CuttingChargePerUnitLengthApply),
                        new XElement("CuttingChargePerSheetApply", sm.CuttingChargePerSheetApply),
                        new XElement("Tax1Apply", sm.Tax1Apply),
                        new XElement("Tax2Apply", sm.Tax2Apply),

                        new XElement("PriceMethod", (int)sm.PriceMethod),
                        new XElement("ReportTags", sm.ReportTags ?? ""),
                        new XElement("SupplierWebsite", sm.SupplierWebsite ?? ""));

                data.Add(o);
            }

            // The parent directory is created on demand, so saving to a new location does not fail
            // because a folder is missing.
            var dir = new DirectoryInfo(Path.GetDirectoryName(_FilePath));

            if (dir.Exists == false) dir.Create();

            // Saving replaces any existing file at the path with exactly the collection passed in;
            // materials not in it are dropped.
            data.Save(_FilePath);
        }


        #endregion
    }
}

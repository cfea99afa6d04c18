/*
 * Persists edging materials to an XML file at a fixed path. Save writes one EdgingMaterial element
 * per material under a Root element. Load reads every EdgingMaterial element back and fills any
 * missing child with a default, so partial files still load. Load first projects each element into
 * an anonymous record and then copies it into an EdgingMaterial, so a new field must be added in
 * the projection, the copy and Save.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace WelneTec.Repositories.Materials
{
    public class XmlFileEdgingRepositorySource : IEdgingMaterialRepositorySource
    {
        string Path;
        public XmlFileEdgingRepositorySource(string path)
        {
            this.Path = path;
        }

        public IEnumerable<WelneTec.Interfaces.IEdgingMaterial> Load()
        {
            FileInfo fi = new FileInfo(Path);
            // When there is no file yet, Load returns an empty list rather than throwing.
            if (!fi.Exists)
                return new List<WelneTec.Interfaces.IEdgingMaterial>();
            XDocument xdoc = XDocument.Load(Path);
            var q = from item in xdoc.Descendants("EdgingMaterial")
                    select
                    new{
                        // The nullable casts parse with XmlConvert, so numbers and booleans are
                        // read independently of culture. An absent element casts to null and the
                        // ?? default applies, while present but malformed text throws
                        // FormatException.
                        UID = (string)item.Element("UID") ?? "",
                        Name = (string)item.Element("Name") ?? "",
                        ShortName = (string)item.Element("ShortName") ?? "",
                        ImportCode = (string)item.Element("ImportCode")??"",
                        RollLength = (double?)item.Element("RollLength") ?? 0,
                        Width=(double?)item.Element("Width") ?? 0,
                        WasteagePercent = (double?)item.Element("WasteagePercent") ?? 0,
                        Price = (decimal?)item.Element("Price") ?? 0,
                        MachiningChargePerMillimeter = (decimal?)item.Element("MachiningChargePerMillimeter") ?? 0,
                        MachiningChargeApply = (bool?)item.Element("MachiningChargeApply") ?? false,
                        PriceMethod = (int?)item.Element("PriceMethod") ?? 0,
                        Thickness=(double?)item.Element("Thickness") ?? 0,
                        ReportTags = item.Element("ReportTags") == null ? "" : string.Concat(item.Element("ReportTags").Nodes().OfType<XText>().Select(n => n.Value)),
                        Tax1Apply = (bool?)item.Element("Tax1Apply") ?? true,
                        Tax2Apply = (bool?)item.Element("Tax2Apply") ?? true,
                        SupplierWebsite=(string)item.Element("SupplierWebsite") ?? ""
                    
                    };
            var result = new List<WelneTec.Interfaces.IEdgingMaterial>();
            foreach (var item in q)
            {
                var material = new EdgingMaterial();
                material.UID = item.UID ?? "";
                material.Name = item.Name ?? "";
                material.ShortName = item.ShortName ?? "";
                material.SupplierWebsite = item.SupplierWebsite ?? "";
                material.ImportCode = item.ImportCode ?? "";
                material.RollLength = item.RollLength;
                material.Width = item.Width;
                material.WasteagePercent = item.WasteagePercent;
                // The XML element is named Price but holds the per-millimetre price, and Save
                // writes the same property back under that name.
                material.PricePerMillimeter = item.Price;
                material.MachiningChargePerMillimeter = item.MachiningChargePerMillimeter;
                material.MachiningChargeApply = item.MachiningChargeApply;
                // PriceMethod is stored as the enum's integer value, and a missing element gives
                // the value 0.
                material.PriceMethod = (LorlaLia.Enums.EdgingPricingMethod)item.PriceMethod;
                material.Thickness = item.Thickness;
                // The tax flags default to true when their element is absent, unlike
                // MachiningChargeApply, which defaults to false.
                material.Tax1Apply = item.Tax1Apply;
                material.Tax2Apply = item.Tax2Apply;
                // ReportTags was built from the element's direct text nodes only, so child
                // elements nested inside it, such as the SupplierWebsite element Save places
                // there, do not leak into the tags.
                material.ReportTags = item.ReportTags ?? "";
                result.Add(material);
            }
            return result;

        }
        public void Save(IEnumerable<WelneTec.Interfaces.IEdgingMaterial> edgingMaterials)
        {
            XElement xdoc = new XElement("Root");

            foreach (var item in edgingMaterials)
            {
                // Element order here does not matter to Load, which looks up children by name.
                // SupplierWebsite is written both directly and nested inside ReportTags, and Load
                // reads the direct one.
                XElement xmain=new XElement("EdgingMaterial",
                                         new XElement("UID",item.UID ?? ""),
                                         new XElement("Name",item.Name??""),
                                         new XElement("ShortName",item.ShortName ?? ""),
                                         new XElement("SupplierWebsite",item.SupplierWebsite ?? ""),
                                         new XElement("ImportCode",item.ImportCode ?? ""),
                                         new XElement("RollLength", item.RollLength),
                                         new XElement("Width", item.Width),
                                         new XElement("WasteagePercent", item.WasteagePercent),
                                         new XElement("Price",item.PricePerMillimeter),
                                         new XElement("MachiningChargePerMillimeter", item.MachiningChargePerMillimeter),
                                         new XElement("MachiningChargeApply", item.MachiningChargeApply),
                                         new XElement("PriceMethod",(int)item.PriceMethod),
                                         new XElement("Thickness", item.Thickness),
                                         new XElement("Tax1Apply", item.Tax1Apply),
                                         new XElement("Tax2Apply", item.Tax2Apply),
                                         new XElement("ReportTags",item.ReportTags??"",new XElement("SupplierWebsite",item.SupplierWebsite??"")));             
               xdoc.Add(xmain);
            }

            // The parent folder is created before saving because XElement.Save does not create
            // directories. The whole file is rewritten each time, so any material not passed in is
            // dropped.
            var directory = new DirectoryInfo(System.IO.Path.GetDirectoryName(Path));
            if (!directory.Exists)
                directory.Create();
            xdoc.Save(Path);
        }



    }
}

/*
 * Reads and writes dash patterns as an XML file at a fixed path. Save emits a Root element holding
 * one DashPattern per pattern, each with a UID and a Dashes list of Dash values. Load walks that
 * same shape back into DashPattern objects, so the two methods must agree on element names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.IO;
namespace WelneTec.Repositories.DashPatterns
{
    public class XmlDashPatternRepositorySource : IDashPatternRepositorySource
    {
        string Path;
        public XmlDashPatternRepositorySource(string path)
        {
            this.Path = path;
        }

        public IEnumerable<WelneTec.Interfaces.IDashPattern> Load()
        {
            FileInfo fi = new FileInfo(Path);
            // A missing file is treated as an empty repository rather than an error, so a first
            // run loads zero patterns.
            if (!fi.Exists)
                return new List<WelneTec.Interfaces.IDashPattern>();
            XDocument xdoc = XDocument.Load(Path);
            var result = new List<WelneTec.Interfaces.IDashPattern>();
            var q = from item in xdoc.Descendants("DashPattern")
                    select item;
            foreach (var item in q)
            {
                var dashPattern = new DashPattern();
                dashPattern.UID = (string)item.Element("UID") ?? "";
                dashPattern.Dashes = new System.Collections.ObjectModel.ObservableCollection<double>();
                var dashes = from dash in item.Descendants("Dash") select dash;
                foreach (var dash in dashes)
                {
                    // Parses with the invariant culture to match the culture-independent text
                    // XElement wrote, so a dash of 0.5 round-trips whatever the user's locale.
                    // Non-numeric text, including an empty Dash element, throws FormatException.
                    dashPattern.Dashes.Add(Convert.ToDouble(@dash.Value ?? "0", CultureInfo.InvariantCulture));
                }
                result.Add(dashPattern);
            }
            return result;
        }


        public void Save(IEnumerable<WelneTec.Interfaces.IDashPattern> dashPatterns)
        {
            XElement main = new XElement("Root");
            foreach (var item in dashPatterns)
            {
                var xrectangle = new XElement("DashPattern",
                                         new XElement("UID",item.UID??"")
                                         );
                var xdashes = new XElement("Dashes");
                xrectangle.Add(xdashes);
                foreach (var dash in item.Dashes)
                {
                    var xdash=new XElement("Dash",dash);
                    xdashes.Add(xdash);
                }
                main.Add(xrectangle);
            }
            // The target folder is created first because XElement.Save does not create missing
            // directories. An existing file is overwritten.
            var fi = new DirectoryInfo(System.IO.Path.GetDirectoryName(Path));
            if (!fi.Exists)
                fi.Create();
            main.Save(Path);
        }
    }
}

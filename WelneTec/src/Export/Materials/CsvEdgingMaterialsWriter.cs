/*
 * Writes a list of edging materials to a delimited text file at a path set in the constructor.
 * Each material becomes one line, and a header line of localized column names can come first.
 * WriteMaterials builds every cell the same way: an optional quote, the value, an optional quote,
 * then the delimiter, except that the last data field has no delimiter after it. Free text and
 * formatted measurements go through EscapeQuotes, so a quote character inside a value is doubled
 * instead of ending the field early. The settings never change after construction, so every call
 * writes with the same format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LorlaLiaCommon.Measurements;
using WelneTec.Interfaces;
using WelneTec.Properties;

namespace WelneTec.Export.Materials
{
    public class CsvEdgingMaterialsWriter : IEdgingMaterialsWriter
    {
        private bool _AddHeader;

        private bool _QuoteFields;
        private char _QuoteChar;
        private char _DelimiterChar;

        private string _Path;

        public CsvEdgingMaterialsWriter(string path, bool addHeader, bool quoteFields, char quoteChar, char delimiterChar)
        {
            _AddHeader    = addHeader;
            _QuoteFields  = quoteFields;
            _QuoteChar    = quoteChar;
            _DelimiterChar = delimiterChar;
            _Path          = path;
        }

        public void WriteMaterials(List<IEdgingMaterial> materials)
        {
            // FileMode.Create replaces any existing file at the path, so earlier content is gone
            // before the first row is written. If the list is null, the file is still created and
            // then the loop throws.
            var fs = new FileStream(_Path, FileMode.Create, FileAccess.Write);
            var tw = new StreamWriter(fs);

            try
            {
                // Example: with quoting on, '"' as the quote and ',' as the delimiter, a name Oak
                // is written as "Oak", and with quoting off it is written as Oak, instead.
                var quoteString = _QuoteFields ? _QuoteChar.ToString() : "";

                // Header
                if (_AddHeader)
                {
                    // Header cells follow the same quote, value, quote, delimiter pattern as data
                    // rows, but their resource names are not passed through EscapeQuotes.
                    var header = new StringBuilder();
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.Name, _DelimiterChar));
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.ShortName, _DelimiterChar));
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.SupplierWebsite, _DelimiterChar));
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.ImportCode, _DelimiterChar));
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.Width, _DelimiterChar));
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.RollLength, _DelimiterChar));
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.Thickness, _DelimiterChar));
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.Price, _DelimiterChar));
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.TaxApply1, _DelimiterChar));
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.TaxApply2, _DelimiterChar));
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.SupplierWebsite, _DelimiterChar));
                    // Joins three resource strings into one column name that describes the price
                    // method choices.
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.PriceMethod + " (" + Resources.PerFullRoll + " - " + Resources.Per + ")", _DelimiterChar));
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.DisplayThickness, _DelimiterChar));
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.MachiningChargeApply, _DelimiterChar));
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.MachiningChargePrice, _DelimiterChar));
                    header.Append(string.Format("{0}{1}{0}{2}", quoteString, Resources.ReportTags, _DelimiterChar));
                
                    tw.WriteLine(header.ToString());
                }

                // Data
                foreach (var material in materials)
                {
                    var data = new StringBuilder();

                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, EscapeQuotes(material.Name, quoteString), _DelimiterChar));
                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, EscapeQuotes(material.ShortName, quoteString), _DelimiterChar));
                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, EscapeQuotes(material.SupplierWebsite, quoteString), _DelimiterChar));
                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, EscapeQuotes(material.ImportCode, quoteString), _DelimiterChar));
                    // Text fields are escaped, and measurements are turned into text by UnitMeasure
                    // before escaping, because the formatted text may contain the quote character.
                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, EscapeQuotes(UnitMeasure.ConvertBaseMeasureToString(material.Width), quoteString), _DelimiterChar));
                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, EscapeQuotes(UnitMeasure.ConvertBaseMeasureToString(material.RollLength), quoteString), _DelimiterChar));
                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, EscapeQuotes(UnitMeasure.ConvertBaseMeasureToString(material.Thickness), quoteString), _DelimiterChar));
                    // Prices, flags and other non-text values are formatted by string.Format under
                    // the current culture and are written without escaping.
                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, material.PricePerMillimeter, _DelimiterChar));
                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, material.Tax1Apply, _DelimiterChar));
                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, material.Tax2Apply, _DelimiterChar));
                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, EscapeQuotes(material.SupplierWebsite, quoteString), _DelimiterChar));
                    // PriceMethod is written as its integer value, not its name.
                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, Convert.ToInt32(material.PriceMethod), _DelimiterChar));
                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, material.ThicknessDisplay, _DelimiterChar));
                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, material.MachiningChargeApply, _DelimiterChar));
                    // Converted to decimal first, so the cell holds decimal's text form.
                    data.Append(string.Format("{0}{1}{0}{2}", quoteString, Convert.ToDecimal(material.MachiningChargePerMillimeter), _DelimiterChar));
                    // No delimiter follows this final field, so the row ends at the closing quote.
                    // A null ReportTags gives an empty field, because string.Format renders null
                    // as empty.
                    data.Append(string.Format("{0}{1}{0}", quoteString, EscapeQuotes(material.ReportTags, quoteString)));

                    tw.WriteLine(data.ToString());
                }
            }
            finally
            {
                // Runs even if a row throws. Closing the writer first flushes its buffered text
                // into the stream before the stream itself is closed.
                tw.Close();
                fs.Close();

                tw.Dispose();
                fs.Dispose();
            }
        }

        /// <summary>
        /// Doubles each occurrence of the quote, the usual CSV escape: with '"' as the quote, 2"
        /// edge becomes 2"" edge. The value comes back unchanged when quoting is off, and null
        /// stays null.
        /// </summary>
        private static string EscapeQuotes(string value, string quoteString)
        {
            if (string.IsNullOrEmpty(quoteString) || value == null)
                return value;

            return value.Replace(quoteString, quoteString + quoteString);
        }
    }
}

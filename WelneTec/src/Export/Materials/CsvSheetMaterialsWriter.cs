/*
 * Writes a list of sheet materials to a delimited text file, one row per material, with an
 * optional header row of localized column names first. The constructor only stores the path and
 * formatting options. WriteMaterials opens the file, builds each row in a StringBuilder and writes
 * it as one line. Every field is wrapped in the quote string, which is empty when quoting is off.
 * Text and measurement fields go through EscapeQuotes, so quote characters inside them are
 * doubled. Which price goes in the price column depends on the global unit setting at the moment
 * of the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using WelneTec.Interfaces;
using LorlaLiaCommon.Measurements;
using RalviNia;

namespace WelneTec.Export.Materials
{
    public class CsvSheetMaterialsWriter : ISheetMaterialsWriter
    {
        bool _addHeader;
        bool _quoteFields;
        char _quoteChar;
        char _delimiterChar;
        string _path;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="path">full path to csv file</param>
        /// <param name="addHeader">Should Header Columns be added to csv file</param>
        /// <param name="quoteFields">Should fields be "Quoted" </param>
        /// <param name="quoteChar">Quote char used to quote fields</param>
        /// <param name="delimiterChar">Delimiter Char</param>
        public CsvSheetMaterialsWriter(string path, bool addHeader, bool quoteFields, char quoteChar, char delimiterChar)
        {
            _addHeader = addHeader;
            _quoteFields = quoteFields;
            _quoteChar = quoteChar;
            _delimiterChar = delimiterChar;
            _path = path;
        }

        public void WriteMaterials(List<ISheetMaterial> materials)
        {
            // FileMode.Create truncates any existing file at the path, so each call replaces the
            // previous export instead of appending to it.
            FileStream fs = new FileStream(_path, FileMode.Create, FileAccess.Write);
            TextWriter tw = new StreamWriter(fs);

            try
            {
                // With quoting off, q is empty, so fields are written bare (e.g. Oak,18 with a
                // comma delimiter) and EscapeQuotes leaves every value untouched.
                string q = _quoteFields ? _quoteChar.ToString() : "";

                // Header labels follow the same column order as the data rows below, so adding,
                // removing or moving a column means changing both places together.
                if (_addHeader)
                {
                    StringBuilder sb = new StringBuilder();

                    sb.Append(string.Format("{0}{1}{0}{2}", q, Properties.Resources.Name, _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, Properties.Resources.ShortName, _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, Properties.Resources.SupplierWebsite, _delimiterChar));

                    sb.Append(string.Format("{0}{1}{0}{2}", q, Properties.Resources.ImportCode, _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, Properties.Resources.Thickness, _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, Properties.Resources.Length, _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, Properties.Resources.Width, _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, Properties.Resources.HasGrain, _delimiterChar));

                    sb.Append(string.Format("{0}{1}{0}{2}", q, Properties.Resources.Price, _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, Properties.Resources.TaxApply1, _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, Properties.Resources.TaxApply2, _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, Properties.Resources.SupplierWebsite, _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, Properties.Resources.PriceMethod + "(" + Properties.Resources.PerFullSheet + "=1,"
                        + Properties.Resources.Per + "=0)", _delimiterChar));

                    sb.Append(string.Format("{0}{1}{0}{2}", q, Properties.Resources.ReportTags, _delimiterChar));

                    tw.WriteLine(sb.ToString());
                }

                // Each material produces exactly one line, so an empty list yields a file holding
                // at most the header.
                foreach (ISheetMaterial m in materials)
                {
                    StringBuilder sb = new StringBuilder();
                    // Text fields pass through EscapeQuotes, and so do the measurement fields below.
                    sb.Append(string.Format("{0}{1}{0}{2}", q, EscapeQuotes(m.Name, q), _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, EscapeQuotes(m.ShortName, q), _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, EscapeQuotes(m.SupplierWebsite, q), _delimiterChar));

                    sb.Append(string.Format("{0}{1}{0}{2}", q, EscapeQuotes(m.ImportCode, q), _delimiterChar));

                    //Measurement strings may contain the quote character (e.g. inches),
                    //so it is doubled inside quoted fields
                    sb.Append(string.Format("{0}{1}{0}{2}", q, EscapeQuotes(UnitMeasure.ConvertBaseMeasureToString(m.Thickness), q), _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, EscapeQuotes(UnitMeasure.ConvertBaseMeasureToString(m.Length), q), _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, EscapeQuotes(UnitMeasure.ConvertBaseMeasureToString(m.Width), q), _delimiterChar));
                    // HasGrain is written in its default string form and is not passed through
                    // EscapeQuotes.
                    sb.Append(string.Format("{0}{1}{0}{2}", q, m.HasGrain, _delimiterChar));

                    // The single price column holds a different rate depending on the unit
                    // setting: Inches writes the per-square-yard price, Feet the per-square-foot
                    // price, Meters the per-square-meter price, and any other unit the
                    // per-square-millimeter price.
                    switch (RalviNia.Settings.UnitType)
                    {
                        case UnitTypes.Inches:
                            sb.Append(string.Format("{0}{1}{0}{2}", q, m.PricePerSquareYard, _delimiterChar));
                            break;
                        case UnitTypes.Feet:
                            sb.Append(string.Format("{0}{1}{0}{2}", q, m.PricePerSquareFoot, _delimiterChar));
                            break;
                        case UnitTypes.Meters:
                            sb.Append(string.Format("{0}{1}{0}{2}", q, m.PricePerSquareMeter, _delimiterChar));
                            break;
                        default:
                            sb.Append(string.Format("{0}{1}{0}{2}", q, m.PricePerSquareMillimeter, _delimiterChar));
                            break;
                    }
                
                    sb.Append(string.Format("{0}{1}{0}{2}", q, m.Tax1Apply, _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, m.Tax2Apply, _delimiterChar));
                    sb.Append(string.Format("{0}{1}{0}{2}", q, EscapeQuotes(m.SupplierWebsite, q), _delimiterChar));
                    // The price method is written as its integer value, which matches the numeric
                    // codes spelled out in the header label for this column.
                    sb.Append(string.Format("{0}{1}{0}{2}", q, Convert.ToInt32(m.PriceMethod), _delimiterChar));

                    // The last field has no trailing delimiter, so WriteLine ends the row directly
                    // after it.
                    sb.Append(string.Format("{0}{1}{0}", q, EscapeQuotes(m.ReportTags, q)));

                    tw.WriteLine(sb.ToString());
                }
            }
            finally
            {
                // The writer and the stream are closed even when writing a row throws.
                tw.Close();
                fs.Close();
                tw.Dispose();
                fs.Dispose();
            }
        }

        /// <summary>
        /// Doubles each quote string inside the value; e.g. q="\"" turns 12" into 12"". A null
        /// value is returned as it is.
        /// </summary>
        static string EscapeQuotes(string value, string q)
        {
            // An empty q returns early because string.Replace throws on an empty search string. A
            // null value is passed through, and string.Format then prints it as an empty field.
            return q == "" || value == null ? value : value.Replace(q, q + q);
        }
    }
}

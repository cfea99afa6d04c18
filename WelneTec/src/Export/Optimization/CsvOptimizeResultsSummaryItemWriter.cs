/*
 * Writes optimize summary items to a delimited text file, creating the file or overwriting an
 * existing one. The constructor fixes the target path, the header flag, the quoting and the
 * delimiter. WriteResults opens the file and, if asked, writes a header row built from resource
 * strings. It then writes one row per item, with five fields in the same order as the header, and
 * closes the file even when writing throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace WelneTec.Export.Optimization
{
    public class CsvOptimizeResultsSummaryItemWriter : IOptimizeResultsSummartItemWriter
    {
        private bool _addHeader;
        private bool _quoteFields;
        private char _quoteChar;
        private char _delimiterChar;
        private string _path;

        public CsvOptimizeResultsSummaryItemWriter(string path, bool addHeader, bool quoteFields, char quoteChar, char delimiterChar)
        {
            _addHeader = addHeader;
            _quoteFields = quoteFields;
            _quoteChar = quoteChar;
            _delimiterChar = delimiterChar;
            _path = path;

        }

        public void WriteResults(IEnumerable<OptimizeResultsSummaryItem> Results)
        {
            FileStream fs = new FileStream(_path, FileMode.Create, FileAccess.Write);
            TextWriter tw = new StreamWriter(fs);
            try
            {
                // When quoting is off this is empty, so "{0}" adds nothing around a field; with
                // quote '"' and delimiter ';' a row starts "Bolt";"2.5";.
                string quote = _quoteFields ? _quoteChar.ToString() : "";

                if (_addHeader)
                {
                    StringBuilder headerLine = new StringBuilder();
                    headerLine.Append(String.Format("{0}{1}{0}{2}", quote, WelneTec.Properties.Resources.Name, _delimiterChar));
                    headerLine.Append(String.Format("{0}{1}{0}{2}", quote, WelneTec.Properties.Resources.PricePerUnit, _delimiterChar));
                    headerLine.Append(String.Format("{0}{1}{0}{2}", quote, WelneTec.Properties.Resources.UnitDescriptions, _delimiterChar));
                    headerLine.Append(String.Format("{0}{1}{0}{2}", quote, WelneTec.Properties.Resources.NumberUnits, _delimiterChar));
                    // The last field gets no trailing delimiter, so header and detail rows both
                    // have exactly five columns.
                    headerLine.Append(String.Format("{0}{1}{0}", quote, WelneTec.Properties.Resources.LinePrice));
                    tw.WriteLine(headerLine.ToString());
                }

                foreach (OptimizeResultsSummaryItem obj in Results)
                {
                    StringBuilder detailLine = new StringBuilder();
                    // A quote inside the name is doubled so the quoted field stays whole.
                    detailLine.Append(String.Format("{0}{1}{0}{2}", quote, quote == "" || obj.Name == null ? obj.Name : obj.Name.Replace(quote, quote + quote), _delimiterChar));
                    // String.Format uses the current culture here, so decimal separators in the
                    // numeric fields follow that culture.
                    detailLine.Append(String.Format("{0}{1}{0}{2}", quote, obj.PricePerUnit, _delimiterChar));
                    detailLine.Append(String.Format("{0}{1}{0}{2}", quote, obj.UnitDescriptions, _delimiterChar));
                    detailLine.Append(String.Format("{0}{1}{0}{2}", quote, obj.NumberUnits, _delimiterChar));
                    detailLine.Append(String.Format("{0}{1}{0}", quote, obj.LinePrice));
                    tw.WriteLine(detailLine.ToString());
                }
            }
            finally
            {
                // The writer is closed before the stream so its buffered text is flushed into the
                // file first.
                tw.Close();
                fs.Close();
                tw.Dispose();
                fs.Dispose();
            }
        }
    }
}

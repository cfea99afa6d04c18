/*
 * Writes a list of pieces to a delimited text file at the path given at construction, with one row
 * per piece and an optional header row of localized column titles. The constructor settings decide
 * whether there is a header, whether fields are quoted, and which quote and delimiter characters
 * are used. For each piece, the sheet and edging material IDs are looked up in the current
 * material collections, and a placeholder is substituted when an ID is not found. Eighteen fields
 * are then written in the same order as the header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LorlaLiaCommon.Measurements;
using WelneTec.Interfaces;
using WelneTec.Properties;

namespace WelneTec.Export.Job
{
    public class CsvPiecesWriter : IPiecesWriter
    {
        /// <summary>
        /// These settings are fixed for the lifetime of the writer, so each call to WritePieces
        /// writes to the same path with the same format.
        /// </summary>
        private readonly bool _addHeader;
        private readonly bool _quoteFields;
        private readonly char _quoteChar;
        private readonly char _delimiterChar;
        private readonly string _path;

        /// <summary>
        /// Nothing is validated or opened here; the file is touched only when WritePieces runs.
        /// </summary>
        public CsvPiecesWriter(string path, bool addHeader, bool quoteFields, char quoteChar, char delimiterChar)
        {
            _addHeader = addHeader;
            _quoteFields = quoteFields;
            _quoteChar = quoteChar;
            _delimiterChar = delimiterChar;
            _path = path;
        }

        /// <summary>
        /// An empty quote string means quoting is off, so the value (or a null) is returned
        /// unchanged; otherwise each quote is doubled, e.g. 5" becomes 5"".
        /// </summary>
        private static string EscapeQuotes(string value, string quoteString)
        {
            if (quoteString.Length == 0 || value == null) return value;
            return value.Replace(quoteString, quoteString + quoteString);
        }

        /// <summary>
        /// FileMode.Create truncates an existing file, so a second call replaces the earlier output
        /// instead of appending to it.
        /// </summary>
        public void WritePieces(List<IPiece> pieces)
        {
            var stream = new FileStream(_path, FileMode.Create, FileAccess.Write);
            var tw = new StreamWriter(stream);
            try
            {
                // When quoting is off this is empty, so each "{0}" slot adds nothing and
                // EscapeQuotes returns values unchanged. Example: with quote '"' and delimiter
                // ',', a name Shelf is written as "Shelf", and with quoting off it is written as
                // Shelf,.
                string QuoteString = _quoteFields ? _quoteChar.ToString() : "";
                if (_addHeader)
                {
                    var sb = new StringBuilder();
                    // The header titles come from resources and are not passed through
                    // EscapeQuotes.
                    sb.Append(String.Format(@"{0}{1}{0}{2}", QuoteString, WelneTec.Properties.Resources.Name, _delimiterChar));
                    // Under this Length title the rows write the piece's Height, and under the
                    // Width title they write its Width.
                    sb.Append(String.Format(@"{0}{1}{0}{2}", QuoteString, Resources.Length, _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.Width, _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.Quantity, _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.Notes, _delimiterChar));
                    // This title lists the rotation choices as words, but each row writes the
                    // integer value of the piece's CanRotate enum.
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.CanRotate + " (" + Resources.No + "," + Resources.Yes + "," + Resources.SameAsMaterial + ")", _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.Material, _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.EdgingLength + " 1", _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.EdgingLength + " 2", _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.EdgingWidth + " 1", _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.EdgingWidth + " 2", _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.IncludeEdgingThickness, _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.Note + " 1", _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.Note + " 2", _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.Note + " 3", _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.Note + " 4", _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.Group, _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, Resources.ReportTags, _delimiterChar));
                    tw.WriteLine(sb.ToString());
                }

                foreach (var piece in pieces) 
                {
                    ISheetMaterial material;
                    // An unknown sheet material ID falls back to BlankMaterial, so material.Name
                    // can still be read and the row is still written.
                    if (!SheetMaterials.Current.TryGetValue(piece.MaterialUID, out material))
                        material = SheetMaterial.BlankMaterial;

                    IEdgingMaterial e1, e2, e3, e4;
                    // Unknown edging IDs become NoneMaterial. The edging fields below compare by
                    // UID against NoneMaterial and write an empty string for it, so a "none" edge
                    // shows up as an empty field rather than a name.
                    if (!EdgingMaterials.Current.TryGetValue(piece.EdgeLength1MaterialUID, out e1))
                        e1 = EdgingMaterial.NoneMaterial;
                    if (!EdgingMaterials.Current.TryGetValue(piece.EdgeLength2MaterialUID, out e2))
                        e2 = EdgingMaterial.NoneMaterial;
                    if (!EdgingMaterials.Current.TryGetValue(piece.EdgeWidth1MaterialUID, out e3))
                        e3 = EdgingMaterial.NoneMaterial;
                    if (!EdgingMaterials.Current.TryGetValue(piece.EdgeWidth2MaterialUID, out e4))
                        e4 = EdgingMaterial.NoneMaterial;

                    var sb = new StringBuilder();
                    // Text fields pass through EscapeQuotes, and so do the size fields, since a
                    // converted measure may contain the quote character, such as an inch mark.
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, EscapeQuotes(piece.Name, QuoteString), _delimiterChar));
                    // Sizes are turned into text by UnitMeasure from the piece's base measure
                    // before escaping.
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, EscapeQuotes(UnitMeasure.ConvertBaseMeasureToString(piece.Height), QuoteString), _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, EscapeQuotes(UnitMeasure.ConvertBaseMeasureToString(piece.Width), QuoteString), _delimiterChar));
                    // Quantity, the rotation value and IncludeEdgingThickness are formatted
                    // directly without escaping.
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, piece.Quantity, _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, EscapeQuotes(piece.Notes, QuoteString), _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, ((int)piece.CanRotate).ToString(), _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, EscapeQuotes(material.Name, QuoteString), _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, EscapeQuotes(EdgingMaterial.NoneMaterial.UID != e1.UID ? e1.Name : "", QuoteString), _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, EscapeQuotes(EdgingMaterial.NoneMaterial.UID != e2.UID ? e2.Name : "", QuoteString), _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, EscapeQuotes(EdgingMaterial.NoneMaterial.UID != e3.UID ? e3.Name : "", QuoteString), _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, EscapeQuotes(EdgingMaterial.NoneMaterial.UID != e4.UID ? e4.Name : "", QuoteString), _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, piece.IncludeEdgingThickness, _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, EscapeQuotes(piece.Note1, QuoteString), _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, EscapeQuotes(piece.Note2, QuoteString), _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, EscapeQuotes(piece.Note3, QuoteString), _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, EscapeQuotes(piece.Note4, QuoteString), _delimiterChar));
                    sb.Append(String.Format("{0}{1}{0}{2}", QuoteString, EscapeQuotes(piece.Group, QuoteString), _delimiterChar));
                    // The last field has no trailing delimiter, so each data row ends with its
                    // closing quote, or with the bare value when quoting is off.
                    sb.Append(String.Format("{0}{1}{0}", QuoteString, EscapeQuotes(piece.ReportTags, QuoteString)));
                    tw.WriteLine(sb.ToString());
                }
            }
            finally
            {
                // The finally block runs even if a row throws, so text already buffered is flushed
                // and the file handle is released. Closing the StreamWriter also closes the stream
                // under it, and the later Close and Dispose calls on closed objects have no
                // further effect.
                tw.Close();
                stream.Close();
                tw.Dispose();
                stream.Dispose();
            }
        }
    }
}

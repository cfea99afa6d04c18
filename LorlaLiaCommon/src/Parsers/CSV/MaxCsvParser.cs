using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace LorlaLiaCommon.Parsers.CSV
{
    public class MaxCsvParser
    {
        private TextReader reader;
        private string m_sFile;
        private bool m_bOpen;
        private char m_cDelimiter = ',';
        private char m_cQuote = '"';
        private bool m_bQuoted = true;
        private List<string> Items = new List<string>();
        public MaxCsvParser(string FilePath)
        {
            m_sFile = FilePath;
        }
        /// <summary>
        /// Returns a value at zero based index after a successful call to ReadNextRecord.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string this[int index]
        {
            get
            {
                // A negative index passes this check, and the List indexer throws
                // ArgumentOutOfRangeException instead.
                if (index > Items.Count - 1)
                {
                    throw new Exception("Index is greater than field count. This index is zero based.");
                }
                return Items[index];
            }
        }
        /// <summary>
        /// The delimiter character. Default value is ,
        /// </summary>
        public char Delimiter
        {
            get { return m_cDelimiter; }
            set { m_cDelimiter = value; }
        }
        /// <summary>
        /// The quote character. Default value is "
        /// </summary>
        public char Quote
        {
            get { return m_cQuote; }
            set { m_cQuote = value; }
        }
        /// <summary>
        /// Specifies if the parsed data should be quoted. If set to false returned records will be unquoted. 
        /// Default value is true. 
        /// </summary>
        public bool Quoted
        {
            get { return m_bQuoted; }
            set { m_bQuoted = value; }
        }
        /// <summary>
        /// Returns the number of fields in the first record of the file.
        /// </summary>
        /// <returns></returns>
        public long GetFieldCount()
        {
            // The file is reopened from the start. Calling this mid-read resets position, so the
            // next ReadNextRecord returns the first line again.
            if (m_bOpen)
                Close();
            Open();
            string line = reader.ReadLine();
            LineParser parser = new LineParser(line, m_cDelimiter, m_cQuote, m_bQuoted);
            long Count = 0;
            foreach (string value in parser)
                Count++;
            Close();
            return Count;

        }
        /// <summary>
        /// Reads the next record from the csv file.
        /// </summary>
        /// <returns></returns>
        public bool ReadNextRecord()
        {
            // Cleared first so that a read hitting end of file leaves no stale fields from the
            // previous record.
            Items.Clear();
            if (!m_bOpen)
                Open();
            string line = reader.ReadLine();
            // At end of file the reader is closed. Calling again reopens the file and restarts at
            // the first record.
            if (line == null)
            {
                Close();
                return false;
            }
            LineParser parser = new LineParser(line, m_cDelimiter, m_cQuote, m_bQuoted);
            foreach (string value in parser)
            {
                Items.Add(value);
            }
            return true;
        }
        private void Open()
        {
            FileInfo file = new FileInfo(m_sFile);
            if (!file.Exists)
            {
                throw new Exception("The file does not exist!");
            }
            // OpenText reads the file as UTF-8.
            reader = file.OpenText();
            m_bOpen = true;
        }
        private void Close()
        {
            if (reader != null)
            {
                reader.Close();
                m_bOpen = false;
            }
        }
    }
}

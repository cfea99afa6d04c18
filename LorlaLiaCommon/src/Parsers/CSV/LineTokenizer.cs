using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;

namespace LorlaLiaCommon.Parsers.CSV
{
    /// <summary>
    /// Splits one line into String, Delimiter and Quote tokens. Empty fields produce no String
    /// token, so "a,,b" gives a, delimiter, delimiter, b.
    /// </summary>
    public class LineTokenizer : IEnumerable<LineToken>
    {
        private string mLine;
		private char mDelimiter;
        private char mQuote;
        private bool mQuoted;

        public LineTokenizer(string Line, char Delimiter, char Quote, bool Quoted)
        {
            this.mLine      = Line;
			this.mDelimiter = Delimiter;
            this.mQuote     = Quote;
            this.mQuoted    = Quoted;
        }

        public IEnumerator<LineToken> GetEnumerator()
        {
            StringBuilder WorkingString = new StringBuilder();

            char ch;
            string source = this.mLine;

            int index;

            for (index = 0; index < source.Length; index++)
            {
                ch = source[index];

                // The quote test runs first, so a quote character equal to the delimiter is never
                // treated as a delimiter.
                if (ch == this.mQuote)
                {
                    // With Quoted false the quote character is dropped: it neither ends the text
                    // nor is appended. Delimiters inside quotes still split, because quote state
                    // is not tracked here.
                    if (this.mQuoted)
                    {
                        if (WorkingString.Length > 0)
                            yield return new LineToken(LineTokenTypes.String, WorkingString.ToString());

                        WorkingString.Length = 0;

                        yield return new LineToken(LineTokenTypes.Quote, ch.ToString());
                    }
                }
                else if (ch == this.mDelimiter)
                {
                    if (WorkingString.Length > 0)
                        yield return new LineToken(LineTokenTypes.String, WorkingString.ToString());

                    WorkingString.Length = 0;

                    yield return new LineToken(LineTokenTypes.Delimiter, ch.ToString());
                }
                else
                    WorkingString.Append(ch);
            }

            // A line ending in a delimiter yields no trailing String token.
            if (WorkingString.Length > 0)
                yield return new LineToken(LineTokenTypes.String, WorkingString.ToString());
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

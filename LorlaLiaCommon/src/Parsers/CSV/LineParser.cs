/*
 * Splits one line of delimited text into fields. LineParser walks the tokens from a LineTokenizer
 * and rebuilds each field, tracking whether it is inside quotes, and LineToken carries each
 * token's kind and text. A second namespace declares internal token and kind types.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace LorlaLiaCommon.Parsers.CSV
{
    public enum LineTokenTypes
    {
        Delimiter,
        Quote,
        Value,
        /// <summary>
        /// String shares the value of Value, so the two names cannot be told apart at run time.
        /// </summary>
        String = Value
    }

    public class LineToken
    {
        public LineToken(LineTokenTypes type, string text)
        {
            Type = type;
            Text = text;
        }

        public LineTokenTypes Type { get; }

        public string Text { get; }
    }

    /// <summary>
    /// Yields the fields of one line. With Quoted set, a delimiter between quotes belongs to the
    /// field and a doubled quote inside quotes stands for one quote; every delimiter starts a new
    /// field, so "a,,b" gives a, "", b and a trailing delimiter gives a last empty field.
    /// </summary>
    public class LineParser : IEnumerable<string>
    {
        private readonly LineTokenizer tokenizer;

        public LineParser(string line, char delimiter, char quote, bool quoted)
        {
            tokenizer = new LineTokenizer(line, delimiter, quote, quoted);
        }

        public IEnumerator<string> GetEnumerator()
        {
            var field = new StringBuilder();
            bool inQuotes = false;
            // Set only by the quote that closes a quoted run; if the very next token is also a
            // quote, the pair counts as one literal quote.
            bool lastWasClosingQuote = false;
            foreach (LineToken token in tokenizer)
            {
                if (token.Type == LineTokenTypes.Quote)
                {
                    // If the tokens are quote, a, quote, quote, b, quote, the third quote is
                    // appended here and the field becomes a"b; the enclosing quotes themselves are
                    // never added.
                    if (lastWasClosingQuote)
                        field.Append(token.Text);
                    lastWasClosingQuote = inQuotes;
                    inQuotes = !inQuotes;
                    continue;
                }
                // Any other token ends the chance of a doubled quote.
                lastWasClosingQuote = false;
                if (token.Type == LineTokenTypes.Delimiter && !inQuotes)
                {
                    yield return field.ToString();
                    // Resetting Length reuses the same builder for the next field.
                    field.Length = 0;
                }
                else
                    field.Append(token.Text);
            }
            // The last field is yielded even when no tokens came, so an empty token stream gives
            // one empty field and n unquoted delimiters give n+1 fields.
            yield return field.ToString();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace LorlaLiaCommon.Parsers
{
    internal class Token
    {
        private string text;
        private TokenKind kind;
        public Token(TokenKind type, string value)
        {
            Text = value;
            Kind = type;
        }
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        public TokenKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }
    }

    internal enum CsvElement
    {
        Delimiter = 0,
        Quote = 1,
        Value = 2
    }

    internal enum TokenKind
    {
        None = 0,
        Text = 1,
        Number = 2,
        DecimalPoint = 3
    }
}

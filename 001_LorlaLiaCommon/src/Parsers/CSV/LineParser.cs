namespace LorlaLiaCommon.Parsers.CSV
{
    /// <summary>
    /// Public counterpart of CsvElement, with the same three members in the same order.
    /// </summary>
    public enum LineTokenTypes
    {
        Delimiter,
        Quote,
        Value
    }
}

namespace EmbeddedResources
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

    /// <summary>
    /// None is 0, so a default-initialised TokenKind is None.
    /// </summary>
    internal enum TokenKind
    {
        None = 0,
        Text = 1
    }
}

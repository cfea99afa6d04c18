using System;
using System.Collections.Generic;
using System.Text;

namespace LorlaLiaCommon.Parsers
{
    /// <summary>
    /// Splits a number string into digit runs and decimal-point tokens. Every other character is
    /// discarded.
    /// </summary>
    internal class DecimalSplitter : IEnumerable<Token>
    {
        private string mNumber;
        private char mDecimalPoint;

        public DecimalSplitter(string Number, char DecimalPoint)
        {
            this.mNumber       = Number;
            this.mDecimalPoint = DecimalPoint;
        }

        public IEnumerator<Token> GetEnumerator()
        {
            StringBuilder Buffer = new StringBuilder();

            char currentChar;
            string text = this.mNumber;

            int index;

            for (index = 0; index < text.Length; index++)
            {
                currentChar = text[index];

                // Each point gets its own token, so "1..2" keeps both points.
                if (currentChar == this.mDecimalPoint)
                {
                    if (Buffer.Length > 0)
                    {
                        yield return new Token(TokenKind.Number, Buffer.ToString());

                        Buffer.Length = 0;
                    }

                    yield return new Token(TokenKind.DecimalPoint, currentChar.ToString());
                }
                else if (IsNumber(currentChar.ToString()))
                    Buffer.Append(currentChar);
            }

            // Flushes the last digit run. Text with no digits yields no Number token.
            if (Buffer.Length > 0)
            {
                yield return new Token(TokenKind.Number, Buffer.ToString());

                Buffer.Length = 0;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Tested one character at a time, so signs and group separators fail on their own and are
        /// dropped.
        /// </summary>
        private static bool IsNumber(string value)
        {
            if (value == null)
                return false;

            double number = 0;
            return double.TryParse(value, out number);
        }
    }
}

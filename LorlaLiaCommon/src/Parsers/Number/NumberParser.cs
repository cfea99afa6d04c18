namespace LorlaLiaCommon.Parsers.Number
{
    public class NumberParser
    {
        public NumberParser()
        {
        }

        public static bool TryParse(string text, out decimal value)
        {
            value = 0;
            string properFormat = "";
            // Only digits and '.' survive, so "-1,250.5mm" parses as 1250.5 and the sign is lost.
            foreach (Token number in new DecimalSplitter(text, '.'))
                properFormat = properFormat + number.Text;

            return decimal.TryParse(properFormat, out value);
        }
    }
}

using System.IO;
using System.Linq;
using LorlaLiaCommon;
using LorlaLiaCommon.Maths;
using LorlaLiaCommon.Measurements;
using LorlaLiaCommon.Parsers.CSV;
using LorlaLiaCommon.Parsers.Number;
using RalviNia;
using Xunit;

namespace Tests
{
    public class MeasureTests
    {
        [Theory]
        [InlineData("40mm", 40)]
        [InlineData("2' 3 1/2\"", 27.5 * 25.4)]
        [InlineData("2ft", 24 * 25.4)]
        [InlineData("15/16\"", 15.0 / 16 * 25.4)]
        [InlineData("1 7/32\"", (1 + 7.0 / 32) * 25.4)]
        public void AutoParseReadsTheUnitFromTheText(string text, double millimetres)
        {
            bool error;
            double baseMeasure;
            UnitMeasure.AutoParse(text, 1, UnitTypes.Metric, out error, out baseMeasure);
            Assert.False(error);
            Assert.Equal(millimetres, baseMeasure, 6);
        }

        [Fact]
        public void DefaultUnitAndDenominatorApplyToPlainNumbers()
        {
            bool error;
            double baseMeasure;
            Assert.Equal("3 1/2\"", UnitMeasure.AutoParse("3.5", 16, UnitTypes.Inches, out error, out baseMeasure));
            Assert.Equal(88.9, baseMeasure, 6);
            Assert.Equal("1 31/64\"", UnitMeasure.AutoParse("1 31/64", 1, UnitTypes.Inches, out error, out baseMeasure));
            Assert.Equal("40", UnitMeasure.AutoParse("40", 1, UnitTypes.Metric, out error, out baseMeasure));
        }

        [Theory]
        [InlineData("", UnitTypes.Metric)]
        [InlineData("abc", UnitTypes.Metric)]
        [InlineData("abc\"", UnitTypes.Metric)]
        [InlineData("1/0", UnitTypes.Inches)]
        [InlineData("1 2/3/4", UnitTypes.Inches)]
        public void TextThatIsNoMeasureIsAnError(string text, UnitTypes unit)
        {
            bool error;
            double baseMeasure;
            Assert.Equal("", UnitMeasure.AutoParse(text, 32, unit, out error, out baseMeasure));
            Assert.True(error);
            Assert.Equal(0, baseMeasure);
        }

        [Fact]
        public void BaseMeasuresFormatInTheChosenUnit()
        {
            Assert.Equal("40m", UnitMeasure.ConvertBaseMeasureToString(40, 1, UnitTypes.Millimeters));
            Assert.Equal("1 7/8\"", UnitMeasure.ConvertBaseMeasureToString(47.625, 32, UnitTypes.Yards));
            Assert.Equal("2\"", UnitMeasure.ConvertBaseMeasureToString(50.8, 64, UnitTypes.FractialInches));
            Assert.Equal("1/64\"", UnitMeasure.ConvertBaseMeasureToString(25.4 / 64, 64, UnitTypes.Inches));
        }
    }

    public class CsvTests
    {
        [Fact]
        public void ParserReadsQuotedFieldsDelimitersAndDoubledQuotes()
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, new[] { "Name,Size,Note,", "\"Door, left\",\"30\"\"\",,\"\"" });
            var parser = new MaxCsvParser(path);
            Assert.Equal(4, parser.GetFieldCount());
            Assert.True(parser.ReadNextRecord());
            Assert.Equal("Size", parser[1]);
            Assert.True(parser.ReadNextRecord());
            Assert.Equal("Door, left", parser[0]);
            Assert.Equal("30\"", parser[1]);
            Assert.Equal("", parser[2]);
            Assert.Equal("", parser[3]);
            Assert.False(parser.ReadNextRecord());
            File.Delete(path);
        }

        [Fact]
        public void TokenizerSplitsALine()
        {
            var tokens = new LineTokenizer("a,,\"b\"", ',', '"', true).Select(t => t.Type + ":" + t.Text);
            Assert.Equal(new[] { "Value:a", "Delimiter:,", "Delimiter:,", "Quote:\"", "Value:b", "Quote:\"" }, tokens);
        }
    }

    public class NumberTests
    {
        [Theory]
        [InlineData("1,250.5mm", true, 1250.5)]
        [InlineData("abc", false, 0)]
        [InlineData("1.2.3", false, 0)]
        public void NumberParserKeepsDigitsAndPoints(string text, bool ok, double expected)
        {
            decimal value;
            Assert.Equal(ok, NumberParser.TryParse(text, out value));
            Assert.Equal((decimal)expected, value);
        }

        [Fact]
        public void ConversionsUsedByTheJobs()
        {
            Assert.Equal(762, MeasurementConverter.Instance.FootToMillimeter(2.5), 6);
            Assert.Equal(11.9599005, MeasurementConverter.Instance.SquareMeterToSquareYard(10), 6);
            Assert.Equal(1.5m, MeasurementConverter.Instance.MillimeterToMeter(1500m));
            Assert.Equal("1 7/8", MathFraction.SimplifyFraction(1, 14, 16));
            Assert.Equal("3/4", MathFraction.SimplifyFraction(0, 6, 8));
            Assert.Equal(2.31, MathCommon.Instance.RoundUp(2.301, 2), 10);
            Assert.Equal(2.5m, UsefulFunctions.StringCurrencyToDecimal(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol + "2.50"));
            Assert.True(UsefulFunctions.IsEmailAddress("jan_smit@firma.co.za"));
            Assert.True(UsefulFunctions.IsEmailAddress("Jan.Smit@Firma.co.za"));
            Assert.False(UsefulFunctions.IsEmailAddress("not an address"));
            Assert.Equal(10, UsefulFunctions.EnsureNumberIsInRange(5, 10, 20));
        }
    }
}

using RalviNia;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SavedSettingsLoadBack()
        {
            TestSetup.UseTestRegistry();
            Settings.BladeWidth = 3.5;
            Settings.CompanyName = "Acme Cabinets";
            Settings.UnitType = UnitTypes.Feet;
            Settings.TaxPercentage = 15.5m;
            Settings.SaveToDisk();

            Settings.BladeWidth = 0;
            Settings.CompanyName = "";
            Settings.UnitType = UnitTypes.Metric;
            Settings.TaxPercentage = 0;
            Settings.LoadFromDisk();

            Assert.Equal(3.5, Settings.BladeWidth);
            Assert.Equal("Acme Cabinets", Settings.CompanyName);
            Assert.Equal(UnitTypes.FeetDecimal, Settings.UnitType);
            Assert.Equal(15.5m, Settings.TaxPercentage);
            Settings.UnitType = UnitTypes.Metric;
            Settings.SaveToDisk();
        }

        [Fact]
        public void JobCodeCountsUpAndIsSaved()
        {
            TestSetup.UseTestRegistry();
            Settings.StartupJobCodeAutoIncrement = true;
            Settings.StartupJobCodePrefix = "J-";
            Settings.StartupJobCodeSuffix = "/A";
            Settings.StartupJobCodeCounter = 41;

            Assert.Equal("J-42/A", Settings.GetJobCodeAndIncreaseCounter());
            Settings.LoadFromDisk();
            Assert.Equal(42, Settings.StartupJobCodeCounter);

            Settings.StartupJobCodeAutoIncrement = false;
            Assert.Equal("", Settings.GetJobCodeAndIncreaseCounter());
            Assert.Equal(43, Settings.StartupJobCodeCounter);
        }

        [Fact]
        public void ResetPutsBackThePlaceholdersOnly()
        {
            TestSetup.UseTestRegistry();
            Settings.CompanyName = "Acme Cabinets";
            Settings.BladeWidth = 4;
            Settings.Reset();
            Assert.Equal(RalviNia.Properties.Resources.YourCompany, Settings.CompanyName);
            Assert.Equal(RalviNia.Properties.Resources.YourCompanyAddress + " 2", Settings.CompanyAddressStreet2);
            Assert.False(string.IsNullOrEmpty(Settings.CompanyName));
            Assert.Equal(4, Settings.BladeWidth);
        }
    }
}

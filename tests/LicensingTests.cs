using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using App.Licensing;
using WelleDor;
using Xunit;

namespace Tests
{
    public class LicensingTests
    {
        const string NoProductKey = "this is no product key";

        static AssemblyBlobWriter Validator(Security security)
        {
            return (AssemblyBlobWriter)typeof(Security).GetField("validator", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(security);
        }

        [Fact]
        public void WithoutALicenceTheCheckRefuses()
        {
            var security = new Security(NoProductKey);
            Assert.False(security.IsLicensed());
            Assert.False(security.IsTimedLicense());
            Assert.Equal(32767, security.DaysRemaining());
            Assert.Throws<ArgumentException>(() => new Security(""));
        }

        [Fact]
        public void MachineCodeComesFromThisMachine()
        {
            var security = new Security(NoProductKey);
            string expected = Convert.ToBase64String(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName)));
            Assert.Equal(expected, security.MachineCode);
            Assert.Equal(security.MachineCode, new Security(NoProductKey).MachineCode);
        }

        [Fact]
        public void AWrongLicenceCodeIsRefusedAndTheOldKeyKept()
        {
            var security = new Security(NoProductKey);
            security.RegisterLicense("AAAA-BBBB-CCCC");
            Assert.False(security.ValididateLicenseCode("ABCD-1234"));
            Assert.Equal("AAAA-BBBB-CCCC", Validator(security).LicenseKey);
            Assert.False(security.ValididateLicenseCode(""));
            Assert.Equal("AAAA-BBBB-CCCC", Validator(security).LicenseKey);
            Assert.ThrowsAny<Exception>(() => security.ValididateLicenseCode("bad#code"));
            Assert.Equal("AAAA-BBBB-CCCC", Validator(security).LicenseKey);
        }

        [Fact]
        public void RegisteringAWrongCodeLeavesTheProgramUnlicensedAndResetClearsIt()
        {
            var security = new Security(NoProductKey);
            security.RegisterLicense("ABCD-1234");
            Assert.False(security.IsLicensed());
            Assert.Equal(LicenseStatus.NotInitialized, Validator(security).Status);
            security.ResetLicense();
            Assert.Equal("", Validator(security).LicenseKey);
            Assert.False(security.IsLicensed());
        }

        [Fact]
        public void TheRecordReaderReadsWhatTheWriterWrites()
        {
            var written = new AssemblyBlobWriter { IsLocked = true };
            written.LicenseText = "Acme Cabinets";
            written.Count = 30;
            written.ProductId = 5;
            written.MaxUsers = 3;
            written.LicenseData = new byte[] { 1, 2, 3 };
            written.LastChecked = new DateTime(2030, 1, 2, 3, 4, 5);
            written.GracePeriod = TimeSpan.FromDays(7);
            written.TargetAssembly = new AssemblyName("Tool, Version=1.2.3.4");
            written.DisplayName = "Licence 42";

            var read = new AssemblyBlobWriter();
            read.Apply(written.GetNameBlob());
            Assert.Equal(written.Flags, read.Flags);
            Assert.Equal("Acme Cabinets", read.Owner);
            Assert.Equal(30, read.CountValue);
            Assert.Equal(5, read.ProductIdValue);
            Assert.Equal(3, read.MaxUsersValue);
            Assert.Equal(new byte[] { 1, 2, 3 }, read.Checksum);
            Assert.Equal(written.ExpiresAt, read.ExpiresAt);
            Assert.Equal(TimeSpan.FromDays(7), read.Duration);
            Assert.Equal("Tool", read.ProviderAssemblyName.Name);
            Assert.Equal(new Version(1, 2, 3, 4), read.ProviderAssemblyName.Version);
            Assert.Equal("Licence 42", read.Description);
            Assert.Equal(32767, read.DeviceCountValue);
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>Opens the dialog through Edit and works it from its first idle moment.</summary>
        static bool EditWith(AssemblyBlobWriter license, EntryMode mode, Action<ActivationForm> work)
        {
            Exception failure = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                Application.Idle -= idle;
                var form = Application.OpenForms.OfType<ActivationForm>().Single();
                try { work(form); }
                catch (Exception ex) { failure = ex; form.Close(); }
            };
            Application.Idle += idle;
            bool result = license.Edit("Acme", "http://localhost/", mode);
            if (failure != null)
                throw new Exception("dialog", failure);
            return result;
        }

        [Fact]
        public void ActivationDialogReportsWhatItCannotParse()
        {
            TestSetup.UseTestRegistry();
            var license = new AssemblyBlobWriter(ProductConstants.ApplicationName, "AAAA");
            license.IsLocked = true;
            license.LicenseText = "Licence text of Acme";
            license.IsLocked = false;

            Assert.False(EditWith(license, EntryMode.Local, form =>
            {
                Assert.True(Find<Panel>(form, "__panel_english_add_license").Visible);
                form.Close();
            }));

            Assert.False(EditWith(license, EntryMode.ShowLicense, form =>
            {
                Assert.True(Find<Panel>(form, "__panel_licenseid").Visible);
                Assert.True(Find<Button>(form, "__ok").Enabled);
                form.AllowRenewal = true;
                Find<Button>(form, "__maintenance").PerformClick();
                var error = Find<Label>(form, "__license_parse_error");
                Assert.False(error.Visible);

                Find<Button>(form, "_parse").PerformClick();
                Assert.True(error.Visible);
                Assert.StartsWith("Please enter some license data", error.Text);

                Find<TextBox>(form, "__text_license").Text = "pasted text that is no licence";
                Find<Button>(form, "_parse").PerformClick();
                Assert.StartsWith("Sorry: Your license file could not be parsed.", error.Text);

                Find<Button>(form, "__install_on_trial_machine").PerformClick();
                Assert.True(Find<Panel>(form, "__panel_copy_id_to_clipboard").Visible);
                Assert.Equal("Licence text of Acme", Find<TextBox>(form, "_ooof").Text);

                Find<Button>(form, "_back_to_add").PerformClick();
                Find<Button>(form, "_submit_license").PerformClick();
                Find<Button>(form, "__ok").PerformClick();
            }));
            Assert.Empty(Application.OpenForms.OfType<ActivationForm>());
        }
    }
}

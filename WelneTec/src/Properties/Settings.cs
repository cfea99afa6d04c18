namespace WelneTec.Properties
{
    /// <summary>
    /// The application settings of WelneTec: CurrencyFormat is the format that prices are shown
    /// with, "c" being the current culture's currency format.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("c")]
        public string CurrencyFormat
        {
            get { return (string)this["CurrencyFormat"]; }
        }
    }
}

namespace FormGen.Properties
{
    using System.Configuration;

    /// <summary>
    /// Application settings, stored by CustomSettingsProvider
    /// </summary>
    [SettingsProvider(typeof(CustomSettingsProvider))]
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("PHP Form Builder")]
        public string ApplicationName
        {
            get { return (string)this["ApplicationName"]; }
        }
    }
}

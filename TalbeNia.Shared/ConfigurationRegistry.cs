using System.Globalization;
using Microsoft.Win32;

namespace TalbeNia.Shared
{
    /// <summary>
    /// Options kept in the current user's registry.
    /// </summary>
    public static class ConfigurationRegistry
    {
        private const string LocaleValueName = "Culture";

        /// <summary>
        /// Returns null when no culture has been saved under the key.
        /// </summary>
        public static CultureInfo GetLocaleRegistry(string keyPath)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
            {
                string name = (key == null) ? null : key.GetValue(LocaleValueName) as string;
                if (name == null)
                    return null;
                return CultureInfo.GetCultureInfo(name);
            }
        }

        public static void SetLocaleRegistry(string keyPath, CultureInfo culture)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
            {
                key.SetValue(LocaleValueName, culture.Name);
            }
        }
    }
}

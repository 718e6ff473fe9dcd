/*
 * Supplies localized text through a lazily created single instance. The instance wraps a
 * ResourceManager over the StringResource resources of this assembly. The constructor lists the
 * supported cultures: "en" first, then every subfolder of the application base directory whose
 * name exactly matches a known culture name. GetAppText and GetDomainText both look the key up in
 * the resources and fall back to the key itself. SetLanguageByCurrentOption sets the thread's UI
 * culture from a registry value and stores the current culture there when none is saved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading;

using System.Data;

namespace TalbeNia.Shared
{
    public class LocalText
    {
        private static LocalText _instance;
        private ResourceManager  _resourceManager;

        private DataTable      _defaultApplicationTable;
        private DataTable  _localApplicationTable;
        /// <summary>
        /// This is public and static, and is set only by SetLanguageByCurrentOption. It stays null
        /// until that method runs.
        /// </summary>
        public static CultureInfo _currentCultureInfo;

        private Dictionary<string, string> _textDictionary = new Dictionary<string, string>();
        private DataTable           _defaultDomainTable;
        private DataTable  _localDomainTable;

        private List<string> _supportCultureSymbols = new List<string>();
        public List<string> SupportCultureSymbols
        {
            get
            {
                return _supportCultureSymbols;
            }
        }

        private LocalText()
        {
            _resourceManager = new ResourceManager("TalbeNia.Shared.Localize.StringResource", typeof(LocalText).Assembly);

            _supportCultureSymbols.Add("en");

            string[] languageFolders = Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory);
            foreach (string path in languageFolders)
            {

                string foldername = Path.GetFileNameWithoutExtension(path);

                CultureInfo ci = null;
                try
                {
                    // CultureExists compares names exactly and is case-sensitive, so a folder
                    // named "DE" does not match "de". Folders that fail the check, or throw, are
                    // skipped.
                    if (!CultureExists(foldername)) continue;

                    ci = CultureInfo.GetCultureInfo(foldername);
                }
                catch
                {
                    continue;
                }
                _supportCultureSymbols.Add(ci.ToString());
            }
        }

        public string GetAppText(string key)
        {
             string text = _resourceManager.GetString(key);

             // When the resources have no entry for the key, the key itself is returned, so
             // callers always get a non-null string.
             if (text == null) return key;

             return text;

        }

        public string GetDomainText(string key)
        {
             string text = _resourceManager.GetString(key);

             if (text == null) return key;

             return text;
        }

        private bool CultureExists(string name)
        {
            var allCultures = CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures);
            foreach (CultureInfo ci in allCultures)
            {
                if (ci.Name.Equals(name))
                    return true;
            }
            return false;
        }

        

        private string GetFileName(string thisPath)
        {
            // Every ".lang" and ".\\" in the string is removed, not only at the ends.
            thisPath = thisPath.Replace(".lang", "");
            thisPath = thisPath.Replace(".\\", "");
            return thisPath;
        }

        private string GetFileType(string thisPath)
        {
            // "Application" is tested first, so a path containing both words is typed as
            // Application.
            if (thisPath.Contains("Application")) { return "Application"; }
            else if (thisPath.Contains("DomainTerm")) { return "DomainTerm"; }
            else { return string.Empty; }
        }

        /// <summary>
        /// For "C:\lang\Application-de.lang", fileName is "Application-de.lang". The part after
        /// the first '-' is kept, minus the 5 characters of ".lang", which gives "de".
        /// </summary>
        private string GetCultureKey(string thisPath)
        {
            int len = thisPath.Length - thisPath.LastIndexOf("\\");
            string fileName = thisPath.Substring(thisPath.LastIndexOf("\\") + 1, len - 1);
            int start = fileName.IndexOf('-') + 1;
            string cultureKey = fileName.Substring(start, fileName.Length - start - 5);
            return cultureKey;
        }

        /// <summary>
        /// The instance is built on the first call, and the later calls reuse it.
        /// </summary>
        public static LocalText GetInstance()
        {
            if (_instance == null)
            {
                _instance = new LocalText();
            }
            return _instance;
        }
        
        private string GetTextFromTable(DataTable targetTable, string key)
        {
            if (targetTable == null) return string.Empty;

            // Single quotes are doubled so the key is safe inside the DataTable filter expression.
            // A null key is searched as an empty string.
            var result = targetTable.Select("Key = '" + (key ?? string.Empty).Replace("'", "''") + "'");
            if (result.Length > 0)
            {
                // The first matching row's second column is returned. The result is null when that
                // value is not a string.
                return result[0].ItemArray[1] as String;
            }
            return string.Empty;
        }

        public static void SetLanguageByCurrentOption()
        {
            CultureInfo currentCulture = ConfigurationRegistry.GetLocaleRegistry("Software\\S-NET pro2\\Locale");
            // When no locale is stored, the thread's current UI culture is written back to the
            // registry, so later runs read it from there.
            if (currentCulture == null)
            {
                currentCulture = Thread.CurrentThread.CurrentUICulture;
                ConfigurationRegistry.SetLocaleRegistry("Software\\S-NET pro2\\Locale", currentCulture);
                Thread.CurrentThread.CurrentUICulture = currentCulture;
            }
            else
            {
                Thread.CurrentThread.CurrentUICulture = currentCulture;
            }

            _currentCultureInfo = currentCulture;
        }
    }
}

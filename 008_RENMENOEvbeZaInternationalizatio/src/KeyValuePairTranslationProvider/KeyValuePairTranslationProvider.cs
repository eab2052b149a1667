/*
 * Serves translations from text resources embedded in the executing assembly. Construction maps
 * each culture to its resource name; ChangeLanguage picks the exact culture, else its neutral
 * language, else German, and reloads that resource's key=value lines into the dictionary
 * TranslateString reads. Before ChangeLanguage runs, every key comes back marked as missing.
 */
namespace RENMENO.EvbeZa.Internationalization.KeyValuePairTranslationProvider
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Resources;

    public class KeyValuePairTranslationProvider : ITranslationProvider
    {
        /// <summary>
        /// Culture to manifest resource name, filled by ScanLanguages; its keys are the supported
        /// Languages.
        /// </summary>
        private Dictionary<CultureInfo, string> resources;

        private Dictionary<string, string> translations;
        
        private CultureInfo fallBack;

        public KeyValuePairTranslationProvider()
        {
            this.resources = new Dictionary<CultureInfo, string>();
            this.translations = new Dictionary<string, string>();
            this.fallBack = new CultureInfo("de");

            this.ScanLanguages();
        }

        public KeyValuePairTranslationProvider(CultureInfo initialCultureInfo) :
            this()
        {
            this.ChangeLanguage(initialCultureInfo);
        }

        public CultureInfo CurrentCulture { get; private set; }

        public string TranslateString(string resourceKey)
        {
            if (translations.ContainsKey(resourceKey))
            {
                return this.translations[resourceKey];
            }
            else
            {
                // Unknown keys come back wrapped in exclamation marks, e.g. Save gives !Save!.
                return string.Format("!{0}!", resourceKey);
            }
        }

        public void ChangeLanguage(CultureInfo cultureInfo)
        {
            // Neutral culture from the two-letter code, e.g. en-US gives en, tried when the exact
            // culture has no resource.
            var genericCultureInfo = new CultureInfo(cultureInfo.TwoLetterISOLanguageName);

            if (this.resources.ContainsKey(cultureInfo))
            {
                this.CurrentCulture = cultureInfo;
            }
            else if (this.resources.ContainsKey(genericCultureInfo))
            {
                this.CurrentCulture = genericCultureInfo;
            }
            else
            {
                this.CurrentCulture = fallBack;
            }

            // A fresh dictionary so keys from the previous language cannot linger.
            this.translations = new Dictionary<string, string>();
            this.ImportTranslations(this.CurrentCulture);
        }

        public IList<CultureInfo> Languages
        {
            get
            {
                return this.resources.Keys.ToList().AsReadOnly();
            }
        }

      
        private void ScanLanguages()
        {
            var startPart = "RENMENO.EvbeZa.Internationalization.Translations.";
            var ext = ".txt";
            // find all resources with start part and extension
            var assembly = Assembly.GetExecutingAssembly();
            var manifestItems = assembly.GetManifestResourceNames();
            // For RENMENO.EvbeZa.Internationalization.Translations.en.txt the text between prefix
            // and extension is en, which becomes the culture key.
            var resources = manifestItems.Where(x=>x.StartsWith(startPart)&& x.EndsWith(ext));
            // extract cultures
            var infos =resources.Select(x => new { Path = x, Culture = x.Substring(startPart.Length, x.Length - startPart.Length - ext.Length) });
            this.resources = infos.ToDictionary(x => new CultureInfo(x.Culture), x => x.Path);
        }

        private void ImportTranslations(CultureInfo cultureInfo)
        {
            Stream s = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream(resources[cultureInfo]);

            using (TextReader txtr = new StreamReader(s))
            {
                string line;
                while ((line = txtr.ReadLine()) != null)
                {
                    var index = line.IndexOf('=');
                    // Lines without '=' or starting with it are skipped; only the first '='
                    // splits, so a=b=c gives key a and value b=c.
                    if (index > 0)
                    {
                        string key = line.Substring(0, index);
                        // Ampersands become underscores and the two characters backslash n become
                        // a line break.
                        string val = line.Substring(index + 1)
                            .Replace('&', '_')
                            .Replace("\\n", Environment.NewLine);
                        // A key repeated within one file makes Add throw ArgumentException.
                        this.translations.Add(key, val);
                    }
                }
            }
        }
    }
}

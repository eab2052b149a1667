/*
 * Serves translations from XML files in a directory. Scan reads every *.xml file there and maps
 * the culture attribute of each Translations element to its file; ChangeLanguage resolves the
 * exact culture, its neutral language or German and reloads that element, flattening nested Group
 * and Translation elements into keys joined by underscores. The parameterless constructor leaves
 * everything empty, so Scan and ChangeLanguage must run before lookups.
 */
namespace RENMENO.EvbeZa.Internationalization.XmlTranslationProvider
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Xml.Linq;
    using RENMENO.EvbeZa.Common;

    public class XmlTranslationProvider : ITranslationProvider
    {
        private Dictionary<CultureInfo, FileInfo> resources = new Dictionary<CultureInfo, FileInfo>();
        private Dictionary<string, string> translations = new Dictionary<string, string>();
        private CultureInfo fallback = new CultureInfo("de");

        public XmlTranslationProvider(DirectoryInfo scanDir, CultureInfo initialCultureInfo)
        {
            // Scan must come first because ChangeLanguage chooses among the scanned cultures.
            this.Scan(scanDir);
            this.ChangeLanguage(initialCultureInfo);
        }

        public XmlTranslationProvider(DirectoryInfo scanDir) :
            this(scanDir, Thread.CurrentThread.CurrentUICulture)
        {
        }

        public XmlTranslationProvider()
        {

        }

        public CultureInfo CurrentCulture { get; private set; }

        public string TranslateString(string resourceKey)
        {
            // No fallback text here: a missing key makes the indexer throw KeyNotFoundException.
            return this.translations[resourceKey];
        }

        public void ChangeLanguage(CultureInfo cultureInfo)
        {
            // e.g. fr-CA is tried as fr when no file declares fr-CA.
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
                this.CurrentCulture = this.fallback;
            }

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

        public void Scan(DirectoryInfo dir)
        {
            // Only files directly in the directory; a culture declared twice makes ToDictionary
            // throw ArgumentException.
            var files = dir.GetFiles("*.xml");
            this.resources = this.GetCultures(files).ToDictionary(x => x.Item1, x => x.Item2);
        }

        /// <summary>
        /// Each file is loaded once and may yield several cultures, one per Translations element,
        /// all mapped to the same file; every such element needs a culture attribute.
        /// </summary>
        private IEnumerable<Tuple<CultureInfo, FileInfo>> GetCultures(FileInfo[] files)
        {
            // iterate over all xml translation files in directory
            foreach (var ele in files
                .Select(x => new { File = x, XDoc = XDocument.Load(x.FullName) })
                .Select(x => new
                {
                    File = x.File,
                    TranslationElement = x.XDoc
                    .Descendants("Translations")
                    .GetEnumerator()
                }))
            {
                using (var enumerator = ele.TranslationElement)
                {
                    while (enumerator.MoveNext())
                    {
                        var translationElement = enumerator.Current;

                        // extract culture
                        var cultureName = translationElement.Attribute("culture").Value;
                        var cultureInfo = new CultureInfo(cultureName);

                        // yield CultureInfo and corresponding FileInfo
                        yield return Tuple.Create(cultureInfo, ele.File);
                    }
                }
            }
        }

        private void ImportTranslations(CultureInfo cultureInfo)
        {
            var fi = this.resources[cultureInfo];
            // The file is read again here rather than kept from scanning.
            var xdoc = XDocument.Load(fi.FullName);

            var elems = xdoc.Descendants("Translations");

            // Single needs exactly one element whose culture attribute equals cultureInfo.Name,
            // e.g. en-US; none or several throw.
            var translations = elems.Single(x => x.Attribute("culture")
                .Value.Equals(cultureInfo.Name));

            this.ReadTranslations(translations);
        }

        private void ReadTranslations(XElement translations)
        {
            // One path shared across the whole walk, holding names innermost first.
            var path = new LinkedList<string>();

            translations.Elements()
                .Where(x => x.Name.LocalName.Equals("Group")
                            || x.Name.LocalName.Equals("Translation"))
                .Iter(
                    x => this.ReadTranslationsRecursive(x, path)
                    );
        }

        private void ReadTranslationsRecursive(
            XElement translationElement,
            LinkedList<string> path)
        {
            // Every Group or Translation needs a name attribute.
            path.AddFirst(translationElement.Attribute("name").Value);

            // Groups can carry text too, so a group can be a key as well as a prefix.
            if (translationElement.Attribute("text") != null)
            {
                this.AddToDictionary(
                    path, 
                    translationElement.Attribute("text").Value);
            }

            // Children of a Translation element are not read.
            if (translationElement.HasElements
                && translationElement.Name.LocalName.Equals("Group"))
            {
                translationElement.Elements()
                    .Where(x => x.Name.LocalName.Equals("Group")
                            || x.Name.LocalName.Equals("Translation"))
                    .Iter(
                        x => this.ReadTranslationsRecursive(x, path)
                        );
            }

            // Popping the name restores the path for the next sibling.
            path.RemoveFirst();
        }

        public void AddToDictionary(LinkedList<string> path, string translationText)
        {
            var sb = new System.Text.StringBuilder();

            // Reversing puts outer groups first; segments are joined by '_', so Translation Save
            // inside Group Menu becomes Menu_Save.
            path.Reverse().Iteri((x,i) =>
                {
                    sb.Append(x);
                    if (i < path.Count - 1)
                        sb.Append('_');
                });

            // A key produced twice makes Add throw ArgumentException.
            this.translations.Add(sb.ToString(), translationText);
        }
    }
}

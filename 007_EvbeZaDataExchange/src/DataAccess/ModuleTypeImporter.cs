/*
 * Loads module type records from the XML file at Path and turns each Module element into a
 * ModuleType through a table of per-field setters. GetModuleTypes is the only working read path.
 * It opens the file, checks that the root element exists and has a Version attribute at or above
 * the minimum, then verifies and fills each module in turn. A module lacking any field named in
 * the setter table is skipped, while a bad version or an unconvertible value aborts the whole
 * import. ValueConversions supplies the comma-decimal number format and lenient parsers that turn
 * placeholder values into null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Globalization;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.SearchResults;
using System.Collections.ObjectModel;
using RENMENO.EvbeZa.Common;
using EvbeZa.DataExchange.DataAccess;

namespace EvbeZa.DataExchange.DataAccess
{
    /// <summary>
    /// Implements the access interfaces only for bulk reading from a file; every other interface
    /// member throws NotSupportedException.
    /// </summary>
    public class ModuleTypeImporter : IModuleTypeAccess, IDataAccess
    {
        #region Fields

        /// <summary>
        /// Name the document's root element must have; ImportFromXmlDocument throws when the root
        /// is named otherwise.
        /// </summary>
        private static string moduleRootName = "Module_Benutzer";
        /// <summary>
        /// Attribute on the root whose value, such as "V1.60", is checked against minVersion.
        /// </summary>
        private static string versionAttribute = "Version";

        //this is the first version where the Kategorie tag appeared
        private static string minVersion = "1.53";

        /// <summary>
        /// Maps each element name expected inside a Module to a setter that converts its text and
        /// stores it. The keys double as the required-field list in VerifyModuleData, so adding an
        /// entry makes that element mandatory for every module. Setters using Convert throw
        /// FormatException on empty or malformed text. Setters using ValueConversions store null,
        /// or 0 where ?? 0 is applied, for blanks, "---" or -999.
        /// </summary>
        static Dictionary<string, Action<IModuleType, string>> propertySetters = new Dictionary<string, Action<IModuleType, string>>
        {
            {"Hersteller",                                  (mod,val)=>mod.Manufacturer = val.Replace(" *User*","")},
            {"Modulbezeichnung",                            (mod,val)=>mod.Name = val},
            {"MaterialID",                                  (mod,val)=>mod.CellTechnologyID = Convert.ToInt32(val)},
            {"Nennleistung",                                (mod,val)=>mod.PModMPP = Convert.ToDouble(val, ValueConversions.Format)},
            {"MppSpannung",                                 (mod,val)=>mod.UModMPP = Convert.ToDouble(val, ValueConversions.Format)},
            {"Toleranz_MppSpg",                             (mod,val)=>mod.ToleranceModUMPP = ValueConversions.ConvertToDouble(val)},
            {"MppStrom",                                    (mod,val)=>mod.IModMPP = Convert.ToDouble(val, ValueConversions.Format)},
            {"Toleranz_MppStrom",                           (mod,val)=>mod.ToleranceModIMPP = ValueConversions.ConvertToDouble(val)},
            {"Leerlaufspannung",                            (mod,val)=>mod.UMod0 = Convert.ToDouble(val, ValueConversions.Format)},
            {"Toleranz_Leerlaufspg",                        (mod,val)=>mod.ToleranceModU0 = ValueConversions.ConvertToDouble(val)},
            {"Kurzschlussstrom",                            (mod,val)=>mod.IModSC = Convert.ToDouble(val, ValueConversions.Format)},
            {"Toleranz_Kurzschlussstrom",                   (mod,val)=>mod.ToleranceModISC = ValueConversions.ConvertToDouble(val)},
            {"AnzahlZellenInModul",                         (mod,val)=>mod.CellsCount = ValueConversions.ConvertToInt(val)},
            {"ZulaessigeSystemspannungModul",               (mod,val)=>mod.UModMax = Convert.ToDouble(val, ValueConversions.Format)},
            {"StcWirkungsgrad",                             (mod,val)=>mod.EtaMod = Convert.ToDouble(val, ValueConversions.Format)},
            {"TemperaturkoeffizientLeerlaufspannung",       (mod,val)=>mod.TempModU0rel = ValueConversions.ConvertToDouble(val) ?? 0},
            {"TemperaturkoeffizientKurzschlussstrom",       (mod,val)=>mod.TempModISCrel = ValueConversions.ConvertToDouble(val)},
            {"TemperaturkoeffizientMppSpannung",            (mod,val)=>mod.TempModUMPPrel = ValueConversions.ConvertToDouble(val)},
            {"TemperaturkoeffizientMppStrom",               (mod,val)=>mod.TempModIMPPrel = ValueConversions.ConvertToDouble(val)},
            {"TKLeerlaufspannungAbsolut",                   (mod,val)=>mod.TempModU0 = Convert.ToDouble(val, ValueConversions.Format)},
            {"TKKurzschlussstromAbsolut",                   (mod,val)=>mod.TempModISC = ValueConversions.ConvertToDouble(val)},
            {"TKMppStromAbsolut",                           (mod,val)=>mod.TempModIMPP = ValueConversions.ConvertToDouble(val)},
            {"Laenge",                                      (mod,val)=>mod.ModuleLength = ValueConversions.ConvertToDouble(val) ?? 0},
            {"Breite",                                      (mod,val)=>mod.ModuleWidth = ValueConversions.ConvertToDouble(val) ?? 0},
            {"Gewicht",                                     (mod,val)=>mod.ModuleWeight = ValueConversions.ConvertToDouble(val)},
            {"Kategorie",                                   (mod,val)=>SetGroundingFromCategory(mod,(Category)Enum.Parse(typeof(Category),val))},
        };
        
        #endregion //Fields

        #region Types

        /// <summary>
        /// Flags read from the Kategorie element. Enum.Parse accepts a name, a comma-separated list
        /// such as "Updated, Grounding", or a number, so "3" sets Updated and Grounding.
        /// </summary>
        [Flags]
        enum Category
        {
            None=0,
            Updated=1,
            Grounding=2,
            PositiveGrounding=4,
            NegativeGrounding=8
        }

        #endregion //Types

        #region Static
        /// <summary>
        /// Each flag sets one boolean on its own. For example, 10 (Grounding plus
        /// NegativeGrounding) marks grounding and negative grounding required and leaves IsRelevant
        /// and positive grounding false.
        /// </summary>
        static void SetGroundingFromCategory(IModuleType module, Category category)
        {
            module.IsRelevant = category.Contains(Category.Updated);
            module.IsGeneratorGroundRequired = category.Contains(Category.Grounding);
            module.IsPositiveGeneratorGroundRequired = category.Contains(Category.PositiveGrounding);
            module.IsNegativeGeneratorGroundRequired = category.Contains(Category.NegativeGrounding);
        }
        #endregion
        #region IModuleTypeAccess

        /// <summary>
        /// File read by GetModuleTypes and quoted in every error message; the parameterless
        /// constructor leaves it empty, so it has to be set before importing.
        /// </summary>
        public string Path { get; set; }

        public ModuleTypeImporter() : this(string.Empty) { }

        public ModuleTypeImporter(string path)
        {
            this.Path = path;

            FnGetNewModuleType =
                () => new ModuleType();
        }

        /// <summary>
        /// Factory called once per module by GetFilledModule; it has to return a new instance on
        /// each call, since every result is added to the returned list.
        /// </summary>
        public Func<ModuleType> FnGetNewModuleType { get; set; }

        #region Not Supported
        
        /// <summary>
        /// Lookups, searches and writes are not available from a file importer, so each member in
        /// this region throws NotSupportedException.
        /// </summary>
        public ModuleType GetModuleType(Guid ModuleTypeID)
        {
            throw new NotSupportedException();
        }

        public ModuleType GetModuleTypeByRenmenoId(int renmenoModuleId)
        {
            throw new NotSupportedException();
        }

        public ModuleType GetModuleTypeByName(string name, string manufacturer)
        {
            throw new NotSupportedException();
        }

        public Guid AddModuleType(ModuleType moduleType)
        {
            throw new NotSupportedException();
        }

        public Guid UpdateModuleType(ModuleType moduleType)
        {
            throw new NotSupportedException();
        }

        public void DeleteModuleType(Guid id)
        {
            throw new NotSupportedException();
        }

        public void ReassignManufacturer(Guid oldId, Guid newId)
        {
            throw new NotSupportedException();
        }

        public IList<ModuleType> GetModuleTypes(Guid moduleManufacturerID)
        {
            throw new NotSupportedException();
        }

        public IList<Tuple<Guid, string>> GetModuleTypeIndex(Guid manufacturerId)
        {
            throw new NotSupportedException();
        }

        public IList<ModuleTypeSearchResult> SearchModule(string searchText, Guid moduleManufacturerId, string moduleMaterial, bool performanceIsChecked, int performanceMin, int PerformanceMax, bool onlyCurrentModules)
        {
            throw new NotSupportedException();
        }

        public ICellTechnology GetMaterial(int materialId)
        {
            throw new NotSupportedException();
        }

        public IList<ICellTechnology> GetTechnologies()
        {
            throw new NotSupportedException();
        }

        public Dictionary<int, string> GetMaterials()
        {
            throw new NotSupportedException();
        }

        public int GetModuleTypeCount()
        {
            throw new NotSupportedException();
        }
        public bool ModuleExists(Guid manufacturerId, string name)
        {
            throw new NotSupportedException();
        }

        public ObservableCollection<ModuleTypeSearchResult> GetFavorites()
        {
            throw new NotSupportedException();
        }
         public ObservableCollection<ModuleTypeSearchResult> GetUserModules()
        {
            throw new NotSupportedException();
        }
        #endregion //Not Supported

        /// <summary>
        /// Reads and parses the file anew on each call; errors from opening or parsing the file
        /// reach the caller unchanged.
        /// </summary>
        public IList<ModuleType> GetModuleTypes()
        {
            return this.ImportModulesFromSD1X();
        }

        #endregion //IModuleTypeAccess

        #region  Methods

        private List<ModuleType> ImportModulesFromSD1X()
        {
            // DtdProcessing.Parse lets files with a DOCTYPE load, a null XmlResolver keeps
            // external resources from being fetched, and IgnoreWhitespace drops formatting text
            // nodes.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null, IgnoreWhitespace = true };
            using (var reader = XmlReader.Create(Path, settings))
            {
                var doc = XDocument.Load(reader);
                return ImportFromXmlDocument(doc);
            }
        }

        private List<ModuleType> ImportFromXmlDocument(XDocument doc)
        {
            // doc.Element looks only at the root, so a Module_Benutzer element nested deeper is
            // not found.
            var moduleRoots = doc.Element(moduleRootName);
            if (moduleRoots == null) throw DataExchangeException.CreateFormatted("{0} does not contain an element named {1}",Path,moduleRootName);

            // The version is checked before any module is read, so an unsupported file yields no
            // modules at all.
            VerifyVersion(moduleRoots);

            // Only direct children named Module are read; other children of the root are ignored.
            var modules = moduleRoots.Elements("Module");

            return ExtractModules(modules);
        }

        private List<ModuleType> ExtractModules(IEnumerable<XElement> modulesAsXml)
        {
            List<ModuleType> modules = new List<ModuleType>();
            

            // Modules are verified and filled one at a time in document order. A
            // RequiredFieldMissingException skips just that module. Any other exception, such as a
            // conversion failure from GetFilledModule, ends the import and discards the modules
            // already collected.
            modulesAsXml.Iter(x =>
            {
                try
                {
                    VerifyModuleData(x);
                    modules.Add(GetFilledModule(x));
                }
                catch (RequiredFieldMissingException)
                {
                }
            });

            return modules;
        }

        private void VerifyModuleData(XElement moduleAsXml)
        {
            HashSet<string> fieldsSet = new HashSet<string>();

            // The set holds local names, so namespace prefixes are ignored and repeated elements
            // count once.
            moduleAsXml.Elements().Select(x => x.Name.LocalName).Iter(x => fieldsSet.Add(x));

            // Every key of propertySetters is required, including Kategorie; the first missing key
            // ends the check with an exception.
            propertySetters.Keys.Iter(
                x =>
                {
                    if (!fieldsSet.Contains(x))
                    {
                        throw new RequiredFieldMissingException(x, this.Path);
                    }
                });

        }

        private ModuleType GetFilledModule(XElement moduleAsXml)
        {
            var moduleType = FnGetNewModuleType();

            propertySetters.Keys.Iter(
                x =>
                {
                    try
                    {
                        // Element(x) is not null here because VerifyModuleData ran first; if an
                        // element repeats, the first one is used.
                        propertySetters[x](moduleType, moduleAsXml.Element(x).Value);
                    }
                    catch (FormatException)
                    {
                        // Only FormatException is translated here. An unknown Kategorie name makes
                        // Enum.Parse throw ArgumentException, and an out-of-range MaterialID
                        // throws OverflowException; both pass through unchanged. moduleType.Name
                        // holds whatever has been set so far and may be null.
                        throw DataExchangeException.CreateFormatted("Element {0} of module {1} in {2} could not be converted", x, moduleType.Name, Path);
                    }
                });

            return moduleType;
        }

        private void VerifyVersion(XElement modulesRoot)
        {
            var versionAttributeXml = modulesRoot.Attribute(versionAttribute);

            if (versionAttributeXml == null) throw DataExchangeException.CreateFormatted("Element {0} in {1} does not contain a {2} attribute", modulesRoot.Name,Path,versionAttribute);

            var version = versionAttributeXml.Value;

            // The value must begin with an uppercase V, as in "V1.60"; the remainder "1.60" is
            // then compared with minVersion.
            if (!version.StartsWith("V")) throw DataExchangeException.CreateFormatted("Element {0} in {1} has a {2} attribute but is does not start with the letter 'V': {3}",modulesRoot.Name,Path,versionAttribute,version);

            var versionsMatches = CompareVersions(minVersion,version.Substring(1));

            if (!versionsMatches)
            {
                throw new VersionNotSupportedException(minVersion, version, Path);
            }
        }


        /// <summary>
        /// Compares the required version to the actual
        /// Version numbers are tuples of numbers separated by dots each
        /// Examples:
        /// "23"
        /// "2.4.7"
        /// Required version may contain less numbers or the same amount as actual
        /// If actual has less numbers it wont pass
        /// </summary>
        /// <param name="required"></param>
        /// <param name="actual"></param>
        /// <returns></returns>
        public static bool CompareVersions(string required, string actual)
        {
            // required is parsed outside the try, so a malformed required string throws
            // FormatException directly rather than a DataExchangeException.
            var requiredArray = required.Split('.').Select(x => Convert.ToInt32(x)).ToArray();
            int[] actualArray = null;
            try
            {
                actualArray = actual.Split('.').Select(x => Convert.ToInt32(x)).ToArray();
            }
            catch (Exception ex)
            {
                throw new DataExchangeException(string.Format("Could not determine Versionnumber from {0}", actual), ex);
            }

            // For example, required "1.53" with actual "2" throws here even though 2 is the larger
            // number.
            if (actualArray.Length < requiredArray.Length)
                throw DataExchangeException.CreateFormatted("Version attribute must contain at least {0} numbers separated by dots. Example: {1} Actual: {2}",
                    requiredArray.Length, minVersion, actual);

            // Compares number by number and decides at the first difference. "1.53" against "1.60"
            // returns true at 53 < 60, and against "1.5" returns false at 53 > 5. Against "1.53.2"
            // it runs out of required numbers and returns true.
            for (int i = 0; i < requiredArray.Length; i++)
            {
                if (requiredArray[i] < actualArray[i])
                    return true;

                if (requiredArray[i] > actualArray[i])
                    return false;
            }
            return true;
        }

        #endregion //Methods
    }

    /// <summary>
    /// Parsing helpers shared by the propertySetters table and passed as the format to its Convert
    /// calls.
    /// </summary>
    public static class ValueConversions
    {
        #region Static
        public static readonly NumberFormatInfo Format;
        public static readonly NumberStyles Style;

        static ValueConversions()
        {
            // A new NumberFormatInfo starts with invariant settings; only the decimal separator is
            // changed to a comma.
            Format = new NumberFormatInfo();
            Format.NumberDecimalSeparator = ",";

            // NumberStyles.Any also admits signs, surrounding white space, thousands separators,
            // currency symbols and exponents.
            Style = NumberStyles.Any;
        }

        public static double? ConvertToDouble(string val)
        {
            double result;

            // Blank text and "---" count as absent values, so the property receives null instead
            // of an exception being raised.
            if (string.IsNullOrWhiteSpace(val) || "---".Equals(val)) return null;

            var isdouble = double.TryParse(val, Style, Format, out result);

            if (!isdouble) return null;

            // An exact -999 also yields null, so the caller cannot tell it apart from blank or
            // unparsable text.
            if (result.Equals(-999)) return null;

            return result;
        }

        public static int? ConvertToInt(string val)
        {
            int result;

            if (string.IsNullOrWhiteSpace(val) || "---".Equals(val)) return null;

            // Uses the same format and style as ConvertToDouble, so blank text, "---", unparsable
            // text and -999 all yield null.
            var isint = int.TryParse(val, Style, Format, out result);

            if (!isint) return null;

            if (result.Equals(-999)) return null;

            return result;
        }
        #endregion
    }
}

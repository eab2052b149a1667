/*
 * Reads module manufacturers from the XML file at Path; every other member of the access interface
 * throws NotSupportedException. Loading ignores DTDs and uses no resolver. The root element must
 * carry a Version attribute of the form V plus dotted numbers, and that version must be at least
 * minVersion. Each Manufacturer child element is then checked for the fields listed in
 * propertySetters and filled through those setters. ImportFuns.CompareVersions does the
 * number-by-number version comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Common;

namespace EvbeZa.DataExchange.DataAccess {

	public class ManufacturerImporter : IModuleManufacturerAccess, IDataAccess {

		static string moduleRootName = "Hersteller_x0020__x0028_Manufacturer_x0029_";
		static string versionAttribute = "Version";
		/// <summary>
		/// Compared number by number, not as text, so "1.60" passes and "1.5" fails.
		/// </summary>
		static string minVersion = "1.53";

		public string Path { get; set; }

		public ManufacturerImporter() : this(String.Empty) { }

		public ManufacturerImporter(string path)	{
			Path = path;
			// The default factory creates plain instances; callers can replace it to supply their
			// own ModuleManufacturer objects.
			FnGetNewModuleManufacturer = () => new ModuleManufacturer();
		}

		/// <summary>
		/// Each key serves twice: VerifyModuleData requires a child element with that name, and
		/// GetFilledManufacturer assigns its text through the action. Adding an entry therefore
		/// also makes that field mandatory.
		/// </summary>
		static Dictionary<string, Action<ModuleManufacturer, String>> propertySetters = new Dictionary<string, Action<ModuleManufacturer, String>>
		{
			{ "Name",				(man, val) => man.Name = val },
		};

		public Func<ModuleManufacturer> FnGetNewModuleManufacturer { get; set; }


		public ModuleManufacturer GetModuleManufacturer(Guid moduleManufacturerID) {
			throw new NotSupportedException();
		}

		public ModuleManufacturer GetManufacturerByName(string name) {
			throw new NotSupportedException();
		}

		public Guid AddModuleManufacturer(ModuleManufacturer manufacturer) {
			throw new NotSupportedException();
		}

		public Guid UpdateModuleManufacturer(ModuleManufacturer manufacturer) {
			throw new NotSupportedException();
		}

		public void DeleteModuleManufacturer(Guid manufacturerId) {
			throw new NotSupportedException();
		}

		public IList<Tuple<Guid, string>> GetModuleManufacturerIndex() {
			throw new NotSupportedException();
		}

		public int GetModuleManufacturersCount() {
			throw new NotSupportedException();
		}

		public IList<ModuleManufacturer> GetModuleManufacturers() {
			// Each call opens and parses the file again; nothing is cached.
			return ImportManufacturersFromSD1X();
		}


		List<ModuleManufacturer> ImportManufacturersFromSD1X() {
			// With DTDs ignored and no resolver, no external entities or DTDs are loaded while
			// parsing.
			var settings = new XmlReaderSettings {
				DtdProcessing = DtdProcessing.Ignore,
				XmlResolver = null
			};
			using (var reader = XmlReader.Create(Path, settings)) {
				var doc = XDocument.Load(reader);
				return ImportFromXmlDocument(doc);
			}
		}

		List<ModuleManufacturer> ImportFromXmlDocument(XDocument doc) {

			var root = doc.Element(moduleRootName);

			if (root == null)
				throw DataExchangeException.CreateFormatted("{0} does not contain an element named {1}", Path, moduleRootName);

			VerifyVersion(root);

			// Only direct children named Manufacturer are read, and other elements are ignored.
			// With none present the result is an empty list.
			var manufacturersAsXml = root.Elements("Manufacturer");

			return ExtractManufacturers(manufacturersAsXml);
		}

		List<ModuleManufacturer> ExtractManufacturers(IEnumerable<XElement> manufacturersAsXml) {
			var manufacturers = new List<ModuleManufacturer>();

			manufacturersAsXml.Iter(x => {
				// One manufacturer missing a field throws and aborts the whole import, so no
				// partial list is ever returned.
				VerifyModuleData(x);
				manufacturers.Add(GetFilledManufacturer(x));
			});

			return manufacturers;
		}


		void VerifyModuleData(XElement moduleAsXml) {
			var fieldsSet = new HashSet<string>();

			// Only local names are collected, so namespaces are ignored and repeated elements
			// count once.
			moduleAsXml.Elements().Select(x => x.Name.LocalName).Iter(x => fieldsSet.Add(x));

			propertySetters
				.Keys
				.Iter(x => {
					if (!fieldsSet.Contains(x))
						throw new RequiredFieldMissingException(x, Path);
				});
		}

		ModuleManufacturer GetFilledManufacturer(XElement moduleAsXml) {

			ModuleManufacturer manufacturerer = FnGetNewModuleManufacturer();

			propertySetters
				.Keys
				.Iter(x => propertySetters[x](manufacturerer, moduleAsXml.Element(x).Value));

			return manufacturerer;
		}


		void VerifyVersion(XElement rootNode) {
			var attrib = rootNode.Attribute(versionAttribute);

			if (attrib == null)
				throw DataExchangeException.CreateFormatted(
					"Element {0} in {1} does not contain a {2} attribute", rootNode.Name, Path, versionAttribute);

			var version = attrib.Value;
			// The check is case-sensitive. For example, "V1.60" passes and "1.60" is handed on,
			// while "v1.60" is rejected.
			if (!version.StartsWith("V"))
				throw DataExchangeException.CreateFormatted(
					"Element {0} in {1} has a {2} attribute but is does not start with the letter 'V': {3}",
					rootNode.Name, Path, versionAttribute, version);

			var isVersionCompatible = ImportFuns.CompareVersions(minVersion, version.Substring(1));

			if (!isVersionCompatible)
				throw new VersionNotSupportedException(minVersion, version, Path);

		}

	}


	public static class ImportFuns {

		/// <summary>
		/// Returns true when actual is at least required. The first differing number decides, and
		/// extra trailing numbers in actual are ignored. For example, with 1.53 against 1.60, the
		/// 1s are equal and 53 &lt; 60, so true; against 1.5 the result is false, since 53 &gt; 5;
		/// against 1.53.2 the loop ends equal, so true.
		/// </summary>
		public static bool CompareVersions(string required, string actual) {

			var vReq = required.Split('.')
								  .Select(x => Convert.ToInt32(x))
								  .ToArray();

			int[] vActual = null;
			try {
				vActual = actual.Split('.')
								  .Select(x => Convert.ToInt32(x))
								  .ToArray();
			} catch (Exception e) {
				throw new DataExchangeException(String.Format("Could not determine Versionnumber from {0}", actual), e);
			}

			// A shorter version such as "1" throws rather than returning false.
			if (vActual.Length < vReq.Length)
				throw DataExchangeException.CreateFormatted(
					"Version attribute must contain at least {0} numbers separated by dots. Example: {1} Actual: {2}",
					vReq.Length, required, actual);

			for (var i = 0; i < vReq.Length; ++i) {
				if (vReq[i] < vActual[i]) return true;
				if (vReq[i] > vActual[i]) return false;
			}

			return true;
		}

	}

}

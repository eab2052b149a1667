/*
 * Tests the exchange of user data between databases and legacy XML module lists. WriteModules
 * turns pipe-separated Name=Value strings into a versioned module list, which ModuleTypeImporter
 * reads. UserDataExport and UserDataImport copy manufacturers, modules and locations between
 * MSUserDataSource files and an MSDataSource. Within a test, each import step depends on what the
 * earlier steps left in the target.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EvbeZa.Data;
using EvbeZa.Data.MSAccess;
using EvbeZa.DataExchange;
using EvbeZa.DataExchange.DataAccess;
using EvbeZa.DataExchange.TransferOperations;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using Xunit;

namespace EvbeZa.Tests
{
    public class DataExchangeTests : IDisposable
    {
        /// <summary>
        /// One folder per test instance, created in the constructor and removed with all its files
        /// in Dispose.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "evbeza-exchange-" + Guid.NewGuid().ToString("N"));

        public DataExchangeTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Values use decimal commas. Toleranz_MppSpg holds ---, Gewicht holds -999 and Kategorie
        /// lists two flags; these are values the importer must map rather than read literally.
        /// </summary>
        private const string ModuleFields = "Hersteller=Solara *User*|Modulbezeichnung=SM 250|MaterialID=1|Nennleistung=250|MppSpannung=30,5|Toleranz_MppSpg=---|MppStrom=8,2"
            + "|Toleranz_MppStrom=|Leerlaufspannung=37,8|Toleranz_Leerlaufspg=|Kurzschlussstrom=8,7|Toleranz_Kurzschlussstrom=|AnzahlZellenInModul=60"
            + "|ZulaessigeSystemspannungModul=1000|StcWirkungsgrad=15,3|TemperaturkoeffizientLeerlaufspannung=-0,33|TemperaturkoeffizientKurzschlussstrom=0,05"
            + "|TemperaturkoeffizientMppSpannung=|TemperaturkoeffizientMppStrom=|TKLeerlaufspannungAbsolut=-0,12|TKKurzschlussstromAbsolut=|TKMppStromAbsolut="
            + "|Laenge=1,65|Breite=0,99|Gewicht=-999|Kategorie=Updated, Grounding";

        /// <summary>
        /// Each module string becomes one Module element with one child per field. The file is
        /// named after the version, so writing the same version again replaces it. A value must not
        /// contain | or =, because only the text between the first and second = is kept.
        /// </summary>
        private string WriteModules(string version, params string[] modules)
        {
            var path = Path.Combine(dir, version + ".xml");
            new XElement("Module_Benutzer", new XAttribute("Version", version), modules.Select(m =>
                new XElement("Module", m.Split('|').Select(f => new XElement(f.Split('=')[0], f.Split('=')[1]))))).Save(path);
            return path;
        }

        [Fact]
        public void ModuleTypeImporterReadsCompleteModulesWithGroundingFromCategory()
        {
            // The second entry lacks the Gewicht field, and Single shows that only one module
            // comes back.
            var path = WriteModules("V1.53", ModuleFields, ModuleFields.Replace("|Gewicht=-999", ""));
            var module = new ModuleTypeImporter(path).GetModuleTypes().Single();
            // The *User* marker is stripped from the manufacturer name.
            Assert.Equal("Solara", module.Manufacturer);
            Assert.Equal("SM 250", module.Name);
            Assert.Equal(30.5, module.UModMPP);
            Assert.Equal(-0.33, module.TempModU0rel);
            Assert.Equal(60, module.CellsCount);
            // Both --- and an empty tolerance read as null, while 3 reads as 3 in the next check.
            Assert.Null(module.ToleranceModUMPP);
            Assert.Null(module.ToleranceModIMPP);
            Assert.Equal(3, new ModuleTypeImporter(WriteModules("V1.53", ModuleFields.Replace("Toleranz_MppStrom=|", "Toleranz_MppStrom=3|"))).GetModuleTypes().Single().ToleranceModIMPP);
            // A weight of -999 reads as no value.
            Assert.Null(module.ModuleWeight);
            Assert.True(module.IsUserDefined);
            // Grounding in Kategorie sets the general grounding flag without either polarity.
            Assert.True(module.IsRelevant && module.IsGeneratorGroundRequired);
            Assert.False(module.IsPositiveGeneratorGroundRequired || module.IsNegativeGeneratorGroundRequired);
            // A list marked V1.52 is refused, while V1.53 and V1.60 are read.
            Assert.Throws<VersionNotSupportedException>(() => new ModuleTypeImporter(WriteModules("V1.52", ModuleFields)).GetModuleTypes());
        }

        private static void AssertCounts(DataTransferResult result, int manufacturers, int modules, int locations)
        {
            Assert.Equal(new[] { manufacturers, modules, locations, manufacturers + modules + locations },
                new[] { result.ManufacturersTransfered, result.ModulesTransfered, result.LocationsTransfered, result.ItemsTransfered });
        }

        [Fact]
        public void UserDataExportAndImportTransferOnlyTheUsersData()
        {
            var source = MSUserDataSource.Create(Path.Combine(dir, "source.db"));
            var manufacturerId = Guid.NewGuid();
            var stamp = new DateTime(2020, 5, 1);
            source.ManufacturerData.AddModuleManufacturer(new ModuleManufacturer { ModuleManufacturerID = manufacturerId, Name = "Solara" });
            // The manufacturer with ID 7, the module with ID 5 and the location not marked user
            // defined are the entries the counts below leave out.
            source.ManufacturerData.AddModuleManufacturer(new ModuleManufacturer { ModuleManufacturerID = Guid.NewGuid(), Name = "Product", ID = 7 });
            source.ModuleData.AddModuleType(new ModuleType { ModuleTypeID = Guid.NewGuid(), ModuleManufacturerID = manufacturerId, Manufacturer = "Solara", Name = "SM 250", PModMPP = 240, LastUpdate = stamp });
            source.ModuleData.AddModuleType(new ModuleType { ModuleTypeID = Guid.NewGuid(), ModuleManufacturerID = manufacturerId, Manufacturer = "Solara", Name = "P 1", ID = 5 });
            source.LocationData.AddLocation(new Location { LocationID = Guid.NewGuid(), Name = "Home", IsUserDefined = true, LastUpdate = stamp });
            source.LocationData.AddLocation(new Location { LocationID = Guid.NewGuid(), Name = "Berlin" });

            var exportPath = Path.Combine(dir, "export.sdud");
            var exported = new UserDataExport(MSUserDataSource.Create(exportPath), source).ExecuteOperation();
            AssertCounts(exported, 1, 1, 1);
            // Only three items are processed, one per kind, so the three excluded entries are not
            // counted at all.
            Assert.Equal(3, exported.ItemsProcessed);

            var targetPath = Path.Combine(dir, "target.db");
            MSUserDataSource.Create(targetPath);
            var target = new MSDataSource(targetPath);
            // The exported file is read back as the source of an import into an empty database.
            AssertCounts(new UserDataImport(new MSUserDataSource(exportPath), target).ExecuteOperation(), 1, 1, 1);
            Assert.Equal("SM 250", target.ModuleData.GetModuleTypes(manufacturerId).Single().Name);
            Assert.Equal("Home", target.LocationData.GetUserLocations().Single().Name);
            // Nothing is newer the second time; the XML importer gives modules only, matched to "Solara" by name.
            AssertCounts(new UserDataImport(new MSUserDataSource(exportPath), target).ExecuteOperation(), 0, 0, 0);
            var xml = new DataSource { ModuleData = new ModuleTypeImporter(WriteModules("V1.60", ModuleFields)) };
            // The XML module matches the stored manufacturer by name but differs from the stored
            // SM 250 (250 W against 240 W), so it is added as a second module.
            AssertCounts(new UserDataImport(xml, target).ExecuteOperation(), 0, 1, 0);
            // The name clash is resolved by appending (2).
            Assert.Equal(new[] { "SM 250", "SM 250 (2)" }, target.ModuleData.GetModuleTypes(manufacturerId).Select(x => x.Name).OrderBy(x => x));
        }

        [Fact]
        public void ImportedModuleMatchingTwoIdenticalTargetModulesIsNotAddedAgain()
        {
            MSUserDataSource.Create(Path.Combine(dir, "target.db"));
            var target = new MSDataSource(Path.Combine(dir, "target.db"));
            var manufacturerId = Guid.NewGuid();
            target.ManufacturerData.AddModuleManufacturer(new ModuleManufacturer { ModuleManufacturerID = manufacturerId, Name = "Solara" });
            var path = WriteModules("V1.60", ModuleFields);
            foreach (var name in new[] { "SM 250", "SM 250 (2)" })
            {
                // Both copies come from the same file, so the two target modules carry exactly its
                // data and differ only in ID, manufacturer ID and name.
                var copy = new ModuleTypeImporter(path).GetModuleTypes().Single();
                copy.ModuleTypeID = Guid.NewGuid();
                copy.ModuleManufacturerID = manufacturerId;
                copy.Name = name;
                target.ModuleData.AddModuleType(copy);
            }
            // The file's module equals modules already stored under its manufacturer, so nothing
            // is transferred even though two matches exist, and no third module appears.
            AssertCounts(new UserDataImport(new DataSource { ModuleData = new ModuleTypeImporter(path) }, target).ExecuteOperation(), 0, 0, 0);
            Assert.Equal(2, target.ModuleData.GetModuleTypes(manufacturerId).Count());
        }
    }
}

/*
 * Runs the business facade end to end against a private copy of the seed data. Each test instance
 * points Tools.RootPath at its own temporary folder, copies the output's data folder in as the
 * installed database, and starts a facade that the tests drive through repositories and project
 * access. NewCalculatedProject builds and calculates one small project, which other tests save,
 * reload, validate or edit as XML. The import tests write legacy files by hand and read the
 * results back through reloaded repositories.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Business.ProjectValidation;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.Internationalization.KeyValuePairTranslationProvider;
using Xunit;

namespace EvbeZa.Tests
{
    /// <summary>
    /// The business layer started as the program starts it, with all its files below a temporary
    /// folder into which the seed database is installed first.
    /// </summary>
    public class BusinessTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance, and xUnit makes one instance per test, so no two tests share
        /// database or settings files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "EvbeZaBusinessTests", Guid.NewGuid().ToString("N"));
        private readonly BusinessFacade facade;

        /// <summary>
        /// The order matters. The root path must be set before Install, which asks Tools for the
        /// installed database path, and Install must finish before Start so the facade finds the
        /// database where an installation would leave it.
        /// </summary>
        public BusinessTests()
        {
            Tools.RootPath = root;
            Install();
            TranslationManager.Instance.TranslationProvider = new KeyValuePairTranslationProvider();
            facade = Start();
        }

        public void Dispose()
        {
            // The facade is closed before its folder is deleted, and RootPath is reset so the
            // static setting does not outlive the test.
            facade.Dispose();
            Tools.RootPath = null;
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Also called from the update test to stage a second installation while a facade is
        /// running.
        /// </summary>
        internal static void Install()
        {
            var seed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            var target = Path.GetDirectoryName(Tools.GetInstalledDatabasePath());
            foreach (var file in Directory.GetFiles(seed, "*", SearchOption.AllDirectories))
            {
                // Cuts the seed folder and its separator off the path and keeps any subfolders, so
                // data\x\y.dat lands as x\y.dat in the target folder.
                var copy = Path.Combine(target, file.Substring(seed.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                // Overwrite is on, so a repeated Install replaces earlier copies instead of
                // failing.
                File.Copy(file, copy, true);
            }
        }

        private static BusinessFacade Start()
        {
            // Every call builds a new facade over the same folder, and its events go to a
            // dispatcher that has no receivers.
            return new BusinessFacade(NullGlobalEventDispatcher.Instance) { TranslationManager = TranslationManager.Instance };
        }

        private Project NewCalculatedProject()
        {
            facade.NewProject();
            var access = facade.ProjectAccess;
            var location = facade.GetRepository<ILocationRepository>().GetLocations().Single(x => x.Name == "Kassel");
            access.SetCountryAndLocation(facade.GetRepository<ICountryRepository>().GetCountry(location.CountryID), location, true);
            var generator = access.GetNewGeneratorWithProposals();
            generator.PvModule = facade.GetRepository<IModuleTypeRepository>().GetModuleTypes().Single(x => x.Name == "SM-300M");
            generator.ModuleCount = 16;
            var project = access.GetProject();
            access.AddSubproject(facade.ManagedEntityFactory.Get<Subproject>());
            access.AddGenerator(project.Subprojects[0], generator);
            access.CreateConnectedSubinstallation(generator, facade.GetRepository<IInverterTypeRepository>().GetInverterTypes().Single(x => x.ID == 2002), null);
            access.Calculate();
            return project;
        }

        [Fact]
        public void FirstStartMovesInstalledDatabaseIntoPlaceAndLoadsSettings()
        {
            // The installed database file is gone and the working database exists, so the start
            // moved the file rather than copying it.
            Assert.False(File.Exists(Tools.GetInstalledDatabasePath()));
            Assert.True(File.Exists(Tools.GetDatabasePath()));
            Assert.Equal(2, Directory.GetFiles(Tools.GetWeatherDataPath()).Length);
            Assert.Equal(new Version(2, 7, 0, 0), facade.GlobalSetting.DatabaseVersion);
            Assert.True(facade.GlobalSetting.IsDataMigrationDone);
            Assert.NotNull(facade.UserSetting.SelectedResultFields);
        }

        [Fact]
        public void InstalledUpdateKeepsTheUserDataOfTheReplacedDatabase()
        {
            var modules = facade.GetRepository<IModuleTypeRepository>();
            // Both identifiers are cleared so StoreModuleType keeps a new entry; the updated
            // facade must later find it by the returned ID and see it as user defined.
            var module = modules.GetModuleTypeByRenmenoId(1001);
            module.ModuleTypeID = Guid.Empty;
            module.ID = null;
            var id = modules.StoreModuleType(module);
            facade.GlobalSetting.ProxyServerPort = 3128;
            facade.SaveGlobalSettings();
            // Installing again puts a fresh installed database beside the one in use, so the next
            // start runs the update path.
            Install();

            using (var updated = Start())
            {
                // The migration database is removed after the update, while the saved proxy port
                // and the user module carry over.
                Assert.False(File.Exists(Tools.GetMigrationDatabasePath()));
                Assert.Equal(3128, updated.GlobalSetting.ProxyServerPort);
                Assert.True(updated.GetRepository<IModuleTypeRepository>().GetModuleType(id).IsUserDefined);
            }
        }

        [Fact]
        public void NewProjectIsCalculatedWithYieldAndDesignChecks()
        {
            var project = NewCalculatedProject();

            Assert.Equal("Germany", project.Country.CountryNameInternational);
            Assert.Equal(1, project.PowerGrid.GridID);
            // For 16 modules in Kassel, the calculated yearly yield must land between 3000 and
            // 6000.
            Assert.InRange(project.YearlyEnergyYield.Value, 3000, 6000);
            var subproject = project.Subprojects[0];
            // Messages can sit on the project, the subproject or any subinstallation, so all three
            // levels are gathered, and at least one message must exist.
            Assert.NotEmpty(project.EvaluationMessages.Concat(subproject.EvaluationMessages).Concat(subproject.Subinstallations.SelectMany(x => x.EvaluationMessages)));
        }
        [Fact]
        public void SavedProjectLoadsAgainAndValidatesAgainstTheDatabase()
        {
            var saved = NewCalculatedProject();
            var path = Path.Combine(root, "Project.sdp2");
            facade.SaveProject(path);

            // A file that was just written from the current database gives no validation messages.
            Assert.Empty(facade.ValidateProject(path));
            facade.LoadProject(path);
            // The loaded project is calculated again so its yield can be compared with the saved
            // one to six decimals.
            facade.ProjectAccess.Calculate();
            var loaded = facade.ProjectAccess.GetProject();
            // Loading builds a new object graph and does not reuse the saved project.
            Assert.NotSame(saved, loaded);
            // FileName keeps only the file name, not the folder.
            Assert.Equal("Project.sdp2", loaded.FileName);
            Assert.Equal(saved.Location.LocationID, loaded.Location.LocationID);
            var generator = loaded.Subprojects.Single().Generators.Single();
            Assert.Equal("SM-300M", generator.PvModule.Name);
            Assert.Equal(16, generator.ModuleCount);
            Assert.Equal(2002, loaded.Subprojects[0].Subinstallations.Single().Inverter.ID);
            Assert.Equal(saved.YearlyEnergyYield.Value, loaded.YearlyEnergyYield.Value, 6);

            // a file written with a newer database holds newer data than this one
            File.WriteAllText(path, File.ReadAllText(path).Replace("2024-01-15T", "2031-01-15T"));
            // With the shifted timestamp, exactly one message must have the outdated-database
            // state, and its text is the key FehlerTxt36.
            var message = facade.ValidateProject(path).Single(x => x.State == ValidationState.OutdatedDatabase);
            Assert.Equal("FehlerTxt36", message.Message);
        }

        [Fact]
        public void ProjectWhoseInverterLeftTheDatabaseStillLoads()
        {
            NewCalculatedProject();
            var path = Path.Combine(root, "Gone.sdp2");
            facade.SaveProject(path);
            var xml = XElement.Load(path);
            // Single requires exactly one inverter ID element and exactly one ACPowerCutoff
            // element in the saved XML.
            xml.Descendants("Inverter").Elements("ID").Single().Value = "999999";
            xml.Descendants("ACPowerCutoff").Single().Value = "0";
            xml.Save(path);

            facade.LoadProject(path);
            // Loading leaves the inverter reference null instead of failing.
            Assert.Null(facade.ProjectAccess.GetProject().Subprojects[0].Subinstallations.Single().Inverter);
        }

        [Fact]
        public void OldFormatProjectIsLinkedToTheDatabase()
        {
            var path = Path.Combine(root, "Old.sdpr");
            // Wraps one value in an Item element, which is the list shape the old format uses for
            // per-generator fields.
            Func<string, object, XElement> list = (name, value) => new XElement(name, new XElement("Item", value));
            // Location, module and inverter are given as database IDs 101, 1002 and 2002, with one
            // generator of 2 strings of 8 modules.
            new XElement("SDProject", new XElement("Version", "V1.60"),
                new XElement("LayoutSettings", new XElement("Adress", new XElement("Text", "Muster GmbH"), new XElement("Text", "Kassel")), new XElement("Comment", "alt")),
                new XElement("UserValues", new XElement("TemperatureMinimum", -10), new XElement("TemperatureMaximum", 70), new XElement("TemperatureDesign", 50),
                    new XElement("DC_relevant", "True"), new XElement("AC_relevant", "False"), new XElement("GridVoltage", 230), new XElement("LocationID", 101),
                    list("ModuleIDs", 1002), list("Modules", "SM-300M"), list("Manufacturers", "Solara Module"), list("InclinationAngles", 30), list("AzimuthAngles", 0),
                    list("Tracking", "False"), list("ModulesCount", 8), list("StringsCount", 2), new XElement("InverterID", 2002), new XElement("InverterCount", 1),
                    new XElement("PowerFaktor", 1), new XElement("AC_CrossSection", 2.5), new XElement("AC_CableLength", 10),
                    list("DC_Materials", "Cu"), list("DC_CrossSelctions", 4), list("DC_CableLengths", 20))).Save(path);

            facade.LoadProject(path);

            var project = facade.ProjectAccess.GetProject();
            // The address lines are joined with CR LF into the customer text.
            Assert.Equal("Muster GmbH\r\nKassel", project.Customer);
            // Location ID 101 resolves to Kassel, and the country and grid follow as they do for
            // the new-format project.
            Assert.Equal("Kassel", project.Location.Name);
            Assert.Equal("Germany", project.Country.CountryNameInternational);
            Assert.Equal(1, project.PowerGrid.GridID);
            var generator = project.Subprojects.Single().Generators.Single();
            // The comparison is by ModuleTypeID, so the generator must hold the database's own
            // entry for ID 1002.
            Assert.Equal(facade.GetRepository<IModuleTypeRepository>().GetModuleTypeByRenmenoId(1002).ModuleTypeID, generator.PvModule.ModuleTypeID);
            // 16 is ModulesCount 8 times StringsCount 2.
            Assert.Equal(16, generator.ModuleCount);
            Assert.Equal("WR 5000-1S", project.Subprojects[0].Subinstallations.Single().Inverter.Name);
        }

        [Fact]
        public void ExportedUserModuleTypeIsImportedAgain()
        {
            var modules = facade.GetRepository<IModuleTypeRepository>();
            var module = modules.GetModuleTypeByRenmenoId(1002);
            module.ModuleTypeID = Guid.Empty;
            module.ID = null;
            // A renamed copy of a seed module with both identifiers cleared is stored as a user
            // module, and the export must find exactly this one.
            module.Name = "Eigenes Modul";
            var id = modules.StoreModuleType(module);
            var path = Path.Combine(root, "User.sdud");

            Assert.Equal(1, facade.ExportUserData(path).ModulesTransfered);
            // Deleting it first makes the import add the module back instead of finding it
            // present.
            modules.DeleteModuleType(id);
            Assert.Equal(1, facade.ImportUserData(path).ModulesTransfered);
            // The repositories are reloaded before reading back, and the module returns under the
            // same id, so export and import keep its identifier.
            facade.ReloadRepositories();
            Assert.Equal("Eigenes Modul", facade.GetRepository<IModuleTypeRepository>().GetModuleType(id).Name);
        }

        [Fact]
        public void AncestorModuleTypesAndManufacturersAreImported()
        {
            var xs99 = Path.Combine(root, "daten_xs99");
            var xs98 = Path.Combine(root, "daten_xs98");
            // A legacy module record written as Name=Value pairs split on | and =, using decimal
            // commas and empty tolerances; the manufacturer carries a *User* marker.
            var fields = "Hersteller=Altwerk *User*|Modulbezeichnung=AW 200|MaterialID=1|Nennleistung=200|MppSpannung=36,2|Toleranz_MppSpg=|MppStrom=5,53|Toleranz_MppStrom="
                + "|Leerlaufspannung=44,6|Toleranz_Leerlaufspg=|Kurzschlussstrom=5,9|Toleranz_Kurzschlussstrom=|AnzahlZellenInModul=72|ZulaessigeSystemspannungModul=1000"
                + "|StcWirkungsgrad=14,1|TemperaturkoeffizientLeerlaufspannung=-0,34|TemperaturkoeffizientKurzschlussstrom=0,04|TemperaturkoeffizientMppSpannung="
                + "|TemperaturkoeffizientMppStrom=|TKLeerlaufspannungAbsolut=-152|TKKurzschlussstromAbsolut=|TKMppStromAbsolut=|Laenge=1580|Breite=808|Gewicht=15|Kategorie=None";
            new XElement("Module_Benutzer", new XAttribute("Version", "V1.53"),
                new XElement("Module", fields.Split('|').Select(x => new XElement(x.Split('=')[0], x.Split('=')[1])))).Save(xs99);
            // The root element name uses XmlConvert escapes for spaces and parentheses.
            new XElement("Hersteller_x0020__x0028_Manufacturer_x0029_", new XAttribute("Version", "V1.53"),
                new XElement("Manufacturer", new XElement("Name", "Altwerk"))).Save(xs98);

            var result = facade.ImportAncestorData(xs99, xs98);

            Assert.Equal(new[] { 1, 1 }, new[] { result.ManufacturersTransfered, result.ModulesTransfered });
            facade.ReloadRepositories();
            var manufacturer = facade.GetRepository<IModuleManufacturerRepository>().GetManufacturerByName("Altwerk");
            // The module is found under the manufacturer named without the marker, so the marker
            // is dropped when the module is linked to its manufacturer.
            Assert.Equal("AW 200", facade.GetRepository<IModuleTypeRepository>().GetModuleTypes(manufacturer.ModuleManufacturerID).Single().Name);
        }
    }
}

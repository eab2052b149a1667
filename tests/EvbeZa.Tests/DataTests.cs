/*
 * Exercises the data accesses against a throwaway store. Each test gets its own temp folder
 * holding a seed file written as a DataSet XML file with a two-row Material table. Entity
 * round-trips use reflection: Filled gives every settable property of a supported type a distinct
 * sample value, and AssertSameColumns compares those same properties after reading back. Further
 * tests cover module search filters, manufacturer reassignment, two stores sharing one file,
 * user-data files and the binary weather file. Dispose resets the static root path and deletes the
 * folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using EvbeZa.Data.MSAccess;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Data.Binary;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Settings;
using RENMENO.EvbeZa.Domain.Utilities;
using Xunit;

namespace EvbeZa.Tests
{
    public class DataTests : IDisposable
    {
        /// <summary>
        /// A new Guid per instance keeps the files of different tests apart, since xUnit creates
        /// one instance per test.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "EvbeZaDataTests", Guid.NewGuid().ToString("N"));
        private readonly string path;
        /// <summary>
        /// Keeps counting across Filled calls, so values differ between entities of the same test
        /// as well.
        /// </summary>
        private int sample;

        public DataTests()
        {
            // Despite the extension, the file is written as XML with schema.
            path = Path.Combine(folder, "EvbeZa.db");
            // The material table is written as a plain DataSet file, as the seed database holds it.
            var data = new DataSet("EvbeZa");
            var material = data.Tables.Add("Material");
            material.Columns.Add("ID", typeof(int));
            material.Columns.Add("Name");
            // The calculation model is stored as an int. Rows 1 "Mono" (Standard, K0 0.5) and 2
            // "CdTe" (thin film, K0 0.7) are the materials the search test refers to.
            material.Columns.Add("CalculationModell", typeof(int));
            material.Columns.Add("K0", typeof(double));
            material.Rows.Add(1, "Mono", (int)SDCalculationModell.Standard, 0.5);
            material.Rows.Add(2, "CdTe", (int)SDCalculationModell.ThinFilmCell, 0.7);
            Directory.CreateDirectory(folder);
            // The schema is written so that the int and double column types are kept when the file
            // is read back.
            data.WriteXml(path, XmlWriteMode.WriteSchema);
        }

        public void Dispose()
        {
            // The weather test sets this static path, so it is cleared before later tests run.
            Tools.RootPath = null;
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EachAccessStoresAndReadsBackAllColumns()
        {
            var factory = new MSAccessFactory(path);
            // Reports false here and true once a country has been stored below.
            Assert.False(factory.Exists<ICountryDataAccess>());

            var region = Filled(new Region());
            factory.Get<IRegionDataAccess>().AddRegion(region);
            AssertSameColumns(region, factory.Get<IRegionDataAccess>().GetRegion(region.RegionID));
            var country = Filled(new Country());
            // The country is linked to the region, so GetCountriesForRegion can find it.
            country.RegionID = region.RegionID;
            factory.Get<ICountryDataAccess>().AddCountry(country);
            AssertSameColumns(country, factory.Get<ICountryDataAccess>().GetCountriesForRegion(region.RegionID).Single());
            Assert.True(factory.Exists<ICountryDataAccess>());
            var location = Filled(new Location());
            factory.Get<ILocationDataAccess>().AddLocation(location);
            AssertSameColumns(location, factory.Get<ILocationDataAccess>().GetUserLocations().Single());
            var inverter = Filled(new InverterType());
            factory.Get<IInverterTypeDataAccess>().AddInverterType(inverter);
            AssertSameColumns(inverter, factory.Get<IInverterTypeDataAccess>().GetInverterType(inverter.ID));
            var profile = Filled(new LoadProfile());
            factory.Get<ILoadProfileDataAccess>().AddLoadProfile(profile);
            AssertSameColumns(profile, factory.Get<ILoadProfileDataAccess>().GetLoadProfile(profile.ProfileID));
            var pictures = Filled(new PictureSet());
            factory.Get<IPictureSetDataAccess>().AddPictureSet(pictures);
            AssertSameColumns(pictures, factory.Get<IPictureSetDataAccess>().GetPictureSet(pictures.PictureID));
            var grid = Filled(new PowerGrid());
            factory.Get<IPowerGridAccess>().AddPowerGrid(grid);
            AssertSameColumns(grid, factory.Get<IPowerGridAccess>().GetPowerGridByGridCode(grid.ByteCode));
            var manufacturer = Filled(new ModuleManufacturer());
            factory.Get<IModuleManufacturerAccess>().AddModuleManufacturer(manufacturer);
            // The lookup uses the upper-cased name and still finds the manufacturer, so this test
            // relies on a case-insensitive match.
            AssertSameColumns(manufacturer, factory.Get<IModuleManufacturerAccess>().GetManufacturerByName(manufacturer.Name.ToUpper()));
            var module = Filled(new ModuleType());
            factory.Get<IModuleTypeAccess>().AddModuleType(module);
            AssertSameColumns(module, factory.Get<IModuleTypeAccess>().GetModuleTypeByName(module.Name, module.Manufacturer));

            var settings = Filled(new GlobalSettings());
            // Sample does not produce this list type, so Columns skips it. It is set by hand and
            // checked through its ToString form.
            settings.PendingUpdates = new NotifyingArrayList<UpdateFileInformation> { new UpdateFileInformation { Name = "db", Version = new Version(2, 8), Path = "a.zip" } };
            factory.Get<IGlobalSettingsDataAccess>().SaveGlobalSettings(settings);
            var loaded = new GlobalSettings();
            // LoadGlobalSettings fills the instance passed in rather than returning a new one.
            factory.Get<IGlobalSettingsDataAccess>().LoadGlobalSettings(loaded);
            AssertSameColumns(settings, loaded);
            Assert.Equal("db,2.8,a.zip", loaded.PendingUpdates.Single().ToString());

            // Updates and deletes are written through as well.
            location.Name = "changed";
            factory.Get<ILocationDataAccess>().UpdateLocation(location);
            factory.Get<IPowerGridAccess>().DeletePowerGrid(grid.GridID);
            // A fresh factory on the same path shows that the update and the delete reached the
            // file, not just the first factory's memory.
            var reread = new MSAccessFactory(path);
            Assert.Equal("changed", reread.Get<ILocationDataAccess>().GetLocation(location.LocationID).Name);
            Assert.Empty(reread.Get<IPowerGridAccess>().GetPowerGrids());
        }

        [Fact]
        public void NewEntitiesComeFromTheFactoryTheRepositorySets()
        {
            var access = new MSAccessFactory(path).Get<IRegionDataAccess>();
            // The region is stored before the factory delegate is set.
            access.AddRegion(new Region { RegionID = Guid.NewGuid() });
            var made = new List<Region>();
            access.FnGetNewRegion = () => { var region = new Region(); made.Add(region); return region; };
            var regions = access.GetRegions();
            // GetRegions builds its entities through FnGetNewRegion, calling it exactly once for
            // the one stored row.
            Assert.Same(made.Single(), regions.Single());
        }

        [Fact]
        public void ModuleSearchFiltersByTextManufacturerMaterialAndPower()
        {
            var access = new MSAccessFactory(path).Get<IModuleTypeAccess>();
            var sunco = Guid.NewGuid();
            // Registers a module with a name, manufacturer, material, MPP power and relevance
            // flag. Only "Gamma" gets a null ID and a manufacturer other than SunCo.
            Action<string, Guid, int, double, bool> add = (name, manufacturer, material, power, current) =>
            {
                var module = new ModuleType { ModuleTypeID = Guid.NewGuid(), Name = name, ModuleManufacturerID = manufacturer, Manufacturer = manufacturer == sunco ? "SunCo" : "Other", CellTechnologyID = material, PModMPP = power, IsRelevant = current, ID = name == "Gamma" ? (int?)null : 1 };
                access.AddModuleType(module);
            };
            add("Alpha 250", sunco, 1, 250, true);
            add("Alpha 300", sunco, 1, 300, false);
            add("Beta 90", sunco, 2, 90, true);
            add("Gamma", Guid.NewGuid(), 1, 260, true);
            // The power window is fixed at 200 to 280 W and only applies when the power flag is
            // true.
            Func<string, Guid, string, bool, bool, string> search = (text, manufacturer, material, power, current) =>
                string.Join(",", access.SearchModule(text, manufacturer, material, power, 200, 280, current).Select(x => x.Name));

            // Empty text, an empty Guid and an empty material filter nothing. Gamma, the only
            // module without ID, comes first here and wherever it is included.
            Assert.Equal("Gamma,Alpha 250,Alpha 300,Beta 90", search("", Guid.Empty, "", false, false));
            // Lower-case "alpha" still matches the names, and a null material behaves like an
            // empty one.
            Assert.Equal("Alpha 250,Alpha 300", search("alpha", Guid.Empty, null, false, false));
            // The text also matches the manufacturer name, so "sunco" finds all three SunCo
            // modules.
            Assert.Equal("Alpha 250,Alpha 300,Beta 90", search("sunco", Guid.Empty, "", false, false));
            Assert.Equal("Alpha 250,Alpha 300,Beta 90", search(null, sunco, "", false, false));
            // The material is filtered by its name from the Material table: CdTe is material 2.
            Assert.Equal("Beta 90", search("", Guid.Empty, "CdTe", false, false));
            // Power filter on: Alpha 300 and Beta 90 fall outside 200 to 280 W, leaving Gamma
            // (260) and Alpha 250.
            Assert.Equal("Gamma,Alpha 250", search("", Guid.Empty, "Mono", true, false));
            // The last flag keeps only modules marked relevant, which drops Alpha 300.
            Assert.Equal("Gamma,Alpha 250,Beta 90", search("", Guid.Empty, "", false, true));
            // The zero power bounds do not matter because the power filter is off.
            var result = access.SearchModule("Beta", Guid.Empty, "", false, 0, 0, false).Single();
            // The material name and ID come from the seeded table. A module with an ID is reported
            // as not user-defined.
            Assert.Equal(new object[] { 2, "CdTe", "SunCo", false }, new object[] { result.MaterialID, result.MaterialName, result.Manufacturer, result.IsUserDefined });

            // The int CalculationModell column decides which technology subtype is created.
            Assert.IsType<CellTechnologyThinFilmCell>(access.GetMaterial(2));
            Assert.Equal(0.5, access.GetTechnologies().OfType<CellTechnologyStandard>().Single().K0);
            // Index 1 yields "Mono", the name of the row with ID 1.
            Assert.Equal("Mono", access.GetMaterials()[1]);
        }

        [Fact]
        public void ReassignManufacturerMovesModuleTypesAndTheirManufacturerName()
        {
            var source = new MSDataSource(path);
            var former = new ModuleManufacturer { ModuleManufacturerID = Guid.NewGuid(), Name = "Old" };
            var next = new ModuleManufacturer { ModuleManufacturerID = Guid.NewGuid(), Name = "New" };
            source.ManufacturerData.AddModuleManufacturer(former);
            source.ManufacturerData.AddModuleManufacturer(next);
            source.ModuleData.AddModuleType(new ModuleType { ModuleTypeID = Guid.NewGuid(), Name = "M", ModuleManufacturerID = former.ModuleManufacturerID, Manufacturer = "Old" });

            // After the reassignment, the module is listed under the new ID and its stored
            // manufacturer name follows as "New".
            source.ModuleData.ReassignManufacturer(former.ModuleManufacturerID, next.ModuleManufacturerID);

            Assert.Empty(source.ModuleData.GetModuleTypes(former.ModuleManufacturerID));
            Assert.Equal("New", source.ModuleData.GetModuleTypes(next.ModuleManufacturerID).Single().Manufacturer);
        }

        [Fact]
        public void SecondStoreSeesChangesAndReplacedFileIsReadAgain()
        {
            // The copy is taken before any change, so it holds only the seed data.
            var copy = Path.Combine(folder, "copy.db");
            File.Copy(path, copy);
            var first = new MSDataSource(path);
            var second = new MSDataSource(path);
            first.RegionData.AddRegion(new Region { RegionID = Guid.NewGuid(), RegionNameInternational = "Europe" });
            // A second source on the same path sees the region added through the first source.
            Assert.Equal("Europe", second.RegionData.GetRegions().Single().RegionNameInternational);

            // An update installer swaps the whole file.
            File.Delete(path);
            File.Move(copy, path);
            // After the file is replaced, the existing second source reads the new file, which has
            // no regions. A new source reads no pending updates from it.
            Assert.Empty(second.RegionData.GetRegions());
            Assert.Empty(new MSDataSource(path).Settings.PendingUpdates);
        }

        [Fact]
        public void CreatedUserDataFileServesTheUserDataAccesses()
        {
            var file = Path.Combine(folder, "export.sdud");
            // Create writes a user-data file that offers module, manufacturer and location
            // accesses but no region access.
            MSUserDataSource.Create(file);
            var factory = new MSAccessFactory(file);
            Assert.True(factory.Exists<IModuleTypeAccess>() && factory.Exists<IModuleManufacturerAccess>() && factory.Exists<ILocationDataAccess>());
            Assert.False(factory.Exists<IRegionDataAccess>());

            var source = new MSUserDataSource(file);
            Assert.Empty(source.ModuleData.GetModuleTypes());
            source.LocationData.AddLocation(new Location { LocationID = Guid.NewGuid(), IsUserDefined = true, Name = "Home" });
            // A second source opened on the file reads the stored location back.
            Assert.Equal("Home", new MSUserDataSource(file).LocationData.GetUserLocations().Single().Name);
        }

        [Fact]
        public void WeatherFileIsWrittenAndReadBack()
        {
            // Weather files are placed under this root. Dispose clears it again.
            Tools.RootPath = folder;
            // FnGetNew supplies the instances that GetWeatherData fills.
            var access = new WeatherDataBinaryAccess { FnGetNew = () => new WeatherData() };
            var data = new WeatherData
            {
                ID = Guid.NewGuid(),
                TempSurrounding = Enumerable.Range(0, 8760).Select(x => x / 100.0).ToArray(),
                RadiationGlobalHorizontal = Enumerable.Range(0, 8760).Select(x => x % 24 * 10.0).ToArray()
            };
            access.AddWeatherData(data);

            Assert.True(access.WeatherDataExists(data.ID));
            // Two arrays of 8760 doubles at 8 bytes each take 140160 bytes. The expected length is
            // 4 bytes more.
            Assert.Equal(140164, new FileInfo(Path.Combine(Tools.GetWeatherDataPath(), "daten_ps" + data.ID)).Length);
            var read = access.GetWeatherData(data.ID);
            Assert.Equal(data.TempSurrounding, read.TempSurrounding);
            Assert.Equal(data.RadiationGlobalHorizontal, read.RadiationGlobalHorizontal);
            // Adding data under an ID that already exists throws.
            Assert.Throws<Exception>(() => access.AddWeatherData(data));
        }

        private static IEnumerable<PropertyInfo> Columns(Type type)
        {
            // A property counts as a column when it has a public getter and setter and Sample can
            // produce a value for its type.
            return type.GetProperties().Where(x => x.GetGetMethod() != null && x.GetSetMethod() != null && Sample(x.PropertyType, 1) != null);
        }

        private static object Sample(Type type, int i)
        {
            // Nullable types are unwrapped, so int? gets an int sample.
            type = Nullable.GetUnderlyingType(type) ?? type;
            // Enums take their last declared value.
            if (type.IsEnum) return Enum.GetValues(type).Cast<object>().Last();
            if (type == typeof(int)) return i;
            if (type == typeof(double)) return i + 0.1;
            if (type == typeof(bool)) return true;
            if (type == typeof(string)) return "s" + i;
            if (type == typeof(Guid)) return Guid.NewGuid();
            if (type == typeof(DateTime)) return DateTime.Now;
            if (type == typeof(Version)) return new Version(2, i);
            if (type == typeof(byte[])) return new byte[] { 1, (byte)i };
            if (type == typeof(double[])) return new[] { 1 / 3.0, i };
            // Any other type returns null, which also keeps it out of Columns.
            return type == typeof(double?[]) ? new double?[] { null, i } : null;
        }

        /// <summary>
        /// Gives every column property its own value.
        /// </summary>
        private T Filled<T>(T entity)
        {
            foreach (var property in Columns(typeof(T)))
            {
                // The pre-increment gives the first property 1, and the numbers keep rising for
                // every property filled later.
                property.SetValue(entity, Sample(property.PropertyType, ++sample), null);
            }
            return entity;
        }

        private static void AssertSameColumns(object expected, object actual)
        {
            // Dates are compared by ticks to catch lost precision, and sequences are joined with
            // ";" so arrays are compared element by element.
            Func<object, string> show = x => x is DateTime ? ((DateTime)x).Ticks.ToString() : x is IEnumerable && !(x is string) ? string.Join(";", ((IEnumerable)x).Cast<object>()) : Convert.ToString(x);
            foreach (var property in Columns(expected.GetType()))
            {
                // The property name is part of both strings, so a failure names the column that
                // differs.
                Assert.Equal(property.Name + "=" + show(property.GetValue(expected, null)), property.Name + "=" + show(property.GetValue(actual, null)));
            }
        }
    }
}

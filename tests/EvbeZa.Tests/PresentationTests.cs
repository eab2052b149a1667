/*
 * Exercises the user-interface facades end to end against a real business layer whose files all
 * live under a per-instance temporary folder. The constructor points the root path at that folder,
 * prepares the installation, sets German translations and builds a business facade wrapped by a
 * GUI facade whose dispatcher runs calls at once. Most tests start from NewCalculatedProject,
 * which drives the same facade calls the workbench uses. They then change the project, catalogue,
 * settings or messages through the facades and assert on the adapters and result values. Dispose
 * tears the facades down before deleting the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.Internationalization.KeyValuePairTranslationProvider;
using RENMENO.EvbeZa.PresentationAdapter;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;
using Xunit;

namespace EvbeZa.Tests
{
    /// <summary>
    /// The facades the user interface calls, over a program started as App starts it, with all its
    /// files below a temporary folder.
    /// </summary>
    public class PresentationTests : IDisposable
    {
        /// <summary>Runs the calls at once, as WPF's dispatcher does on its own thread.</summary>
        internal class DirectDispatcher : IGuiDispatcher
        {
            /// <summary>
            /// Runs the action synchronously on the calling thread, so anything the facades marshal
            /// through the dispatcher has already happened when the next assert runs.
            /// </summary>
            public void Invoke(Action syncAction) { syncAction(); }
        }

        /// <summary>
        /// A fresh 32-hex-digit GUID folder per test class instance; xUnit creates one instance per
        /// test, so tests never share files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "EvbeZaPresentationTests", Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Held as well as the GUI facade so tests can read state the GUI facade does not expose,
        /// such as the user setting's kept message answers.
        /// </summary>
        private readonly BusinessFacade business;
        private readonly GuiBusinessFacade gui;

        /// <summary>
        /// A static constructor runs once per type, so the object translator is added to the shared
        /// TranslationManager only once, not once per test.
        /// </summary>
        static PresentationTests()
        {
            TranslationManager.Instance.AddObjectTranslator(new ObjectTranslator());
        }

        public PresentationTests()
        {
            // Set before Install and before any facade is built, so everything those steps do
            // relative to the root path happens inside the temporary folder.
            Tools.RootPath = root;
            BusinessTests.Install();
            TranslationManager.Instance.TranslationProvider = new KeyValuePairTranslationProvider();
            // German is the current language, so the translated texts that tests compare come from
            // the German keys.
            TranslationManager.Instance.CurrentLanguage = new System.Globalization.CultureInfo("de");
            business = new BusinessFacade(new GlobalEventDispatcher()) { TranslationManager = TranslationManager.Instance };
            gui = new GuiBusinessFacade(business, new DirectDispatcher());
        }

        /// <summary>
        /// Facades are disposed first, and the root path is reset, before the folder is deleted
        /// recursively; deleting the folder first could fail on files the facades still hold open.
        /// </summary>
        public void Dispose()
        {
            gui.Dispose();
            business.Dispose();
            Tools.RootPath = null;
            Directory.Delete(root, true);
        }

        /// <summary>
        /// A new project at Kassel with 16 SM-300M modules on one WR 5000-1S, calculated, made as
        /// the workbench makes it.
        /// </summary>
        internal static ProjectPresentationAdapter NewCalculatedProject(IGuiBusinessFacade gui)
        {
            // An open project is closed first, as the main window does.
            if (gui.ProjectFacade.GetProject() != null)
                gui.ProjectFacade.ClearProject();
            // The new project gets a country and location, one generator with a module type and
            // count, and an inverter subinstallation connected to that generator. It is then
            // calculated, so results and evaluation messages are filled in before the project is
            // returned.
            gui.ProjectFacade.NewProject();
            var region = gui.LocationFacade.GetUsableRegions().Single();
            var country = gui.LocationFacade.GetUsableCountries(region.RegionID).Single(x => x.CountryNameInternational == "Germany");
            var location = gui.LocationFacade.GetUsableLocations(country.CountryID).Single(x => x.Name == "Kassel");
            // Location lookups are each expected to give exactly one match; Single throws if the
            // installed data has none or more than one.
            gui.ProjectOperations.SetCountryAndLocation(country.KeepAliveToken, location.KeepAliveToken, true);
            var project = gui.ProjectFacade.GetProject();
            // A new project has exactly one subproject with exactly one generator, which is what
            // Single relies on here.
            var generator = project.Subprojects.Single().Generators.Single();
            var manufacturer = gui.ModuleFacade.GetModuleManufacturers().Single(x => x.Name == "Solara Module");
            var module = gui.ModuleFacade.GetModuleTypes(manufacturer.ModuleManufacturerID).Single(x => x.Name == "SM-300M");
            // The module is set by its managed entity id, not its catalogue id.
            generator.PvModuleManagedId = module.ManagedEntityId;
            generator.ModuleCount = 16;
            gui.ProjectOperations.CreateConnectedSubinstallation(gui.InverterTypeFacade.GetInverterType(2002).KeepAliveToken, generator.KeepAliveToken);
            // Calculate is needed because result values and evaluation messages are only read
            // after it.
            gui.ProjectOperations.Calculate();
            return project;
        }

        /// <summary>
        /// Writes 8760 lines, one per hour of a 365-day year (365 × 24), built from the hour index
        /// 0 to 8759, and returns the full path; an existing file is overwritten.
        /// </summary>
        private static string WriteLines(string root, string name, Func<int, string> line)
        {
            var path = Path.Combine(root, name);
            File.WriteAllLines(path, Enumerable.Range(0, 8760).Select(line));
            return path;
        }

        [Fact]
        public void ProjectIsCreatedSavedLoadedAndClearedWithItsDirtyState()
        {
            int dirtyChanges = 0;
            // Counted from before the project exists, so both the change to dirty and the change
            // back to clean on save are seen.
            gui.ProjectFacade.ProjectDirtyStateChanged += () => dirtyChanges++;
            var project = NewCalculatedProject(gui);
            Assert.True(gui.ProjectFacade.IsProjectDirty);
            var path = Path.Combine(root, "Roof.sdp2");
            project.Name = "Roof";
            gui.ProjectFacade.SaveProject(path);
            Assert.Equal("Roof.sdp2", project.FileName);
            Assert.False(gui.ProjectFacade.IsProjectDirty);
            // At least two notifications: becoming dirty while the project is built and becoming
            // clean on save.
            Assert.True(dirtyChanges >= 2);

            gui.ProjectFacade.ClearProject();
            Assert.Null(gui.ProjectFacade.GetProject());
            // An empty list from ValidateProject means the saved file has no problems to report.
            Assert.Empty(gui.ProjectFacade.ValidateProject(path));
            gui.ProjectFacade.LoadProject(path);
            var loaded = gui.ProjectFacade.GetProject();
            // Loading builds new adapters rather than reusing the cleared project's ones.
            Assert.NotSame(project, loaded);
            Assert.Equal("Roof", loaded.Name);
            Assert.Equal("Kassel", loaded.Location.Name);
            Assert.Equal("SM-300M", loaded.Subprojects.Single().Generators.Single().PvModule.Name);
            Assert.False(gui.ProjectFacade.IsProjectDirty);

            gui.ProjectFacade.ClearProject();
            gui.ProjectFacade.NewProject();
            // A project that has just been created is not dirty.
            Assert.False(gui.ProjectFacade.IsProjectDirty);
            Assert.Null(gui.ProjectFacade.GetProject().Location);
            Assert.Single(gui.ProjectFacade.GetProject().Subprojects.Single().Generators);
        }

        [Fact]
        public void SubprojectsGeneratorsAndSubinstallationsAreAddedClonedChangedAndRemoved()
        {
            var project = NewCalculatedProject(gui);
            var first = project.Subprojects.Single();
            var operations = gui.ProjectOperations;
            // A new subproject comes with a single empty generator (asserted below), while the
            // clone copies module and inverter.
            operations.AddSubproject(gui.ProjectFacade.NewSubproject().KeepAliveToken);
            operations.AddSubproject(gui.ProjectFacade.CloneSubproject(first).KeepAliveToken);
            Assert.Equal(3, project.Subprojects.Count);
            Assert.Single(project.Subprojects[1].Generators);
            var clone = project.Subprojects[2];
            Assert.Equal("SM-300M", clone.Generators.Single().PvModule.Name);
            Assert.Equal("WR 5000-1S", clone.Subinstallations.Single().Inverter.Name);

            var generator = gui.ProjectFacade.CloneGenerator(first.Generators[0]);
            generator.Name = operations.GetGeneratorName(first.ManagedEntityId);
            operations.AddGenerator(first.ManagedEntityId, generator.KeepAliveToken);
            Assert.Equal(2, first.Generators.Count);
            Assert.NotEqual(first.Generators[0].Name, first.Generators[1].Name);
            first.Generators[1].ModuleCount = 10;
            var subinstallation = gui.ProjectFacade.CloneSubinstallation(first.Subinstallations[0]);
            operations.AddSubinstallation(first.ManagedEntityId, subinstallation.KeepAliveToken);
            Assert.Equal(2, first.Subinstallations.Count);
            var second = first.Subinstallations[1];
            operations.SetInverterTypeOnSubinstallation(second.ManagedEntityId, gui.InverterTypeFacade.GetInverterType(2001).KeepAliveToken);
            second.InverterCount = 2;
            operations.Calculate();
            Assert.Equal("WR 3000-1S", second.Inverter.Name);
            // Trimmed because only the digits are compared, not any padding in the formatted
            // string.
            Assert.Equal("2", second.InverterCountMeasuredValue.ValueString.Trim());
            // The subproject's inverter count adds its subinstallations: 1 in the first plus the 2
            // just set on the second gives 3.
            Assert.Equal("3", new ResultProvider().GetValue(first, ResultFields.InverterCount).Value.ValueString.Trim());

            // Removing in reverse order of adding takes the subproject back to one generator and
            // one subinstallation, and leaves the two other subprojects.
            operations.RemoveSubinstallation(second.ManagedEntityId);
            operations.RemoveGenerator(first.Generators[1].ManagedEntityId);
            operations.RemoveSubproject(project.Subprojects[1].ManagedEntityId);
            Assert.Equal(new[] { 1, 1 }, new[] { first.Generators.Count, first.Subinstallations.Count });
            Assert.Equal(2, project.Subprojects.Count);
        }

        [Fact]
        public void PastedSubprojectShowsItsGeneratorsAtTheInverterInputs()
        {
            var project = NewCalculatedProject(gui);
            gui.ProjectOperations.AddSubproject(gui.ProjectFacade.CloneSubproject(project.Subprojects[0]).KeepAliveToken);
            // Only trackers with a stored generator id are checked; for each, the resolved
            // generator must exist and carry that same id.
            var trackers = project.Subprojects[1].Subinstallations.SelectMany(x => x.MPPTrackers).Where(x => x.ConnectedSubgeneratorManagedId != null).ToList();
            Assert.NotEmpty(trackers);
            Assert.All(trackers, x => Assert.Equal(x.ConnectedSubgeneratorManagedId, x.ConnectedSubgenerator?.ManagedEntityId));
        }

        [Fact]
        public void PastedSubprojectKeepsTheGeneratorOnTheSecondInverterInput()
        {
            var project = NewCalculatedProject(gui);
            var trackers = project.Subprojects[0].Subinstallations.Single().MPPTrackers;
            foreach (var tracker in trackers.Where(x => x.ConnectedSubgenerator != null))
                gui.ProjectOperations.DisconnectSubgenerator(tracker.ConnectedSubgenerator.ManagedEntityId);
            gui.ProjectOperations.CreateConnectedSubgenerator(trackers[1].KeepAliveToken, project.Subprojects[0].Generators.Single().KeepAliveToken);
            gui.ProjectOperations.AddSubproject(gui.ProjectFacade.CloneSubproject(project.Subprojects[0]).KeepAliveToken);
            var pasted = project.Subprojects[1].Subinstallations.Single().MPPTrackers;
            // The copy keeps the tracker position: the first input stays empty and the second is
            // connected.
            Assert.Null(pasted[0].ConnectedSubgenerator);
            Assert.NotNull(pasted[1].ConnectedSubgenerator);
        }

        [Fact]
        public void CalculatedProjectGivesItsResultValues()
        {
            var project = NewCalculatedProject(gui);
            var results = new ResultProvider();
            // One value is produced per selected field, in the list passed in.
            var values = results.GetValueList(project, project.SelectedResultFields.ToList());
            Assert.Equal(project.SelectedResultFields.Count, values.Count);
            Assert.Equal("16", results.GetValue(project, ResultFields.ModuleCount).Value.ValueString.Trim());
            // With 16 modules, 4.80 kWp means 0.30 kWp per module.
            Assert.Equal("4.80 kWp", results.GetValue(project, ResultFields.GeneratorPeak).Value.FullString);
            // Only the order of magnitude of the yield is checked, so small changes in the
            // calculation do not break the test.
            Assert.InRange(((IMeasuredValueContainer)results.GetValue(project, ResultFields.YearlyEnergyYield).Value).Value.Value, 3000, 6000);
            var subproject = project.Subprojects.Single();
            // With a single subproject, the project's specific yield equals the subproject's.
            Assert.Equal(results.GetValue(project, ResultFields.SpecEnergyYield).Value.FullString, results.GetValue(subproject, ResultFields.SpecEnergyYield).Value.FullString);
            Assert.Equal("5.00 kVA", results.GetValue(subproject, ResultFields.ImbalanceLoad).Value.FullString);
            // No value is given for the power factor at subproject level in this setup.
            Assert.Null(results.GetValue(subproject, ResultFields.PowerFactor).Value);
            // a new user's default list: every field from ModuleCount to SelfConsumption, each labelled
            Assert.Equal(Enumerable.Range(0, 14).Cast<ResultFields>(), project.SelectedResultFields);
            // All 14 default fields have distinct display names.
            Assert.Equal(14, values.Select(x => x.Identifier.Name).Distinct().Count());
            var yield = values.Single(x => x.Identifier.Field == ResultFields.YearlyEnergyYield);
            Assert.Equal(TranslationManager.Instance.TranslateString("ErgList8Text"), yield.Identifier.Name);
            Assert.Equal(TranslationManager.Instance.TranslateString("ErgList8Tooltip"), yield.Identifier.Tooltip);
            Assert.EndsWith("Wh", yield.Value.FullString);
            // A ResultProvider built with true appends an asterisk to the same translated name.
            Assert.Equal(yield.Identifier.Name + "*", new ResultProvider(true).GetIdentifier(ResultFields.YearlyEnergyYield).Name);
        }

        [Fact]
        public void PropositionAndAutomaticLayoutGiveAValidLayout()
        {
            var project = NewCalculatedProject(gui);
            var subproject = project.Subprojects.Single();
            var generator = subproject.Generators.Single();
            // The subinstallation is removed and the module count raised to 30, so the proposition
            // has 30 unconnected modules to lay out.
            gui.ProjectOperations.RemoveSubinstallation(subproject.Subinstallations.Single().ManagedEntityId);
            generator.ModuleCount = 30;

            // The proposition is disposed at the end of the using block, after its chosen layout
            // has been applied.
            using (var proposition = gui.GetSubprojectProposition(subproject.KeepAliveToken, gui.ProjectOperations.GetEstimatedPowerFactor(subproject)))
            {
                proposition.LoadInverters();
                proposition.CalculateSubprojectLayouts();
                // Layouts are calculated in the background; SpinUntil polls IsCalculating for up
                // to 60000 ms and returns false on timeout, failing the test.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => !proposition.IsCalculating, 60000));
                Assert.NotEmpty(proposition.Layouts);
                // Every proposed layout must place all 30 modules across its subinstallation
                // configurations.
                Assert.All(proposition.Layouts, x => Assert.Equal(30, x.SubinstallationConfigurations.Sum(c => c.ModulesCount)));
                Assert.All(proposition.Layouts, x => Assert.InRange(x.SpecEnergyYield, 600, 1300));
                proposition.ApplySubprojectLayout(proposition.Layouts.First());
            }
            gui.ProjectOperations.Calculate();
            // The names from the first proposed layout are kept so the automatic layout can be
            // compared with them.
            var proposed = subproject.Subinstallations.Select(x => x.Name).ToList();
            Assert.Equal(30, generator.UsedModules);
            // A valid layout means no subinstallation carries an error-type evaluation message
            // after calculation.
            Assert.All(subproject.Subinstallations, x => Assert.DoesNotContain(x.EvaluationMessages, m => m.Type == MessageType.Error));

            // ToList copies the collection first, because removing subinstallations changes it
            // during the loop.
            foreach (var subinstallation in subproject.Subinstallations.ToList())
                gui.ProjectOperations.RemoveSubinstallation(subinstallation.ManagedEntityId);
            gui.PerformAutomaticLayout(subproject);
            gui.ProjectOperations.Calculate();
            // The automatic layout gives the same subinstallations, by name, as applying the first
            // proposition did.
            Assert.Equal(proposed, subproject.Subinstallations.Select(x => x.Name));
            Assert.Equal(30, generator.UsedModules);
        }

        /// <summary>A module type of a new manufacturer, entered and stored as the module type dialog does.</summary>
        private ModuleTypePresentationAdapter StoreNewModuleType(string name)
        {
            // Every electrical and size value the commit checks is set, and a new manufacturer is
            // created, so Commit reports no errors.
            var module = gui.ModuleFacade.NewModuleType();
            module.Name = name;
            module.CellTechnologyID = 1;
            module.PModMPP = 250; module.UModMPP = 30; module.IModMPP = 8.33; module.UMod0 = 37.5; module.IModSC = 8.9;
            module.UModMax = 1000; module.ModuleLength = 1650; module.ModuleWidth = 990; module.TempModU0 = -0.12; module.TempModU0rel = -0.32;
            // NewModuleManufacturer returns the id of the manufacturer it creates, which links the
            // module to it.
            module.ModuleManufacturerID = gui.ModuleFacade.NewModuleManufacturer("Eigenwerk");
            module.Manufacturer = "Eigenwerk";
            Assert.False(module.Commit().HasErrors);
            // StoreModuleType returns the catalogue id, which the test writes back onto the
            // adapter for later lookups.
            module.ModuleTypeID = gui.ModuleFacade.StoreModuleType(module);
            return module;
        }

        [Fact]
        public void ModuleTypesAndManufacturersAreCreatedSearchedFavouredAndDeleted()
        {
            var modules = gui.ModuleFacade;
            // The count is taken first, so the assert below checks that exactly one module type
            // was added.
            int count = modules.GetModuleTypeCount();
            var incomplete = modules.NewModuleType();
            incomplete.Name = "EW 250";
            // A module with only a name set fails validation and is not stored.
            Assert.True(incomplete.Commit().HasErrors);
            var module = StoreNewModuleType("EW 250");
            var id = module.ModuleTypeID;

            Assert.Equal(count + 1, modules.GetModuleTypeCount());
            Assert.Contains(modules.GetModuleManufacturerIndex(), x => x.Name == "Eigenwerk");
            // The lowercase search text still finds the new manufacturer's module, and its 250
            // lies between the 200 and 300 passed.
            var found = modules.SearchModule("eigen", Guid.Empty, null, true, 200, 300, false).Single();
            Assert.Equal(new object[] { id, "EW 250", 250.0 }, new object[] { found.ModuleTypeID, found.Name, found.PModMPP });
            Assert.Contains(modules.GetUserModules(), x => x.ModuleTypeID == id);

            // Favourites are stored as module type adapters and read back by id.
            gui.UserSettingsFacade.StoreModuleFavorites(new[] { modules.GetModuleType(id) });
            Assert.Equal(id, gui.UserSettingsFacade.GetModuleFavorites().Single().ModuleTypeID);

            modules.DeleteModuleType(id);
            modules.DeleteModuleManufacturer(module.ModuleManufacturerID);
            // After deletion the search gives nothing, and the deleted module also disappears from
            // the favourites.
            Assert.Empty(modules.SearchModule("eigen", Guid.Empty, null, false, 0, 0, false));
            Assert.Empty(gui.UserSettingsFacade.GetModuleFavorites());
            Assert.DoesNotContain(modules.GetModuleManufacturerIndex(), x => x.Name == "Eigenwerk");
        }

        [Fact]
        public void LocationWithImportedWeatherFileIsStoredInTheChosenCountryAndUsed()
        {
            var locations = gui.LocationFacade;
            // GetRegions and GetCountries are the full lists, not only the usable ones that
            // NewCalculatedProject reads.
            var region = locations.GetRegions().Single();
            var country = locations.GetCountries(region.RegionID).Single(x => x.CountryNameInternational == "Spain");
            var location = locations.NewLocation();
            location.Name = location.LocationNameNational = location.LocationNameInternational = "Teststadt";
            location.CountryID = country.CountryID;
            // Marked user-defined, so the location is expected to carry its own imported weather
            // data.
            location.IsWeatherDataUserDefined = true;
            location.DefaultPowerGrid = gui.ProjectFacade.GetPowerGrids().First().GridCode;
            // Each hourly row is two semicolon-separated values formatted in the German culture:
            // 600 for hours 6 to 17 of each day and 0 otherwise, then 15.
            var csv = WriteLines(root, "w.csv", h => string.Format(System.Globalization.CultureInfo.GetCultureInfo("de-DE"), "{0};{1}", h % 24 >= 6 && h % 24 < 18 ? 600 : 0, 15));
            File.WriteAllLines(csv, new[] { "Teststadt;Test;-5,9;37,4;1;0" }.Concat(File.ReadAllLines(csv)));
            var weather = locations.ImportWeatherData(csv);
            locations.StoreWeatherData(weather);
            // The imported metadata is copied onto the location before Commit, so the location and
            // its stored weather data agree.
            location.dT = weather.Resolution; location.Latitude = weather.Latitude; location.Longitude = weather.Longitude;
            location.TimeZone = weather.TimeZone; location.WeatherDataGuid = weather.ID; location.SourceFormat = weather.SourceFormat;
            location.Factor = weather.ScaleFactor; location.Reference = weather.Reference; location.Description = weather.Description;
            var errors = location.Commit();
            // The error messages are joined into the assert text so a failure shows why the commit
            // was refused.
            Assert.False(errors.HasErrors, string.Join(",", errors.Select(x => x.Message)));
            locations.StoreLocation(location);

            Assert.True(locations.HasWeatherData(location));
            Assert.Contains(locations.GetUserDefinedLocations(), x => x.LocationID == location.LocationID);
            var usable = locations.GetUsableLocations(country.CountryID).Single(x => x.Name == "Teststadt");
            Assert.Equal(37.4, usable.Latitude);

            var project = NewCalculatedProject(gui);
            // The project starts at the default location and is then moved to the new location and
            // recalculated on its weather data.
            gui.ProjectOperations.SetCountryAndLocation(country.KeepAliveToken, usable.KeepAliveToken, true);
            gui.ProjectOperations.Calculate();
            Assert.Equal("Spain", project.Country.CountryNameInternational);
            Assert.Equal("Teststadt", project.Location.Name);
            Assert.InRange(project.YearlyEnergyYield.Value, 1, 100000);
        }

        [Fact]
        public void LoadProfileWithImportedConsumptionDataIsStoredAndUsedByTheProject()
        {
            var profiles = gui.LoadProfileFacade;
            var profile = profiles.NewLoadProfile();
            profile.Name = "Werkstatt";
            profile.ProfileType = ProfileType.UserDefined;
            // Hourly demand of 2 for hours 8 to 15 of each day and 0.5 otherwise, written in the
            // invariant culture with a dot as decimal separator.
            var csv = WriteLines(root, "lp.csv", h => (h % 24 >= 8 && h % 24 < 16 ? 2 : 0.5).ToString(System.Globalization.CultureInfo.InvariantCulture));
            var data = profiles.ImportConsumptionData(csv, 365, 60, UnitOfMeasure.KiloWatt);
            profile.EnergyUsage = data.TotalEnergy;
            Assert.False(profile.Commit().HasErrors);
            profiles.StoreLoadProfile(profile);
            // The order matters here: the profile is stored before its imported data is committed
            // and attached to it.
            data.Commit();
            profiles.StoreConsumptionData(profile, data);

            var stored = profiles.GetUserDefinedLoadProfiles().Single();
            Assert.Equal("Werkstatt", stored.Name);
            // Per day, 8 h × 2 kW + 16 h × 0.5 kW = 24 kWh; × 365 gives 8760 kWh, read back as
            // 8,760,000 Wh.
            Assert.Equal(365 * (8 * 2 + 16 * 0.5) * 1000, profiles.GetConsumptionData(stored).TotalEnergy);
            var project = NewCalculatedProject(gui);
            var country = gui.LocationFacade.GetCountry(project.Country.CountryID);
            // the shipped household profile: 4,000 kWh a year, stored in Wh as the program reads it
            gui.ProjectOperations.SetLoadProfile(profiles.GetUsableLoadProfiles(country).Single(x => x.Name == "Haushalt").KeepAliveToken);
            gui.ProjectOperations.Calculate();
            Assert.Equal(4000000, project.EnergyConsumption);
            // SelfConsumption is divided by 1000 before it is compared with YearlyEnergyYield, so
            // the ratio lies between 0.1 and 0.9.
            Assert.InRange(project.SelfConsumption.Value / 1000 / project.YearlyEnergyYield.Value, 0.1, 0.9);
            var usable = profiles.GetUsableLoadProfiles(country).Single(x => x.ProfileID == stored.ProfileID);
            gui.ProjectOperations.SetLoadProfile(usable.KeepAliveToken);
            gui.ProjectOperations.Calculate();
            Assert.Equal("Werkstatt", project.LoadProfile.Name);
            // The imported profile gives a self consumption between 1 and the whole yield, and a
            // consumption ratio between 1 % and 100 %.
            Assert.InRange(project.SelfConsumption.Value / 1000, 1, project.YearlyEnergyYield.Value);
            Assert.InRange(project.ConsumptionRatio.Value, 0.01, 1);
        }

        [Fact]
        public void GlobalAndUserSettingsAreSavedAndReadBackAfterARestart()
        {
            var global = gui.GlobalSettingsFacade.GetGlobalSetting(false);
            global.ProxyServerAddress = "proxy.local";
            global.ProxyServerPort = 3128;
            Assert.False(global.Commit().HasErrors);
            gui.GlobalSettingsFacade.SaveGlobalSettings(global);
            var user = gui.UserSettingsFacade.GetUserSetting();
            user.TemperatureScale = TemperatureScale.Fahrenheit;
            user.UpdateInterval = TimeSpan.FromDays(30);
            // The user setting is committed before it is saved, like the global setting above.
            user.Commit();
            gui.UserSettingsFacade.SaveUserSetting(user);
            // Single requires the chosen country to have exactly one location in the installed
            // data; it becomes the user's default location.
            var location = gui.LocationFacade.GetLocations(gui.LocationFacade.GetCountries(gui.LocationFacade.GetRegions().Single().RegionID).Single(x => x.CountryNameInternational == "Spain").CountryID).Single();
            gui.UserSettingsFacade.SetLocation(location.LocationID);

            // A second facade pair over the same root path acts as a restart, so everything
            // asserted inside must come from the saved files.
            using (var restarted = new BusinessFacade(new GlobalEventDispatcher()) { TranslationManager = TranslationManager.Instance })
            using (var restartedGui = new GuiBusinessFacade(restarted, new DirectDispatcher()))
            {
                var readGlobal = restartedGui.GlobalSettingsFacade.GetGlobalSetting();
                Assert.Equal(new object[] { "proxy.local", 3128 }, new object[] { readGlobal.ProxyServerAddress, readGlobal.ProxyServerPort });
                var readUser = restartedGui.UserSettingsFacade.GetUserSetting();
                Assert.Equal(TemperatureScale.Fahrenheit, readUser.TemperatureScale);
                Assert.Equal(TimeSpan.FromDays(30), readUser.UpdateInterval);
                Assert.True(restartedGui.UserSettingsFacade.HasLocation());
                restartedGui.ProjectFacade.NewProject();
                Assert.Equal("Sevilla", restartedGui.ProjectFacade.GetProject().Location.Name);
                // The Fahrenheit setting changes the unit shown on the generator's temperature
                // values.
                Assert.Equal("°F", restartedGui.ProjectFacade.GetProject().Subprojects[0].Generators[0].TempCellMaxMeasuredValue.UnitString);
            }
        }

        [Fact]
        public void UserDataIsExportedAndImportedAgain()
        {
            var modules = gui.ModuleFacade;
            var id = StoreNewModuleType("Eigenes Modul").ModuleTypeID;
            var path = Path.Combine(root, "User.sdud");

            // The single module stored above is the only one exported.
            Assert.Equal(1, gui.ExportUserData(path).ModulesTransfered);
            modules.DeleteModuleType(id);
            int modulesChanged = 0;
            // Subscribed after the delete, so only the event raised by the import is counted.
            gui.EventModel.ModulesChanged += () => modulesChanged++;
            Assert.Equal(1, gui.ImportUserData(path).ModulesTransfered);
            // The import raises ModulesChanged exactly once, even though one module is added back.
            Assert.Equal(1, modulesChanged);
            Assert.Equal("Eigenes Modul", modules.GetModuleType(id).Name);
        }

        [Fact]
        public void QuestionReachesTheMessageEventsAndItsKeptAnswerIsUsed()
        {
            var messages = gui.MessageDispatcher;
            var asked = new List<MessageEventArgs>();
            // Every question is recorded and answered with Yes, and the answer is marked to be
            // kept.
            messages.UserDecisionRequested += (s, e) => { asked.Add(e); e.Result = MessageResult.Yes; e.IsResultPermanent = true; };
            var project = NewCalculatedProject(gui);
            var subproject = project.Subprojects.Single();
            var generator = gui.ProjectFacade.CloneGenerator(subproject.Generators[0]);
            gui.ProjectOperations.AddGenerator(subproject.ManagedEntityId, generator.KeepAliveToken);

            // The action runs because the answer is Yes, which takes the subproject back to one
            // generator.
            messages.TriggerUserDecision("FehlerTxt39", () => gui.ProjectOperations.RemoveGenerator(subproject.Generators[1].ManagedEntityId), true, true);
            Assert.Equal(TranslationManager.Instance.TranslateString("FehlerTxt39"), asked.Single().Text);
            Assert.Single(subproject.Generators);
            // the kept answer is given without asking again
            messages.TriggerUserDecision("FehlerTxt39", () => gui.ProjectOperations.RemoveSubproject(subproject.ManagedEntityId), true, true);
            Assert.Single(asked);
            Assert.Empty(project.Subprojects);
            // The kept answer is stored in the user setting under the message key.
            Assert.Contains(business.UserSetting.MessageResults, x => x.Key == "FehlerTxt39" && x.Result == MessageResult.Yes);
        }

        [Fact]
        public void DesignCheckMessagesOfALoadedProjectAndAGridMismatchReachTheMessageEvents()
        {
            var path = Path.Combine(root, "Roof.sdp2");
            var project = NewCalculatedProject(gui);
            // First throws unless the calculated project's first subinstallation has at least one
            // error shown as a message box.
            var error = project.Subprojects[0].Subinstallations[0].EvaluationMessages.First(x => x.Type == MessageType.Error && x.Display == DisplayType.MessageBox);
            gui.ProjectFacade.SaveProject(path);
            gui.ProjectFacade.ClearProject();
            var shown = new List<string>();
            // The handlers are attached after the project is cleared, so only messages raised
            // while loading and changing the grid are collected.
            gui.MessageDispatcher.ErrorMessageRequested += (s, e) => shown.Add(e.Text);
            gui.MessageDispatcher.InformationMessageRequested += (s, e) => shown.Add(e.Text);

            gui.ProjectFacade.LoadProject(path);
            Assert.Contains(TranslationManager.Instance.TranslateFormatted(error.Key, error.Values.ToArray()), shown);
            // No text is shown twice while loading.
            Assert.Equal(shown.Distinct(), shown);
            // The project is switched to grid code 2, which is expected to raise the FehlerTxt41
            // message.
            gui.ProjectOperations.SetPowerGrid(gui.ProjectFacade.GetPowerGrid(2).KeepAliveToken);
            Assert.Contains(TranslationManager.Instance.TranslateString("FehlerTxt41"), shown);
        }
    }
}

/*
 * Coordinates the business layer around the current project: it holds the repository factory, the
 * managed-entity factory and repository, and the ProjectAccess wrapper, and routes project load,
 * save and validation, user-data import and export, settings persistence and automatic inverter
 * layout through them. Loading runs GetProject, then AdjustProject, then SetProject, which
 * installs the project in ProjectAccess and fills empty fields from UserSetting, and last records
 * the file name. Database migration moves the installed database into place and keeps the previous
 * one at the migration path, so its settings and user data can be imported before that file is
 * deleted. GlobalSetting and UserSetting are shared mutable state read by the resource provider,
 * the default-filling code and the proposition setup, so they need values before those run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvbeZa.Common.Files;
using EvbeZa.Data;
using EvbeZa.Data.Import;
using EvbeZa.Data.MSAccess;
using EvbeZa.DataExchange;
using EvbeZa.DataExchange.DataAccess;
using EvbeZa.DataExchange.TransferOperations;
using RENMENO.EvbeZa.Business.ProjectValidation;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.DesignProposition;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.Settings;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.Internationalization;

namespace RENMENO.EvbeZa.Business
{
    public partial class BusinessFacade : IDisposable, IBusinessFacade
    {
        /// <summary>
        /// Source of every repository used here; ReloadRepositories clears its cache so later Get
        /// calls return fresh instances.
        /// </summary>
        private IRepositoryFactory RepositoryFactory;
        /// <summary>
        /// Supplies file filters and typed imports for GetImportFileFilters and ImportFile.
        /// </summary>
        private FileImporter fileImporter;

        public IManagedEntityRepository ManagedEntityRepository { get; private set; }

        public IManagedEntityFactory ManagedEntityFactory { get; private set; }

        public IProjectAccess ProjectAccess { get; private set; }

        public ITranslationManager TranslationManager { get; set; }

        /// <summary>
        /// Both accessors forward to ProjectAccess, so using this property before
        /// InitializeProjectAccess has run dereferences a null ProjectAccess.
        /// </summary>
        public IGlobalEventDispatcher GlobalEventDispatcher
        {
            get
            {
                return ProjectAccess.GlobalEventDispatcher;
            }
            set
            {
                ProjectAccess.GlobalEventDispatcher = value;
            }
        }

        /// <summary>
        /// Each read builds a new MSDataSource over the main database path; nothing is cached, so
        /// every import or export operation gets its own instance.
        /// </summary>
        public IDataSource GlobalDataSource
        {
            get
            {
                return new MSDataSource(Tools.GetDatabasePath());
            }
        }

        public GlobalSettings GlobalSetting { get; set; }

        public UserSettings UserSetting { get; set; }

        /// <summary>
        /// The stale migration file is deleted first because File.Move throws when the destination
        /// already exists. The current database is then moved to the migration path so
        /// MigrateCurrentUserData can read it, and the installed copy takes its place; when there
        /// is no current database, only the installed file is moved.
        /// </summary>
        private void ApplyInstalledDatabase()
        {
            File.Delete(Tools.GetMigrationDatabasePath());

            var installedDbPath = Tools.GetInstalledDatabasePath();
            var migrationDbPath = Tools.GetMigrationDatabasePath();

            if (File.Exists(Tools.GetDatabasePath()))
            {
                File.Move(Tools.GetDatabasePath(), migrationDbPath);
            }

            File.Move(installedDbPath, Tools.GetDatabasePath());
        }

        /// <summary>
        /// The settings are passed as lambdas, so the resource provider reads whichever
        /// GlobalSetting or UserSetting instance is current at call time, including one replaced
        /// later by ReloadRepositories. RepositoryFactory, ManagedEntityRepository and
        /// ManagedEntityFactory must already be set.
        /// </summary>
        private void InitializeProjectAccess(IGlobalEventDispatcher dispatcher)
        {
            ProjectAccess = new ProjectAccess(ManagedEntityRepository, ManagedEntityFactory, new ResourceProvider(ManagedEntityRepository,
                RepositoryFactory.Get<IPowerGridRepository>(), RepositoryFactory.Get<IWeatherDataRepository>(), RepositoryFactory.Get<IConsumptionDataRepository>(),
                () => { return GlobalSetting; }, () => { return UserSetting; })) { GlobalEventDispatcher = dispatcher };
        }

        /// <summary>
        /// Reads the database that ApplyInstalledDatabase moved aside. Global settings are copied
        /// first and user data second, into GlobalDataSource, and the file is deleted only after
        /// both succeed; an exception from either import leaves it in place.
        /// </summary>
        private void MigrateCurrentUserData()
        {
            var migrationDbPath = Tools.GetMigrationDatabasePath();
            var source = new MSDataSource(migrationDbPath);

            ImportGlobalSettings(source);
            ImportUserData(source);       
            File.Delete(migrationDbPath);
        }

        /// <summary>
        /// A failing import for one former path is swallowed, so the remaining paths are still
        /// tried. The flag is set and saved afterwards in every case, so the migration is marked
        /// done even when every import failed.
        /// </summary>
        private void MigratePastUserData()
        {
            var formerPaths = Tools.GetFormerDatabasePaths();

            foreach (string dataPath in formerPaths)
            {
                try
                {
                    ImportUserData(new MSUserDataSource(dataPath));
                }
                catch (Exception)
                {
                }
            }

            GlobalSetting.IsDataMigrationDone = true;
            SaveGlobalSettings();
        }

        /// <summary>
        /// Validates the project stored at path without installing it in ProjectAccess, so the
        /// current project is left untouched.
        /// </summary>
        public IList<ValidationMessage> ValidateProject(string path)
        {
            var project = GetProject(path);
            var validator = new ProjectValidator(RepositoryFactory, ManagedEntityFactory);

            return validator.Validate(project);
        }

        public void NewProject()
        {
            // A project from the factory gets the same defaults as a loaded one through
            // SetProject.
            var project = ManagedEntityFactory.Get<Project>();
            SetProject(project);
        }

        public void LoadProject(string path)
        {
            var project = GetProject(path);
            // Adjusting before SetProject lets the default-filling steps see the adjusted data;
            // the file name is set last.
            AdjustProject(project);

            SetProject(project);
            SetFileName(project, path);
        }


        /// <summary>
        /// Only modules whose ID is at least 100000 are looked up, by name and manufacturer. For
        /// example, ID 100250 with a matching type copies that type's ModuleTypeID; when nothing
        /// matches, the generator stays unchanged.
        /// </summary>
        private void AdjustImportedGenerator(Generator generator)
        {
            if (generator.PvModule.ID >= 100000 && generator.PvModule.ID != null)
            {
                var moduleTypeRepository = GetRepository<IModuleTypeRepository>();
                var moduleType = moduleTypeRepository.GetModuleTypeByName(generator.PvModule.Name, generator.PvModule.Manufacturer);

                if (moduleType != null)
                {
                    generator.PvModule.ModuleTypeID = moduleType.ModuleTypeID;
                }
            }
        }

        private void AdjustProject(Project project)
        {
            var adjuster = new ProjectAdjuster(RepositoryFactory, ManagedEntityFactory);
            adjuster.Adjust(project);
        }

        /// <summary>
        /// Saves the project held by ProjectAccess, not one passed in.
        /// </summary>
        public void SaveProject(string path)
        {
            Project project = ProjectAccess.GetProject();

            var manufacturers = RepositoryFactory.Get<IModuleManufacturerRepository>();
            // Before writing, each generator that has a PV module gets PvManufacturer looked up
            // from its ModuleManufacturerID; generators without a module are skipped.
            project.Subprojects.SelectMany(x => x.Generators).Where(x => x.PvModule != null).Iter(x =>  x.PvManufacturer = manufacturers.GetModuleManufacturer(x.PvModule.ModuleManufacturerID));

            var repository = RepositoryFactory.Get<IProjectRepository>();
            repository.SaveProject(project, path);

            SetFileName(project, path);
        }
        
        private void SetProject(Project project)
        {
            // SetProject must come first, because every default step reads the project back
            // through ProjectAccess.GetProject.
            ProjectAccess.SetProject(project);
            SetProjectDefaults();
        }

        /// <summary>
        /// Each step only fills a field that is empty or null, so values already in a loaded
        /// project are kept.
        /// </summary>
        private void SetProjectDefaults()
        {
            SetDefaultProjectName();
            SetDefaultLocation();
            SetDefaultResultFields();
            SetDefaultInvCategories();
        }

        private void SetDefaultProjectName()
        {
            var project = ProjectAccess.GetProject();

            if (string.IsNullOrEmpty(project.Name))
            {
                // The default name comes from the translation manager, so it follows the current
                // language.
                project.Name = TranslationManager.TranslateString("strNeuesProjekt");
            }
        }

        private void SetDefaultLocation()
        {
            var project = ProjectAccess.GetProject();

            // Runs only when the project has no location and the user has chosen a location for
            // new projects. Any exception during the location, country or region lookup is
            // swallowed, and the project simply stays without a location.
            if (project.Location == null && !GuidTools.IsEmpty(UserSetting.LocationIDForNewProject))
            {
                try
                {
                    var location = RepositoryFactory.Get<ILocationRepository>().GetLocation(UserSetting.LocationIDForNewProject);
                    var country = RepositoryFactory.Get<ICountryRepository>().GetCountry(location.CountryID);
                    var region = RepositoryFactory.Get<IRegionRepository>().GetRegion(country.RegionID);
                    
                    // Sicherstellen dass dazugehörige Wetterdaten noch vorhanden
                    if (GetRepository<IWeatherDataRepository>().Exists(location.WeatherDataGuid))
                    {
                        // Country, location and region are applied together only when the
                        // location's weather data still exists.
                        ProjectAccess.SetCountryAndLocation(country, location, true);
                        ProjectAccess.GetProject().Region = region;
                    }
                    else
                    {
                        // Clearing the stored ID makes later new projects skip this lookup; the
                        // change is not saved here.
                        UserSetting.LocationIDForNewProject = Guid.Empty;
                    }
                }
                catch
                {
                }
            }
        }

        private void SetDefaultResultFields()
        {
            var project = ProjectAccess.GetProject();

            // User defaults are copied only when the project has no selected fields, so a project
            // with even one field keeps its own selection.
            if (project.SelectedResultFields.Count == 0)
            {
                foreach (ResultFields resultField in UserSetting.SelectedResultFields)
                {
                    project.SelectedResultFields.Add(resultField);
                }
            }
        }

        private void SetDefaultInvCategories()
        {
            var project = ProjectAccess.GetProject();

            if (project.InvFilterSettings == null)
            {
                project.InvFilterSettings = UserSetting.InvFilterSettings;
            }
        }

        private void SetFileName(Project project, string path)
        {
            // Only the name and extension are kept, e.g. a path ending in \plans\roof.xml gives
            // "roof.xml".
            string filename = Path.GetFileName(path);

            project.FileName = filename;
        }

        private bool IsProjectDirty { get { return ProjectAccess.IsDirty; } set { ProjectAccess.IsDirty = value; } }

        /// <summary>
        /// Combines a module-type file and a manufacturer file into one DataSource and imports both
        /// into the global database in a single UserDataImport run.
        /// </summary>
        public DataTransferResult ImportAncestorData(string xs99Path, string xs98Path)
        {
            var moduleimportSource = new ModuleTypeImporter(xs99Path);
            var manufacturerimportSource = new ManufacturerImporter(xs98Path);

            var source = new DataSource { ModuleData = moduleimportSource, ManufacturerData = manufacturerimportSource };
            var importOperation = new UserDataImport(source, GlobalDataSource);
            return importOperation.ExecuteOperation();
        }

        /// <summary>
        /// The public overload wraps the path in an MSUserDataSource; the private overload also
        /// serves the migration code with other data sources.
        /// </summary>
        public DataTransferResult ImportUserData(string sourcePath)
        {
            var dataSource = new MSUserDataSource(sourcePath);
            return ImportUserData(dataSource);
        }

        private DataTransferResult ImportUserData(IDataSource source)
        {
            var importOperation = new UserDataImport(source, GlobalDataSource);
            return importOperation.ExecuteOperation();
        }

        public DataTransferResult ExportUserData(string targetPath)
        {
            // A new user-data file is created at targetPath, and the global database is then
            // exported into it.
            var targetdataSource = MSUserDataSource.Create(targetPath);

            var importOperation = new UserDataExport(targetdataSource, GlobalDataSource);
            return importOperation.ExecuteOperation();
        }

        public FileFilter[] GetImportFileFilters<T>()
        {
            return fileImporter.GetFileFilters(typeof(T));
        }

        public T ImportFile<T>(string path, object parameters)
        {
            var result = fileImporter.Import<T>(path, parameters);

            // Results that are managed entities are attached to ManagedEntityFactory; results of
            // any other type are returned as they are.
            if (result is IManagedEntity)
            {
                ManagedEntityFactory.Attach(result as IManagedEntity);
            }

            return result;
        }

        public T GetRepository<T>()
            where T : class
        {
            return RepositoryFactory.Get<T>();
        }

        /// <summary>
        /// Clears cached repositories and replaces the GlobalSetting instance with one reloaded
        /// from storage; UserSetting is not touched.
        /// </summary>
        public void ReloadRepositories()
        {
            RepositoryFactory.ClearCache();
            GlobalSetting = this.GetRepository<IGlobalSettingsRepository>().LoadGlobalSettings();
        }

        /// <summary>
        /// Copies only the data versions, the proxy settings and the migration flag from the old
        /// database and saves them at once; all other global settings keep their current values.
        /// </summary>
        private void ImportGlobalSettings(MSDataSource source)
        {
            GlobalSetting.ConsumptionDataVersion = source.Settings.ConsumptionDataVersion;
            GlobalSetting.WeatherDataVersion = source.Settings.WeatherDataVersion;
            GlobalSetting.DocumentVersion = source.Settings.DocumentVersion;
            GlobalSetting.IsProxyServerActive = source.Settings.IsProxyServerActive;
            GlobalSetting.ProxyServerAddress = source.Settings.ProxyServerAddress;
            GlobalSetting.ProxyServerPort = source.Settings.ProxyServerPort;
            GlobalSetting.IsProxyServerAuthenticationActive = source.Settings.IsProxyServerAuthenticationActive;
            GlobalSetting.ProxyServerUsername = source.Settings.ProxyServerUsername;
            GlobalSetting.ProxyServerPassword = source.Settings.ProxyServerPassword;
            GlobalSetting.IsDataMigrationDone = source.Settings.IsDataMigrationDone;
            SaveGlobalSettings();
        }

        public void SaveGlobalSettings()
        {
            var repository = this.GetRepository<IGlobalSettingsRepository>();
            repository.SaveGlobalSettings(GlobalSetting);
        }

        public SubprojectProposition GetSubprojectProposition(Subproject subproject, double powerFactor)
        {
            // Builds a Configuration from the parent project and user settings. The imbalance-load
            // and effective-power limits become null when their project switches are off, and a
            // null phase power counts as 0. The three Fn delegates query the project each time
            // they are called, not once here.
            var project = subproject.Parent;

            var configuration = new Configuration()
            {
                WeatherData = project.LocationWeatherData,
                Location = project.Location,
                PowerGrid = project.PowerGrid,
                GridVoltage = project.InternalGridVoltage.Value,
                PowerFactor = powerFactor,
                MaxImbalanceLoad = project.DemandsMaxImbalanceLoad ? project.MaxImbalanceLoad : null,
                MaxEffectivePowerRatio = project.ApplyEffectivePowerCutoff ? project.MaxEffectivePowerRatio : null,
                DynamicNomPowerMinimum = subproject.DynamicNomPowerMinimum,
                NomPowerRatioMax = project.Location.NomPowerTo / 100,
                UseQypValuesForChecklistCalculation = false,
                UseQypValuesForPreselection = false,
                UseQypValuesForModuleRangeCalculation = false,
                UseQypValuesInColumnHeaders = false,
                IncludeNomPowerRatioCheck = true,
                IncludeVDECompatibilityCheck = project.IsVDEARN4105Available && project.UsesVDEARN4105,
                RecommendationType = UserSetting.LayoutRecommendation,
                InverterInvestmentRatio = UserSetting.InverterInvestmentPercentage / 100,
                EtaFactorForPreFiltering = 0.0,
                MaxColumnSearchToRightCount = 100000,
                FnQueryPowerOnPhases = () => {return Tuple.Create(project.ACPhase1Power ?? 0, project.ACPhase2Power ?? 0, project.ACPhase3Power ?? 0);},
                FnQueryProjectUsesThreePhasesLayout = () => {return project.UsesTriPhaseLayout;},
                FnQueryAllInvolvedGenerators = () => {return project.Subprojects.SelectMany(x => x.Generators).Where(x => x.PvModule != null);}
            };

            // Picks the proposal count and thread count for the user's speed setting; for any
            // other value both keep whatever the Configuration object already holds.
            switch (UserSetting.PropositionConfiguration)
            {
                case PropositionConfigurations.Fastest:
                    configuration.MaximumNumberOfProposals = GlobalSetting.MaximumNumberOfProposalsFast;
                    configuration.MaximumNumberOfCalculationThreads = GlobalSetting.MaximumNumberOfCalculationThreadsFast;
                    break;
                case PropositionConfigurations.Default:
                    configuration.MaximumNumberOfProposals = GlobalSetting.MaximumNumberOfProposalsStandard;
                    configuration.MaximumNumberOfCalculationThreads = GlobalSetting.MaximumNumberOfCalculationThreadsStandard;
                    break;
                case PropositionConfigurations.Best:
                    configuration.MaximumNumberOfProposals = GlobalSetting.MaximumNumberOfProposalsBest;
                    configuration.MaximumNumberOfCalculationThreads = GlobalSetting.MaximumNumberOfCalculationThreadsBest;
                    break;
            }
            
            return new SubprojectProposition(subproject, configuration);
        }

        /// <summary>
        /// Estimates the power factor, builds a proposition, loads inverters for the project's
        /// country and filter settings, calculates layouts and applies the highest-ranked one.
        /// Returns false and leaves the subproject unchanged when no layout was produced.
        /// </summary>
        public bool PerformAutomaticLayout(Subproject subproject)
        {
            var project = subproject.Parent;
            var voltageEstimatingPowerFactor = this.ProjectAccess.GetEstimatedPowerFactor(subproject);

            var proposition = GetSubprojectProposition(subproject, voltageEstimatingPowerFactor);
            proposition.LoadInverters(project.Country.WrLandID, project.InvFilterSettings, () => this.GetRepository<IInverterTypeRepository>().GetInverterTypes());
            proposition.CalculateSubprojectLayouts();

            // OrderByDescending is stable, so among layouts with equal Ranking the earliest one in
            // Layouts wins.
            var firstLayout = proposition.Layouts.OrderByDescending(x => x.Ranking).FirstOrDefault();

            if (firstLayout != null)
            {
                this.ProjectAccess.ApplySubprojectLayout(subproject, firstLayout);
            }

            return firstLayout != null;
        }

        /// <summary>
        /// Disposes only those of the three collaborators that implement IDisposable, ProjectAccess
        /// first, then the factory, then the repository.
        /// </summary>
        public void Dispose()
        {
            if (this.ProjectAccess is IDisposable)
            {
                ((IDisposable)this.ProjectAccess).Dispose();
            }

            if (this.ManagedEntityFactory is IDisposable)
            {
                ((IDisposable)this.ManagedEntityFactory).Dispose();
            }

            if (this.ManagedEntityRepository is IDisposable)
            {
                ((IDisposable)this.ManagedEntityRepository).Dispose();
            }
        }

        /// <summary>
        /// Returns the current UserSetting as it is, without loading anything.
        /// </summary>
        private UserSettings InitializeUserSettings()
        {
            return this.UserSetting;
        }

    }
}

/*
 * Builds the GUI-side facade on top of a business facade. The constructor creates the shared event
 * model, message dispatcher, session and adapter repository, then the area facades, each of which
 * gets the same business facade and adapter repository. Each adapter the repository creates is
 * given the translation manager, connected, synchronized and translated. A language change
 * re-translates all adapters, and a global database change reloads the business repositories.
 * Imports reload repositories and raise change events according to the transfer counts. Dispose
 * detaches the handlers and disposes the business facade only when this instance was built by the
 * three-argument constructor.
 */
using System;
using System.ComponentModel;
using System.Linq;
using EvbeZa.DataExchange.TransferOperations;
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Domain.DesignProposition;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Settings;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.CustomAdapters;
using RENMENO.EvbeZa.PresentationAdapter.FacadeImplementations;
using RENMENO.EvbeZa.PresentationAdapter.Facades;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.Update;

namespace RENMENO.EvbeZa.PresentationAdapter
{
    public class GuiBusinessFacade : IGuiBusinessFacade, IDisposable
    {
        private IBusinessFacade BusinessFacade;
        private IGuiDispatcher uiDispatcher;
        private EventMapper eventMapper;

        public IShowAppInWaitStateExecutor BusyOperationExecutor { get; private set; }

        public ILocationFacade LocationFacade { get; private set; }
        public IModuleFacade ModuleFacade { get; private set; }
        public IProjectOperations ProjectOperations { get; private set; }
        public IProjectFacade ProjectFacade { get; private set; }
        public IGlobalSettingsFacade GlobalSettingsFacade { get; private set; }
        public IUserSettingsFacade UserSettingsFacade { get; private set; }
        public IPresentationAdapterRepository PresentationAdapterFactory { get; private set; }
        public IInverterTypeFacade InverterTypeFacade { get; private set; }
        public ILoadProfileFacade LoadProfileFacade { get; private set; }
        public IGlobalEventDispatcher GlobalEventDispatcher { get; private set; }
        public IMessageProcessor MessageProcessor { get; private set; }
        public IEventModel EventModel { get; private set; }
        public IMessageDispatcher MessageDispatcher { get; private set; }
        public ClientSession Session { get; private set; }

        private ITranslationManager TranslationManager
        {
            get { return translationManager; }
            set { translationManager = value; }
        }

        /// <summary>
        /// Stays true for the three-argument constructor. The two-argument constructor clears it,
        /// so Dispose then leaves the business facade alone.
        /// </summary>
        private bool disposeBusinessFacade = true;
        private ITranslationManager translationManager = RENMENO.EvbeZa.Internationalization.TranslationManager.Instance;

        public GuiBusinessFacade(IBusinessFacade businessFacade, IGuiDispatcher dispatcher, IShowAppInWaitStateExecutor busyOperationExecutor)
        {
            // Taken from the business facade, so events fired on the business side reach handlers
            // registered through this property.
            GlobalEventDispatcher = businessFacade.GlobalEventDispatcher;
            EventModel = new EventModel();
            // Detached again in Dispose. Until then this object stays reachable from the event
            // model.
            EventModel.GlobalDataBaseChanged += OnGlobalDataBaseChanged;
            BusyOperationExecutor = busyOperationExecutor;
            BusinessFacade = businessFacade;
            MessageDispatcher = new MessageDispatcher(businessFacade);
            Session = new ClientSession(businessFacade.UserSetting);
            // Must exist before the facades below, because each of them receives it in its
            // constructor.
            PresentationAdapterFactory = new PresentationAdapterRepository(BusinessFacade.ManagedEntityRepository, new PropertyAdapterFactory(), dispatcher, BusyOperationExecutor);

            // Created before ProjectFacade, which takes it as a constructor argument.
            ProjectOperations = new ProjectOperations(BusinessFacade, MessageDispatcher, EventModel)
            {
                BusyOperationExecutor = busyOperationExecutor,
                TranslationManager = TranslationManager
            };

            ProjectFacade = new ProjectFacade(BusinessFacade, PresentationAdapterFactory, ProjectOperations);
            ModuleFacade = new ModuleFacade(BusinessFacade, PresentationAdapterFactory);
            LocationFacade = new LocationFacade(BusinessFacade, PresentationAdapterFactory);
            InverterTypeFacade = new InverterTypeFacade(BusinessFacade, PresentationAdapterFactory);
            LoadProfileFacade = new LoadProfileFacade(BusinessFacade, PresentationAdapterFactory);
            GlobalSettingsFacade = new GlobalSettingsFacade(BusinessFacade, PresentationAdapterFactory);
            UserSettingsFacade = new UserSettingsFacade(BusinessFacade, PresentationAdapterFactory);

            TranslationManager.LanguageChanged += OnTranslationManagerLanguageChanged;

            // Runs for each adapter the repository creates. The translation manager is set before
            // Translate runs. The lambda reads businessFacade.UserSetting each time it is invoked,
            // not once here.
            PresentationAdapterFactory.AdditionalCreateAction = x =>
            {
                x.TranslationManager = TranslationManager;
                x.ConnectToBusinessLogic(this, () => businessFacade.UserSetting);
                x.Synchronize();
                x.Translate();
            };

            // Kept so that Dispose can release the mapping between global events and messages.
            eventMapper = new EventMapper(GlobalEventDispatcher, MessageDispatcher);
            uiDispatcher = dispatcher;
            MessageProcessor = new MessageProcessor(MessageDispatcher, GlobalEventDispatcher);
        }

        /// <summary>
        /// The chained constructor runs in full first, and only then is the dispose flag cleared.
        /// </summary>
        public GuiBusinessFacade(IBusinessFacade businessFacade, IGuiDispatcher dispatcher) : this(businessFacade, dispatcher, new NullShowAppInWaitStateExecutor())
        {
            disposeBusinessFacade = false;
        }

        /// <summary>
        /// Re-resolves the managed ids of the entities the project refers to by looking each one up
        /// again in its repository by domain id. Null country, location, power grid, module and
        /// load profile references are skipped.
        /// </summary>
        public void ReloadProject()
        {
            ProjectPresentationAdapter projectObject = ProjectFacade.GetProject();

            if (projectObject.Country != null)
                projectObject.CountryManagedId = BusinessFacade.GetRepository<ICountryRepository>().GetCountry(projectObject.Country.CountryID).ManagedId;

            if (projectObject.Location != null)
                projectObject.LocationManagedId = BusinessFacade.GetRepository<ILocationRepository>().GetLocation(projectObject.Location.LocationID).ManagedId;

            if (projectObject.PowerGrid != null)
                projectObject.PowerGridManagedId = BusinessFacade.GetRepository<IPowerGridRepository>().GetPowerGrid(projectObject.PowerGrid.GridID).ManagedId;

            var allGenerators = projectObject.Subprojects.SelectMany(x => x.Generators);
            foreach (var generatorPresentationAdapter in allGenerators.Where(x => x.PvModule != null))
                generatorPresentationAdapter.PvModuleManagedId = BusinessFacade.GetRepository<IModuleTypeRepository>().GetModuleType(generatorPresentationAdapter.PvModule.ModuleTypeID).ManagedId;

            var allSubinstallations = projectObject.Subprojects.SelectMany(x => x.Subinstallations);
            // No null check here: every subinstallation must have an Inverter, or this line
            // throws.
            foreach (var subinstallation in allSubinstallations)
                subinstallation.InverterManagedId = BusinessFacade.GetRepository<IInverterTypeRepository>().GetInverterType(subinstallation.Inverter.ID).ManagedId;

            if (projectObject.LoadProfile != null)
                projectObject.LoadProfileManagedId = BusinessFacade.GetRepository<ILoadProfileRepository>().GetLoadProfile(projectObject.LoadProfile.ProfileID).ManagedId;
        }

        /// <summary>
        /// Creates a new installer for each call. The handler is detached in finally, so it is
        /// removed even when InstallAll throws.
        /// </summary>
        public void InstallUpdates(ProgressChangedEventHandler progressChanged)
        {
            var installer = new UpdateInstaller(BusinessFacade);

            installer.ProgressChanged += progressChanged;
            try
            {
                installer.InstallAll();
            }
            finally
            {
                installer.ProgressChanged -= progressChanged;
            }
        }

        public void InstallUpdates()
        {
            var installer = new UpdateInstaller(BusinessFacade);
            installer.InstallAll();
        }

        public DataTransferResult ImportAncestorData(string xs99Path, string xs98Path)
        {
            DataTransferResult result = BusinessFacade.ImportAncestorData(xs99Path, xs98Path);

            RefreshAfterDataExchange(result);

            return result;
        }

        public DataTransferResult ImportUserData(string sourcePath)
        {
            DataTransferResult result = BusinessFacade.ImportUserData(sourcePath);
            
            RefreshAfterDataExchange(result);

            return result;
        }

        /// <summary>
        /// Reloads the repositories first, so listeners of the events raised below see the imported
        /// data. For example, a result with 0 items, 0 locations, 0 manufacturers and 0 modules
        /// triggers nothing. A result with 5 items and 2 modules reloads the repositories and
        /// raises only ModulesChanged.
        /// </summary>
        private void RefreshAfterDataExchange(DataTransferResult result)
        {
            if (result.ItemsTransfered > 0)
            {
                BusinessFacade.ReloadRepositories();
            }

            if (result.LocationsTransfered > 0)
            {
                EventModel.TriggerLocationsChanged();
            }

            if (result.ManufacturersTransfered > 0)
            {
                EventModel.TriggerModuleManufacturerChanged();
            }

            if (result.ModulesTransfered > 0)
            {
                EventModel.TriggerModulesChanged();
            }
        }

        public DataTransferResult ExportUserData(string targetPath)
        {
            return BusinessFacade.ExportUserData(targetPath);
        }

        public SubprojectPropositionAdapter GetSubprojectProposition(KeepAliveToken subprojectToken, double powerFactor)
        {
            // The token is cast to the long id under which the managed entity repository stores
            // the subproject.
            Subproject subproject = BusinessFacade.ManagedEntityRepository.Get<Subproject>((long)subprojectToken);
            SubprojectProposition subprojectProposition = BusinessFacade.GetSubprojectProposition(subproject, powerFactor);
            // The adapter gets this facade's busy executor, so its long operations show the same
            // wait state.
            return new SubprojectPropositionAdapter(subprojectProposition, BusinessFacade, uiDispatcher) { BusyOperationExecutor = BusyOperationExecutor };
        }

        public void PerformAutomaticLayout(SubprojectPresentationAdapter subprojectAdapter)
        {
            var subproject = BusinessFacade.ManagedEntityRepository.Get<Subproject>(subprojectAdapter.ManagedEntityId);
            // Runs the layout while the application shows its wait state and returns whether a
            // layout was produced.
            bool layoutPerformed = BusyOperationExecutor.ExecuteInBusyState<bool>(() => BusinessFacade.PerformAutomaticLayout(subproject));

            if (!layoutPerformed)
            {
                // When no layout was produced, the user sees an information message under this
                // translation key.
                MessageDispatcher.TriggerInformationMessage((TranslationKey)"strKeinVorschlag", true);
            }
        }

        public void Dispose()
        {
            EventModel.GlobalDataBaseChanged -= OnGlobalDataBaseChanged;
            // Needs the concrete BusinessFacade type here. The cast throws InvalidCastException
            // for any other IBusinessFacade implementation.
            if(disposeBusinessFacade) ((RENMENO.EvbeZa.Business.BusinessFacade)BusinessFacade).Dispose();
            eventMapper.Dispose();
            TranslationManager.LanguageChanged -= OnTranslationManagerLanguageChanged;
        }

        private void OnTranslationManagerLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            // Re-translates every adapter the repository currently knows.
            PresentationAdapterFactory.VisitAll(x => x.Translate());
        }

        private void OnGlobalDataBaseChanged()
        {
            // Raised through EventModel. It only reloads the repositories and raises no further
            // events.
            BusinessFacade.ReloadRepositories();
        }
    }
}

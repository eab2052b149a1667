/*
 * Carries out project editing commands from the UI on the domain project. Each method resolves the
 * managed ids or keep-alive tokens it receives to domain entities through the managed entity
 * repository and passes them to the project access. Many calls are wrapped in
 * BusyOperationExecutor.ExecuteInBusyState, and the country/location and power grid changes raise
 * events on the event model afterwards. New subprojects and generators get a translated default
 * name with a free number, and a new project starts with one subproject that holds one proposed
 * generator. BusyOperationExecutor and TranslationManager are settable properties, not constructor
 * arguments, and must be assigned before the methods that use them are called.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.PresentationAdapter.Facades;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace RENMENO.EvbeZa.PresentationAdapter.FacadeImplementations
{
    #region Using Directives

    #endregion

    internal class ProjectOperations : IProjectOperations
    {
        #region Constructors

        /// <summary>
        /// ProjectAccess and ManagedEntityRepository are read from the business facade once here
        /// and kept; later methods use these cached references, while the virtual subproject calls
        /// go through BusinessFacade.ProjectAccess directly.
        /// </summary>
        public ProjectOperations(IBusinessFacade businessFacade, IMessageDispatcher messageDispatcher,
                                 IEventModel eventModel)
        {
            BusinessFacade = businessFacade;

            ProjectAccess = businessFacade.ProjectAccess;
            ManagedEntityRepository = businessFacade.ManagedEntityRepository;
            MessageDispatcher = messageDispatcher;
            EventModel = eventModel;
        }

        #endregion

        #region Properties

       
        protected IBusinessFacade BusinessFacade { get; private set; }

        protected Domain.ProjectManager.IProjectAccess ProjectAccess { get; private set; }

        protected Domain.ManagedEntities.IManagedEntityRepository ManagedEntityRepository { get; private set; }

        protected IMessageDispatcher MessageDispatcher { get; private set; }
        protected IEventModel EventModel { get; private set; }
        #endregion

        #region Properties

        #endregion

        /// <summary>
        /// Assigned from outside after construction; every method that calls ExecuteInBusyState
        /// throws NullReferenceException if it is still null.
        /// </summary>
        public IShowAppInWaitStateExecutor BusyOperationExecutor { get; set; }
        /// <summary>
        /// Needed for the default naming of subprojects and generators, so AddSubproject,
        /// AddGenerator and GetGeneratorName depend on it being set.
        /// </summary>
        public Internationalization.ITranslationManager TranslationManager { get; set; }
        #region IProjectOperations Members
       
        /// <summary>
        /// Order matters: NewProject replaces the current project, then the subproject from the
        /// managed entity factory is added through AddSubproject, which names it and gives it a
        /// proposed generator. Only after that is the new project's id read and returned.
        /// </summary>
        public long GetNewProject()
        {
            BusinessFacade.NewProject();
            var sp = BusinessFacade.ManagedEntityFactory.Get<Subproject>();
            // AddSubproject takes a keep-alive token, so one is obtained for the subproject's
            // managed id rather than passing the entity.
            AddSubproject(ManagedEntityRepository.GetForKeepAliveTokenFor(sp.ManagedId.Value));
            // The entity store holds new entities weakly: keep this one until the project holds it.
            GC.KeepAlive(sp);
            return BusinessFacade.ProjectAccess.GetProject().ManagedId.Value;
        }

       
        public long GetProjectId()
        {
            return ProjectAccess.GetProject().ManagedId.Value;
        }

       
        public void Calculate()
        {
            ProjectAccess.Calculate();
        }

       
        /// <summary>
        /// Country and location are passed together in one SetCountryAndLocation call inside the
        /// busy state; the location-changed event fires after ExecuteInBusyState returns.
        /// </summary>
        public void SetCountryAndLocation(KeepAliveToken countryManagedId, KeepAliveToken locationManagedId,
                                          bool applyOrientationProposal)
        {
            BusyOperationExecutor.ExecuteInBusyState(() =>
                ProjectAccess.SetCountryAndLocation(ManagedEntityRepository.Get<Country>((long) countryManagedId),
                                                    ManagedEntityRepository.Get<Location>((long) locationManagedId),
                                                    applyOrientationProposal));
            EventModel.TriggerProjectLocationChanged();
        }
       
        /// <summary>
        /// Same pattern as SetCountryAndLocation: the busy-state call runs first, then the
        /// power-grid-changed event fires.
        /// </summary>
        public void SetPowerGrid(KeepAliveToken powerGridManagedId)
        {
            BusyOperationExecutor.ExecuteInBusyState(
                () => ProjectAccess.SetPowerGrid(ManagedEntityRepository.Get<PowerGrid>((long) powerGridManagedId)));
            EventModel.TriggerProjectPowerGridChanged();
        }

       
        /// <summary>
        /// Unlike the grid and location setters, this runs without the busy state and raises no
        /// event.
        /// </summary>
        public void SetLoadProfile(KeepAliveToken loadProfileManagedId)
        {
            ProjectAccess.SetLoadProfile(ManagedEntityRepository.Get<LoadProfile>((long) loadProfileManagedId));
        }

       
        /// <summary>
        /// Prepares the subproject before it is attached. An empty name is replaced by the next
        /// free default name, and a subproject without generators first gets a newly proposed
        /// generator, which AddGenerator names as well. The project receives the subproject only
        /// after both steps.
        /// </summary>
        public void AddSubproject(KeepAliveToken subprojectId)
        {
            // The explicit (long) conversion turns a KeepAliveToken into the managed id that the
            // repository looks up.
            var sp = ManagedEntityRepository.Get<Subproject>((long) subprojectId);
            var project = ProjectAccess.GetProject();

            if(String.IsNullOrEmpty(sp.Name))
            {
                sp.Name = GetSubprojectName(project);
            }

            if(sp.Generators.Count==0)
            {
                var genToken = GetNewGeneratorWithProposals();
                AddGenerator(sp.ManagedId.Value, genToken);
            }
            
            ProjectAccess.AddSubproject(sp);
            
        }

        /// <summary>
        /// Starts counting at the number of existing subprojects plus one and moves up until the
        /// name is unused. Example: with two subprojects whose default names end in 1 and 3, idx
        /// starts at 3, finds it taken, and the result ends in 4.
        /// </summary>
        private string GetSubprojectName(Project project)
        {
            int idx = project.Subprojects.Count+1;
            // The space is part of the prefix, so the compared names are the translated text, a
            // space, then the number.
            string name = TranslationManager.TranslateString("strNeuesTeilprojekt")+" ";

            while(project.Subprojects.Any(x=>x.Name.Equals(name+idx)))
            {
                idx++;
            }
            name += idx;
            return name;
        }

       
        /// <summary>
        /// Takes a plain id, not a token, and runs outside the busy state.
        /// </summary>
        public void RemoveSubproject(long subprojectId)
        {
            ProjectAccess.RemoveSubproject(ManagedEntityRepository.Get<Subproject>(subprojectId));
        }

        
        /// <summary>
        /// Virtual subproject operations go through BusinessFacade.ProjectAccess instead of the
        /// cached ProjectAccess, each inside the busy state.
        /// </summary>
        public void AddVirtualSubproject(SubprojectPresentationAdapter subprojectAdapter)
        {
            BusyOperationExecutor.ExecuteInBusyState(() =>
                                                         BusinessFacade.ProjectAccess.AddVirtualSubproject(
                                                             ManagedEntityRepository.Get<Subproject>(
                                                                 subprojectAdapter.ManagedEntityId)));
        }

       
        public void SwapVirtualSubproject(SubprojectPresentationAdapter subprojectAdapter,
                                          SubprojectPresentationAdapter virtualSubprojectAdapter)
        {
            BusyOperationExecutor.ExecuteInBusyState(() =>
                                                         BusinessFacade.ProjectAccess.SwapVirtualSubproject(
                                                             ManagedEntityRepository.Get<Subproject>(subprojectAdapter.ManagedEntityId),
                                                             ManagedEntityRepository.Get<Subproject>(virtualSubprojectAdapter.ManagedEntityId)));
        }

        public void ApplyVirtualSubproject(SubprojectPresentationAdapter subprojectAdapter, SubprojectPresentationAdapter virtualSubprojectAdapter)
        {
            BusyOperationExecutor.ExecuteInBusyState(() =>
                                                         BusinessFacade.ProjectAccess.ApplyVirtualSubproject(
                                                             ManagedEntityRepository.Get<Subproject>(subprojectAdapter.ManagedEntityId),
                                                             ManagedEntityRepository.Get<Subproject>(virtualSubprojectAdapter.ManagedEntityId)));
        }

       
        public double GetEstimatedPowerFactor(SubprojectPresentationAdapter subproject)
        {
            return
                ProjectAccess.GetEstimatedPowerFactor(
                    ManagedEntityRepository.Get<Subproject>((long) subproject.ManagedEntityId));
        }

       
        /// <summary>
        /// The generator is named before it is added, and the name is chosen against the generators
        /// the subproject holds at that moment.
        /// </summary>
        public void AddGenerator(long subprojectId, KeepAliveToken generatorId)
        {
            var subproject = ManagedEntityRepository.Get<Subproject>(subprojectId);
            var gen = ManagedEntityRepository.Get<Generator>((long) generatorId);
            if(String.IsNullOrEmpty(gen.Name))
            {
                gen.Name = GetGeneratorName(subproject);
            }

            ProjectAccess.AddGenerator(subproject, gen);
        }
       
        public string GetGeneratorName(long subprojectId)
        {
            var subproject = ManagedEntityRepository.Get<Subproject>(subprojectId);
            return GetGeneratorName(subproject);
        }

        /// <summary>
        /// Unlike subproject naming, counting starts at 1, so gaps are reused. If only the name
        /// ending in 2 exists, the result ends in 1; with 1 and 2 taken, it ends in 3.
        /// </summary>
        private string GetGeneratorName(Subproject subproject)
        {
            int idx = 1;
            string name = TranslationManager.TranslateString("strNeuerGenerator") + " ";

            while(subproject.Generators.Any(x=>x.Name.Equals(name+idx)))
            {
                idx++;
            }
            name = name + idx;
            return name;
        }

       
        public void RemoveGenerator(long generatorId)
        {
            ProjectAccess.RemoveGenerator(ManagedEntityRepository.Get<Generator>(generatorId));
        }

        /// <summary>
        /// Arguments are resolved by id and handed to ProjectAccess in the order subgenerator,
        /// tracker, generator, which differs from this method's parameter order; this call runs
        /// outside the busy state.
        /// </summary>
        public void ConnectSubgenerator(KeepAliveToken subgeneratorId, long mppTrackerId, long generatorId)
        {
            var mppTracker = ManagedEntityRepository.Get<MPPTracker>(mppTrackerId);
            var generator = ManagedEntityRepository.Get<Generator>(generatorId);
            var subgenerator = ManagedEntityRepository.Get<Subgenerator>((long)subgeneratorId);
            
            ProjectAccess.ConnectSubgenerator(subgenerator,mppTracker, generator);
        }

        /// <summary>
        /// ExecuteInBusyState here returns the created subgenerator, which is then wrapped in a new
        /// KeepAliveToken for the caller.
        /// </summary>
        public KeepAliveToken CreateConnectedSubgenerator(KeepAliveToken mppTrackerToken, KeepAliveToken generatorToken)
        {
            var subgenerator = BusyOperationExecutor.ExecuteInBusyState(()=>ProjectAccess.CreateConnectedSubgenerator(ManagedEntityRepository.Get<MPPTracker>((long)mppTrackerToken), ManagedEntityRepository.Get<Generator>((long)generatorToken))); 
            return new KeepAliveToken(subgenerator);
        }

        public void DisconnectSubgenerator(long subgeneratorId)
        {
            BusyOperationExecutor.ExecuteInBusyState(() =>ProjectAccess.DisconnectSubgenerator(ManagedEntityRepository.Get<Subgenerator>((long)subgeneratorId)));
        }

        public void AddSubinstallation(long subprojectId, KeepAliveToken subInstallationId)
        {
           BusyOperationExecutor. ExecuteInBusyState(()=>ProjectAccess.AddSubinstallation(ManagedEntityRepository.Get<Subproject>(subprojectId),ManagedEntityRepository.Get<Subinstallation>((long)subInstallationId)));
        }

        /// <summary>
        /// The domain call takes the generator first and the inverter type second, the reverse of
        /// this method's parameters, and receives null as its third argument.
        /// </summary>
        public KeepAliveToken CreateConnectedSubinstallation(KeepAliveToken inverterTypeToken, KeepAliveToken generatorToken)
        {
            var subInstallation = BusyOperationExecutor.ExecuteInBusyState(()=>ProjectAccess.CreateConnectedSubinstallation(ManagedEntityRepository.Get<Generator>((long)generatorToken),ManagedEntityRepository.Get<InverterType>((long)inverterTypeToken), null));
             return new KeepAliveToken(subInstallation);
        }

        public void SetInverterTypeOnSubinstallation(long subinstallationId, KeepAliveToken inverterTypeId)
        {
            BusyOperationExecutor.ExecuteInBusyState(() =>
                ProjectAccess.SetInverterTypeOnSubinstallation(ManagedEntityRepository.Get<Subinstallation>(subinstallationId),
                                                               ManagedEntityRepository.Get<InverterType>((long)inverterTypeId)));
        }

        public void RemoveSubinstallation(long subInstallationId)
        {
            BusyOperationExecutor.ExecuteInBusyState(()=>ProjectAccess.RemoveSubinstallation(ManagedEntityRepository.Get<Subinstallation>(subInstallationId)));
        }

        /// <summary>
        /// The proposal methods return keep-alive tokens rather than ids; callers such as
        /// AddSubproject pass those tokens on to the Add methods.
        /// </summary>
        public KeepAliveToken GetNewGeneratorWithProposals()
        {
            return ManagedEntityRepository.GetForKeepAliveTokenFor(ProjectAccess.GetNewGeneratorWithProposals().ManagedId.Value);
        }

        public KeepAliveToken GetNewSubgeneratorWithProposals(long targetMppTrackerId, long targetedGeneratorId)
        {
            var tracker = ManagedEntityRepository.Get<MPPTracker>(targetMppTrackerId);
            var generator = ManagedEntityRepository.Get<Generator>(targetedGeneratorId);
            return ManagedEntityRepository.GetForKeepAliveTokenFor(ProjectAccess.GetNewSubgeneratorWithProposals(tracker, generator));
        }

        public KeepAliveToken GetNewSubinstallationWithProposals(KeepAliveToken inverterTypeId)
        {
            var inverterType = ManagedEntityRepository.Get<InverterType>((long) inverterTypeId);
            return ManagedEntityRepository.GetForKeepAliveTokenFor(ProjectAccess.GetNewSubinstallationWithProposals(inverterType));
        }
        #endregion
    }
}

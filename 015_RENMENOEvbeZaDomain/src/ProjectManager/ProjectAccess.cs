using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.CalculationEngine;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.Cables;
using RENMENO.EvbeZa.Domain.DesignProposition;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.ProjectRules;
using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.Domain.Strategy;

namespace RENMENO.EvbeZa.Domain.ProjectManager
{
    using SubgeneratorCalculations = RENMENO.EvbeZa.Domain.Calculation.SubgeneratorCalculations;
    using SubinstallationCalculations = RENMENO.EvbeZa.Domain.Calculation.SubinstallationCalculations;
    /// <summary>
    /// Provides a way of accessing projects, see IProjectAccess
    /// </summary>
    public class ProjectAccess : IProjectAccess, IDisposable
    {
        /// <summary>
        /// Event fired when the dirty state changed, e.g. to dirty
        /// </summary>
        public event Action DirtyStateChanged;

        /// <summary>
        /// Callback of dirty state changed event
        /// </summary>
        protected void OnDirtyStateChanged()
        {
            // Fires on every setter call, even when the value stays the same.
            if (this.DirtyStateChanged != null)
                DirtyStateChanged();
        }

        /// <summary>
        /// EntityRepository
        /// </summary>
        public IManagedEntityRepository EntityRepository { get; private set; }

        /// <summary>
        /// Setting the dispatcher replaces the whole cache, so any paused state or events it held
        /// are discarded.
        /// </summary>
        public IGlobalEventDispatcher GlobalEventDispatcher
        {
            get { return globalEventCache.Dispatcher; }
            set { globalEventCache = new GlobalEventCache(value); }
        }

        /// <summary>
        /// A private field for project.
        /// </summary>
        private Project project;

        /// <summary>
        /// Only allows to fire global events without defering them to after the business call finishes (and having only fired once).
        /// </summary>
        private GlobalEventCache globalEventCache;

        /// <summary>
        /// Access to resources
        /// </summary>
        private ICalculationResourceProvider resources;

        /// <summary>
        /// IManagedEntityFactory
        /// </summary>
        private IManagedEntityFactory factory;

        /// <summary>
        /// ChangeEmitter
        /// </summary>
        private ChangeEmitter emitter;

        /// <summary>
        /// Configurator for inverter type strategies
        /// </summary>
        private IInverterTypeStrategiesConfigurator inverterTypeStrategiesConfigurator = new InverterTypeStrategiesConfigurator();

        /// <summary>
        /// Some actions that are performed on the plant will lead to an entity changed event, which makes only sense for those non-business calls,
        /// e.g. to the purpose of notifying a Gui.
        /// Those changes should not be handled and no recalculation/applyrules should be done as those changes are handled
        /// by the calculate method of StartBusinessCall and FinishBusinessCall.
        /// When currentBusinessCallLevel is 0 it is non business call. Else:
        /// Counts the current depth of business calls (The deeper you are nested in business calls,
        /// the more often the calculation and the applying of rules are done.
        /// In EntitiesChanged only things are handled when currentBusinessCallLevel is 0
        /// because if the user calls a business method (by clicking a button in the gui)
        /// applying rules and the recalculation is done in this case and if the user clicks on a button
        /// in the gui (or anything else leading to changes of the plant (even if it is a second business call (nested within a business call)))
        /// EntitiesChanged is not handled, because there is no need.
        /// </summary>
        private int currentBusinessCallLevel = 0;
        /// <summary>
        /// True only while the first calculation in SetProject runs. It keeps the change handler
        /// from marking the project dirty or applying rules for changes the calculation makes.
        /// </summary>
        private bool isInitializingProject = false;

        /// <summary>
        /// Rule manager that controls the rule sets
        /// </summary>
        private RuleManager ruleManager;

        /// <summary>
        /// Set only inside ApplyRules. The change handler uses it to apply rule sets to changes
        /// made while rules are being applied.
        /// </summary>
        private bool _isApplyingRules;

        /// <summary>
        /// A locally updated version of the IsDirty property.
        /// </summary>
        private bool isDirty;

        /// <summary>
        /// Constructor, instantiates the ProjectAccess
        /// </summary>
        /// <param name="entityRepository">EntityRepository</param>
        public ProjectAccess(IManagedEntityRepository entityRepository, IManagedEntityFactory factory, ICalculationResourceProvider resources)
        {
            this.factory = factory;

            // A dispatcher must exist before any business call, because StartBusinessCall pauses
            // globalEventCache.
            this.GlobalEventDispatcher = NullGlobalEventDispatcher.Instance;

            this.EntityRepository = entityRepository;
            this.EntityRepository.EntityChanged += EntityRepository_EntityChanged;

            this.resources = resources;

            // The emitter executes its changes through the repository, so they raise EntityChanged
            // and reach the handler below.
            this.emitter = new ChangeEmitter(this.EntityRepository.ExecuteAsync);

            // The rule manager gets the same pendingEvents list instance, so events it adds are
            // fired by FireAllPendingGlobalEvents.
            this.ruleManager = new RuleManager(this.emitter, this.pendingEvents);

            // After each repository action, an empty business call runs the calculation and
            // applies rules once, but only while a project is set.
            this.EntityRepository.PostAction = () =>
            {
                if(this.project != null)
                {
                    this.StartBusinessCall();
                    this.FinishBusinessCall();
                }
            };
        }

        /// <summary>
        /// A wrapper for the global event cache's FireEvent method. This allows both to directly fire a global event and therefore
        /// also introduce change events to the global state (that will probably be also given as a ProjectEntities.State, since it only
        /// is changed by entities). Also they can be combined as pending events that will be fired when the next LiveCalculation fires.
        /// </summary>
        /// <param name="evtType"></param>
        /// <param name="param"></param>
        private void FireGlobalEventWrapper(GlobalDomainEvents evtType, object param)
        {
            globalEventCache.FireEvent(evtType, param);
        }

        private ManagedProjectVisitor projectVisitor = new ManagedProjectVisitor();
        private IList<GlobalDomainEvents> pendingEvents = new List<GlobalDomainEvents>();

        private void FireAllPendingGlobalEvents()
        {
            foreach (GlobalDomainEvents evt in this.pendingEvents)
            {
                FireGlobalEventWrapper(evt, null);
            }

            this.pendingEvents.Clear();
        }

        private void EntityRepository_EntityChanged(object sender, ManagedEntityChangedEventArgs e)
        {
            if (this.project != null && !isInitializingProject)
            {
                // Deferred LINQ query. Each use below walks the project graph again for every
                // event.
                var relevantChangeEvents = e.Events.Where(x => this.IsEntityContainedInProject(x.Instance));

                // Only the first relevant change marks the project dirty and fires the event.
                // Changes that carry only item state containers do not count.
                if (!this.IsDirty)
                {
                    if (relevantChangeEvents.Any(x => !(x.Parameters.Value is IProjectItemStateContainer)))
                    {
                        this.IsDirty = true;
                        FireGlobalEventWrapper(
                            GlobalDomainEvents.ProjectChangedToDirtyState,
                            project);
                    }
                }

                foreach (EntityEvent evt in relevantChangeEvents)
                {
                    // set suggested cable length on project once HasAcSubDistribution for the
                    // first time
                    if (evt.Instance is Project && evt.Parameters.Property == "HasACSubDistribution"
                        && (bool)evt.Parameters.Value)
                    {
                        // The suggestion runs only when the length is exactly 0. A null length
                        // fails the second check and is not overwritten.
                        if ((this.project.CableAc2.Length ?? 0) == 0
                            && this.project.CableAc2.Length != null)
                        {
                            this.ApplySuggestedCableAc2OnProject();
                        }
                    }

                    // update power cutoff values when project MaxEffectivePowerRatio changes
                    if (evt.Instance is Project && evt.Parameters.Property == "MaxEffectivePowerRatio")
                    {
                        foreach (var sinst in this.project.Subprojects.SelectMany(x => x.Subinstallations))
                        {
                            this.ApplySubinstallationPowerCutoff(sinst);
                        }
                    }

                    // update power cutoff values when a subinstallation's PGenPerInverter changes
                    if (evt.Instance is Subinstallation && evt.Parameters.Property == "PGenPerInverter")
                    {
                        // but only when the subinstallation already has a configuration applied
                        if (((Subinstallation)evt.Instance).PGenPerInverter.HasValue)
                        {
                            this.ApplySubinstallationPowerCutoff((Subinstallation)evt.Instance);
                        }
                    }

                    // #11218: effective power cutoff not allowed when project does not "UsesEEG2012"
                    // automatically disables "UsesPowerCutoffBasedOnProjectMaxEffectivePowerRatio"
                    if (evt.Instance is Project && evt.Parameters.Property == "UsesEEG2012"
                        && !(bool)evt.Parameters.Value)
                    {
                        // Emitted directly, so the flag is turned off at once when UsesEEG2012
                        // becomes false.
                        this.emitter.Emit<Project, bool>(this.project, x => x.ApplyEffectivePowerCutoff, false);
                    }
                }

                var properties = relevantChangeEvents;
                if (properties.Count() > 0)
                {
                    // A country or grid change on the project resets the available rule sets and
                    // recalculates inside its own business call. Evaluation messages are then
                    // reported as initialized, not changed.
                    bool isChangeInFrequencyOrCountryFromProject = properties.Where(x => x.Instance is Project).Any(x => x.Parameters.Property == "Country" || x.Parameters.Property == "PowerGrid");

                    if (isChangeInFrequencyOrCountryFromProject)
                    {
                        // Nesting here keeps the calculation and the rules to a single run at
                        // FinishBusinessCall.
                        this.StartBusinessCall();
                        this.ruleManager.SetAvailableRuleSets(this.project);
                        this.FinishBusinessCall(invokeEvaluationMessages: false);
                    }
                    else        // at least one entity changed
                    {
                        // apply rules only while rules are being applied; otherwise Recalculate and
                        // applying Rules Set would be called twice (and also again when this.project is null)
                        if (this._isApplyingRules)
                        {
                            // Only apply closest rules that are enabled to the entity that has changed.
                            this.ruleManager.ApplyEnabledRuleSets(this.project, properties);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Getter for Project
        /// </summary>
        /// <returns></returns>
        public Project GetProject()
        {
            return project;
        }

        /// <summary>
        /// Sets a project as the currently handled project.
        /// Applies the defaults that should be applied onto each project set.
        /// Activates all rule sets.
        /// </summary>
        /// <param name="project">The Project.</param>
        public void SetProject(Project project)
        {
            // Project adjustments happen before the project becomes current, so they are not seen
            // as user changes by the change handler.
            ManagedProjectVisitor.AdjustProject(project);

            // Dispatching is paused for the whole setup, so calculation and rule events are held
            // back until the project is ready.
            this.globalEventCache.PauseDispatching();

            this.project = project;

            this.isInitializingProject = true;
            // A new calculator is built for each project, bound to that project and the current
            // dispatcher.
            this.ActiveCalculator = new CyclingCalculator(this.EntityRepository, this.project, resources, this.GlobalEventDispatcher);

            this.Calculate();
            this.isInitializingProject = false;

            // Rule sets are chosen only after the first calculation, and then applied once through
            // ApplyRules.
            this.ruleManager.SetAvailableRuleSets(project);
            this.ruleManager.InitializeEnabledRuleSets(project);

            this.ApplyRules();

            // Reset after rules are applied, so changes made by setup never leave a new project
            // dirty.
            this.IsDirty = false;

            this.globalEventCache.ResumeDispatching();

            // These fire after dispatching resumes, so listeners see the project in its fully set
            // up state.
            this.FireGlobalEventWrapper(GlobalDomainEvents.NewProject, null);
            this.FireGlobalEventWrapper(GlobalDomainEvents.EvaluationMessagesInitialized, this.project);
        }

        /// <summary>
        /// Applies all enabled rule sets to the project and recalculates it
        /// </summary>
        public void ApplyRules()
        {
            // Throws when no project is set. Rules are applied first, and the calculation then
            // includes their changes.
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            // Not reset if the rule manager or the calculation throws, so later entity changes
            // would keep applying rules.
            _isApplyingRules = true;
            this.ruleManager.ApplyEnabledRuleSets(this.project);
            this.Calculate();
            _isApplyingRules = false;
        }

        /// <summary>
        /// Property for project dirty state
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            set
            {
                isDirty = value;
                OnDirtyStateChanged();
            }
        }

        /// <summary>
        /// Getter and Setter for the calculator that is handling 
        /// calculations of the current project automatically when it is dirty.
        /// </summary>
        public IManualCalculator ActiveCalculator
        {
            get;
            set;
        }

        /// <summary>
        /// Triggers the recalculation of the project.
        /// The recalculation will be deferred to a background call when the EntityRepository is in DISPATCHED state (at the time of the invocation).
        /// Before executing the recalulation the EntityRepository will be set to BLOCKED state, when the background operation is finished the EntityRepository will be set to IDLE.
        /// Already scheduled calls of Calculate will be queued in front of the background calls.
        /// The reason for this design is to make Calculate() safe to be called in all situations.
        /// You can always call Calculate() on the current UI thread and it will take the work of background threads in account.
        /// </summary>
        public void Calculate()
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            this.ActiveCalculator.Calculate();
        }

        /// <summary>
        /// StartBusinessCall and FinishBusinessCall with the method in between are the synchronisation point for calculation and applying rules.
        /// The method in between calls some functions that lead to entity changes. To avoid that the calculation is done some times explicitly,
        /// the entity changes are handled in the business call methods and entity change events are avoided. At the same time
        /// the calculation is only triggered at most once (in FinishBusinessCall).
        /// StartBusinessCall:
        /// Increases the current business call level (for nested calls a second call is started).
        /// FinishBusinessCall:
        /// Decreases the current business call level (if 1 => StartBusinessCall was not nested to an other call).
        /// when the current business call level is 0 then all calculation related to the business call is done and FireEvents method is executed. (If it is called with  true ==> the events that are delayed will be fired.)
        /// </summary>
        private void StartBusinessCall()
        {
            globalEventCache.PauseDispatching();
            // Each start must be matched by exactly one FinishBusinessCall. Otherwise the level
            // never returns to 0, and dispatching stays paused.
            currentBusinessCallLevel++;
        }

        /// <summary>
        /// The method FinishBusinessCall does not perform the calculation and apply of project rules all the time.
        /// When the current level is decreased so that it becomes 0 the calculation of project and apply of project rules is performed.
        /// </summary>
        private void FinishBusinessCall(bool invokeEvaluationMessages = true)
        {
            currentBusinessCallLevel--;
            // Only the outermost call recalculates and applies rules. Nested calls just lower the
            // level.
            if (currentBusinessCallLevel == 0)
            {
                // you should not do any business call after "Recalculate()" and "ApplyRules()" were called
                this.Calculate();

                // ApplyRules recalculates again, so the project is calculated twice at the outer
                // end.
                this.ApplyRules();


                GlobalDomainEvents eventType = GlobalDomainEvents.EvaluationMessagesInitialized;
                if (invokeEvaluationMessages)
                {
                    eventType = GlobalDomainEvents.EvaluationMessagesChanged;
                }

                // Fired straight through the dispatcher before dispatching resumes, not through
                // the paused cache.
                this.GlobalEventDispatcher.FireEvent(eventType, this.project);
                
                this.globalEventCache.ResumeDispatching();
            }

        }

        /// <summary>
        /// Clears a project from the design by removing it from the EntityRepository
        /// </summary>
        public void ClearProject()
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            // The calculator is disposed only when it implements IDisposable, and is then dropped.
            if (this.ActiveCalculator != null && this.ActiveCalculator is IDisposable)
            {
                (this.ActiveCalculator as IDisposable).Dispose();
            }
            this.ActiveCalculator = null;

            // Clearing the project does not remove any entities from the repository. It only drops
            // the reference and resets the dirty state.
            this.project = null;
            this.IsDirty = false;
        }

        /// <summary>
        /// Sets the project location and country
        /// </summary>
        /// <param name="country">The country</param>
        /// <param name="location">The location</param>
        /// <param name="applyOrientationProposal">whether to apply the inclination and azimuth proposals onto the location to all generators in the subproject</param>
        public void SetCountryAndLocation(Country country, Location location, bool applyOrientationProposal)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            // The location is queued before the country, and the emitter applies them in that
            // order on Flush.
            emitter.Add<Project, Location>(this.project, x => x.Location, location);
            emitter.Add<Project, Country>(this.project, x => x.Country, country);
            
            if (location != null)
            {
                // only set defaults offered by the location on application of the location
                if (this.project.PowerGrid == null || !this.project.PowerGrid.IsMediumVoltage)
                {
                    // This will cause a PowerGrid recalculation, but because we are in a Business call, it will not
                    // happen before End()
                    var defaultPowerGrid = resources.GetPowerGrid(location.DefaultPowerGrid);
                    emitter.Add<Project, PowerGrid>(this.project, x => x.PowerGrid, defaultPowerGrid);
                }

                emitter.Add<Project, double?>(this.project, x => x.MaxImbalanceLoad, location.ImbalanceLoad);

                // optionally apply location's orientation proposal to all generators in all 
                // subprojects
                foreach (var gen in this.project.Subprojects.SelectMany(sp => sp.Generators))
                {
                    // Unconfigured generators always get the location's orientation proposal.
                    // Configured ones get it only when applyOrientationProposal is true.
                    if (!gen.IsConfigured || applyOrientationProposal)
                    {
                        emitter.Add<Generator, double?>(gen, x => x.Inclination, location.InclinationProposal);
                        emitter.Add<Generator, double?>(gen, x => x.Azimuth, location.AzimuthProposal);
                    }
                }
                
                // Call Location and Country (Remark: the Location depends on Country, so the order of adding is important! (TFS #7076)).
                emitter.Flush();
                FinishBusinessCall();    
            }
            else
            {
                // Call Country only ( Remark: When the Location is set to null when clicking on the "map" button then only the slider position is changed to map without any further dependency)
                emitter.Flush();
                FinishBusinessCall();

            }
            


        }
        
        /// <summary>
        /// Sets a PowerGrid, see IProjectAccess
        /// </summary>
        /// <param name="powerGrid">the PowerGrid</param>
        public void SetPowerGrid(PowerGrid powerGrid)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            // power grid code must match all inverters in the project
            var validGridCode = (from sp in this.GetProject().Subprojects
                                 from sinst in sp.Subinstallations
                                 where sinst.Inverter != null
                                 select sinst.Inverter
                                  into x
                                 select powerGrid == null || x.GridCode.Contains(powerGrid.GridCode))
                                .All(x => x);

            if (validGridCode)
            {
                emitter.Add<Project, PowerGrid>(this.project, x => x.PowerGrid, powerGrid);

                if (powerGrid != null && powerGrid.IsMediumVoltage)
                {
                    // The medium grid voltage is set to the grid's outer voltage only for medium
                    // voltage grids.
                    emitter.Add<Project, double>(this.project, x => x.MediumGridVoltage, powerGrid.OuterVoltage);
                }
            }
            else
            {
                // A grid that fails the check is not applied, and only the mismatch event fires.
                // The business call still completes.
                FireGlobalEventWrapper(GlobalDomainEvents.PowerGridDoesNotMatchInverterTypes, powerGrid);
            }

            emitter.Flush();
            FinishBusinessCall();
        }

        /// <summary>
        /// Sets a LoadProfile, see IProjectAccess
        /// </summary>
        /// <param name="profile">the LoadProfile</param>
        public void SetLoadProfile(LoadProfile profile)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            emitter.Add<Project, LoadProfile>(this.project, x => x.LoadProfile, profile);
            if (profile != null)
            {
                // The energy consumption is taken from the profile only when a profile is given. A
                // null profile leaves the old consumption in place.
                emitter.Add<Project, double>(this.project, x => x.EnergyConsumption, profile.EnergyUsage);
            }
            emitter.Flush();
            FinishBusinessCall();
        }

        /// <summary>
        /// Adds such a subproject, see IProjectAccess
        /// </summary>
        /// <param name="subproject">the Subproject</param>
        public void AddSubproject(Subproject subproject)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            // Parent and list association are emitted together, so both sides of the link change
            // in one flush.
            emitter.Add<Subproject, Project>(subproject, x => x.Parent, project);
            emitter.AddNewAssociation<Project, INotifyingList<Subproject>>(project, x => x.Subprojects, subproject);

            emitter.Flush();
            FinishBusinessCall();
        }

        /// <summary>
        /// Removes a subproject from the project, see IProjectAccess
        /// </summary>
        /// <param name="subproject">the Subproject</param>
        public void RemoveSubproject(Subproject subproject)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            emitter.AddRemoveAssociation<Project, INotifyingList<Subproject>>(project, x => x.Subprojects, subproject);

            emitter.Flush();
            FinishBusinessCall();
        }


        /// <summary>
        /// Adds a virtual subproject, see IProjectAccess
        /// </summary>
        /// <param name="subproject">the subproject</param>
        public void AddVirtualSubproject(Subproject subproject)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            // Emitted directly, so IsVirtual is set before AddSubproject runs its own business
            // call.
            emitter.Emit(subproject, x => x.IsVirtual, true);
            this.AddSubproject(subproject);

            FinishBusinessCall();
        }

        /// <summary>
        /// Swaps virtual subproject, see IProjectAccess
        /// </summary>
        /// <param name="subproject">the subproject</param>
        /// <param name="virtualSubproject">the virtual subproject</param>
        public void SwapVirtualSubproject(Subproject subproject, Subproject virtualSubproject)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            // Both calls are nested inside this business call, so the swap is calculated only once
            // at the end.
            MarkSubprojectVirtual(subproject);
            MarkSubprojectRegular(virtualSubproject);

            FinishBusinessCall();
        }

        /// <summary>
        /// Applies virtual subproject, see IProjectAccess
        /// </summary>
        /// <param name="subproject">the subproject</param>
        /// <param name="virtualSubproject">the virtual subproject</param>
        public void ApplyVirtualSubproject(Subproject subproject, Subproject virtualSubproject)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            // The removal is nested, so the calculation runs once, after the virtual subproject
            // has been made regular.
            this.RemoveSubproject(subproject);
            MarkSubprojectRegular(virtualSubproject);

            FinishBusinessCall();
        }
        
        /// <summary>
        /// Marks Subproject as Virtual, see IProjectAccess
        /// </summary>
        /// <param name="subproject">the Subproject</param>
        private void MarkSubprojectVirtual(Subproject subproject)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            // Removing and adding again makes the subproject raise association events with its new
            // IsVirtual value.
            this.RemoveSubproject(subproject);
            this.AddVirtualSubproject(subproject);

            FinishBusinessCall();
        }

        /// <summary>
        /// Marks a Subproject as being not Virtual anymore, see IProjectAccess
        /// </summary>
        /// <param name="subproject">the Subproject</param>
        private void MarkSubprojectRegular(Subproject subproject)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            this.RemoveSubproject(subproject);
            // Emitted between the removal and the re-add, so the subproject is added back as a
            // regular one.
            emitter.Emit(subproject, x => x.IsVirtual, false);
            this.AddSubproject(subproject);

            FinishBusinessCall();
        }

        /// <summary>
        /// Creates a subinstallation from the given configuration and connects its subgenerators
        /// </summary>
        /// <param name="subproject"></param>
        /// <param name="configuration"></param>
        /// <returns></returns>
        public Subinstallation ApplySubinstallationLayout(Subproject subproject, SubinstallationConfig configuration)
        {
            this.StartBusinessCall();

            Subinstallation newLayout = this.GetNewSubinstallationWithProposals(configuration.InverterType);
            newLayout.InverterCount = configuration.InverterCount;
            this.AddSubinstallation(subproject, newLayout);

            foreach (var subgenConfig in configuration.SubgeneratorConfigurations)
            {
                // Single throws when no tracker, or more than one, has the configured IndexLetter.
                // The letter is compared as a string.
                var mppTracker = newLayout.MPPTrackers.Single(x => x.IndexLetter.ToString() == subgenConfig.IndexLetter);
                // The config's generator may belong to another subproject. Its position there
                // picks the generator at the same index in the target subproject, so both
                // generator lists must line up.
                int generatorIndex = subgenConfig.Generator.Parent.Generators.IndexOf(subgenConfig.Generator);
                var targetedGenerator = subproject.Generators[generatorIndex];

                var newSubgenerator = this.GetNewSubgeneratorWithProposals(mppTracker,targetedGenerator);
                newSubgenerator.ModulesPerString = subgenConfig.StringLen;
                newSubgenerator.StringCount = subgenConfig.StringCount;
                this.ConnectSubgenerator(newSubgenerator, mppTracker, targetedGenerator);
            }

            // apply suggested cables for latest instance only; do not apply suggestions when
            // applying subproject layout (see #7095)
            if (subproject.Parent != null)
            {
                this.ApplySuggestesCablesOnSubinstallationAndTrackers(newLayout);
            }

            this.FinishBusinessCall();

            return newLayout;
        }

        /// <summary>
        /// Replaces all subinstallations of the subproject by those of the given layout
        /// </summary>
        /// <param name="subproject"></param>
        /// <param name="layout"></param>
        public void ApplySubprojectLayout(Subproject subproject, SubprojectLayout layout)
        {
            this.StartBusinessCall();

            // remove all existing subinstallations
            while(subproject.Subinstallations.Count > 0)
            {
                this.RemoveSubinstallation(subproject.Subinstallations[0]);
            }

            // apply subinstallation config's
            foreach (var subinstConfig in layout.SubinstallationConfigurations)
            {
                this.ApplySubinstallationLayout(subproject, subinstConfig);
            }

            this.FinishBusinessCall();
        }

        /// <summary>
        /// Estimates the power factor for the subproject
        /// </summary>
        /// <param name="subproject"></param>
        /// <returns></returns>
        public double GetEstimatedPowerFactor(Subproject subproject)
        {
            var project = subproject.Parent;
            // Stays 1 when the subproject has no Parent, or when neither the default power factor
            // nor the grid rule applies.
            double cosPhi = 1;

            if (project != null)
            {
                if (project.DemandsDefaultPowerFactor)
                {
                    cosPhi = project.DefaultPowerFactor;
                }
                else if (project.IsVDEARN4105Available && project.UsesVDEARN4105)
                {
                    // Virtual subprojects and the subproject itself are left out. The sum uses the
                    // other subinstallations' nominal AC power plus this subproject's generator
                    // peak power.
                    var otherSubprojectsPowers = project.Subprojects.Where(x => x != subproject)
                                                             .Where(x => !x.IsVirtual)
                                                             .SelectMany(x => x.Subinstallations)
                                                             .Where(x => x.PAcNom.HasValue)
                                                             .Sum(x => x.PAcNom.Value);

                    var currentSubprojectPower = subproject.Generators.Where(x => x.PeakPower.HasValue)
                                                                      .Sum(x => x.PeakPower.Value);

                    // Evaluate current cosPhi.
                    var totalNetworkPower = otherSubprojectsPowers + currentSubprojectPower;

                    // Both thresholds are compared against the summed power. Above 13800 the
                    // second check overwrites the first, so 5000 gives -0.95 and 20000 gives -0.9.
                    if (totalNetworkPower > 3680.0)
                    {
                        cosPhi = -0.95;
                    }

                    if (totalNetworkPower > 13800.0)
                    {
                        cosPhi = -0.9;
                    }
                }
            }

            return cosPhi;
        }
       
        /// <summary>
        /// Adds generator to such a subproject
        /// </summary>
        /// <param name="subproject">the Subproject</param>
        /// <param name="generator"> the Generator</param>
        public void AddGenerator(Subproject subproject, Generator generator)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");
          
            StartBusinessCall();

            emitter.Add<Generator, Subproject>(generator, x => x.Parent, subproject);
            emitter.AddNewAssociation<Subproject, INotifyingList<Generator>>(subproject, x => x.Generators, generator);

            emitter.Flush();
            FinishBusinessCall();
        }

        /// <summary>
        /// Removes such a generator
        /// </summary>
        /// <param name="generator">the Generator</param>
        public void RemoveGenerator(Generator generator)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            // Connected subgenerators are collected into a list first, because disconnecting
            // changes the collection being read.
            var connectedSubgenerators = generator.Subgenerators.Where(x => x.ConnectedMPPTracker != null).ToList();
            foreach (var subgen in connectedSubgenerators)
            {
                this.DisconnectSubgenerator(subgen);
            }
            

            emitter.AddRemoveAssociation<Subproject, INotifyingList<Generator>>(generator.Parent, x => x.Generators, generator);
            emitter.AddSetNull<Generator, Subproject>(generator, x => x.Parent);

            emitter.Flush();
            FinishBusinessCall();
        }

        /// <summary>
        /// Connects such a Subgenerator
        /// </summary>
        /// <param name="subgenerator">the Subgenerator</param>
        /// <param name="mppTracker">the MPPTracker</param>
        /// <param name="generator">the Generator</param>
        public void ConnectSubgenerator(Subgenerator subgenerator, MPPTracker mppTracker, Generator generator)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            if (mppTracker.ConnectedSubgenerator != null)
            {
                Subgenerator oldSubgenerator = mppTracker.ConnectedSubgenerator;
                // This is the parent of the tracker's old subgenerator, which is removed from its
                // list.
                Generator oldGenerator = oldSubgenerator.Parent;
                // remove subgenerator from it's current mppTracker's subinstallation.
                emitter.Add<Subgenerator, Generator>(oldSubgenerator, x => x.Parent, null);
                emitter.AddRemoveAssociation<Generator, INotifyingList<Subgenerator>>(oldGenerator, x => x.Subgenerators, oldSubgenerator);
                emitter.Add<Subgenerator, MPPTracker>(oldSubgenerator, x => x.ConnectedMPPTracker, null);
                emitter.Add<MPPTracker, Subgenerator>(mppTracker, x => x.ConnectedSubgenerator, null);
            }

            // link it with the new configuration.
            emitter.Add<MPPTracker, Subgenerator>(mppTracker, x => x.ConnectedSubgenerator, subgenerator);
            emitter.Add<Subgenerator, MPPTracker>(subgenerator, x => x.ConnectedMPPTracker, mppTracker);
            emitter.Add<Subgenerator, Generator>(subgenerator, x => x.Parent, generator);
            emitter.AddNewAssociation<Generator, INotifyingList<Subgenerator>>(generator, x => x.Subgenerators, subgenerator);
            
            emitter.Flush();
            FinishBusinessCall();
        }

        /// <summary>
        /// Applies string proposals to the subgenerator and connects it to the tracker and generator
        /// </summary>
        /// <param name="subgenerator"></param>
        /// <param name="mppTracker"></param>
        /// <param name="generator"></param>
        private void ConnectSubgeneratorWithProposals(Subgenerator subgenerator, MPPTracker mppTracker, Generator generator)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            // calculate module proposal
            if (mppTracker.Parent.Inverter != null
               && mppTracker.Parent.InverterCount != null
               && generator.PvModule != null
               && generator.ModulesLeft != null
               && generator.UModMPPdes != null)
            {
                var parentSubinstallation = mppTracker.Parent;

                // Other trackers must have ModulesGenTotal, the allowed modules per string and the
                // generator's UModMPPdes set, because the Values below are read without checks.
                var otherTrackers = parentSubinstallation.MPPTrackers.Where(x => x.ConnectedSubgenerator != null && x.Index != mppTracker.Index);

                // get all other active generators values
                var otherGenerators = otherTrackers.Select(x => new 
                    { 
                        Index = x.Index,    // track Index of connected generator, if it is changed by user it must be respected
                        ModuleType = x.ConnectedSubgenerator.Parent.PvModule,
                        Total = x.ModulesGenTotal.Value,
                        Minimum = x.ConnectedSubgenerator.MinAllowedModulesPerString.Value, 
                        Maximum = x.ConnectedSubgenerator.MaxAllowedModulesPerString.Value, 
                        UModMPP = x.ConnectedSubgenerator.Parent.UModMPPdes.Value, 
                    })
                    .OrderBy(x => x.Index)
                    .ToList();

                // temporarily append new subgenerator configuration (required by calculation) but do not connect yet
                var self = new
                {
                    Index = mppTracker.Index,
                    ModuleType = generator.PvModule,
                    Total = generator.ModulesLeft.Value,
                    Minimum = subgenerator.MinAllowedModulesPerString.Value,
                    Maximum = subgenerator.MaxAllowedModulesPerString.Value,
                    UModMPP = generator.UModMPPdes.Value,
                };

                // Defaults to the end of the list, so self is appended when no other tracker has a
                // greater Index or when no other trackers are connected.
                int index = otherGenerators.Count;

                // The loop stops at the first match, so index ends as the position of the
                // first entry whose Index is greater than the tracker's Index. With entries of
                // Index 0, 2 and 3 and a tracker Index of 1, index becomes 1.
                foreach (int i in Enumerable.Range(0, otherGenerators.Count))
                {
                    if (otherGenerators[i].Index > mppTracker.Index)
                    {
                        index = i;
                        break;
                    }
                }

                if (index < otherGenerators.Count)
                {
                    otherGenerators.Insert(index, self);
                }
                else
                {
                    otherGenerators.Add(self);
                }

                // run subinstallation calculation
                var result = SubgeneratorCalculations.CalculateSubgeneratorSize(parentSubinstallation.Inverter,
                                                                                (int)parentSubinstallation.InverterCount,
                                                                                parentSubinstallation.PowerFactor ?? 1,
                                                                                otherGenerators.Select(x => x.ModuleType).ToArray(),
                                                                                otherGenerators.Select(x => x.Total).ToArray(),
                                                                                otherGenerators.Select(x => x.Minimum).ToArray(),
                                                                                otherGenerators.Select(x => x.Maximum).ToArray(),
                                                                                otherGenerators.Select(x => x.UModMPP).ToArray());

                // apply proposals
                subgenerator.ModulesPerString = Math.Max(result.ModulesPerString[index], 1);
                // Indexing the results by index relies on the arrays passed above being in the
                // same order as otherGenerators after the insert.
                subgenerator.StringCount = Math.Max(result.StringsCount[index], 1/* assume at least one string */);
            }
            else
            {
                // Used when the inverter, inverter count, module or voltage data are missing, so
                // no size calculation can run. Falls back to the generator's proposal, then to the
                // subgenerator's minimum allowed string length.
                subgenerator.ModulesPerString = generator.ModuleProposal ?? subgenerator.MinAllowedModulesPerString;
                subgenerator.StringCount = 1;
            }

            this.ConnectSubgenerator(subgenerator, mppTracker, generator);

            FinishBusinessCall();
        }

        /// <summary>
        /// Creates a new subgenerator and connects it to the tracker and generator with proposals
        /// </summary>
        /// <param name="mppTracker"></param>
        /// <param name="generator"></param>
        /// <returns></returns>
        public Subgenerator CreateConnectedSubgenerator(MPPTracker mppTracker, Generator generator)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            this.StartBusinessCall();

            var subgenerator = this.GetNewSubgeneratorWithProposals(mppTracker, generator);

            this.ConnectSubgeneratorWithProposals(subgenerator, mppTracker, generator);

            FinishBusinessCall();

            return subgenerator;
        }

        /// <summary>
        /// Disconnects the subgenerator
        /// </summary>
        /// <param name="subgenerator">the Subgenerator</param>
        public void DisconnectSubgenerator(Subgenerator subgenerator)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");
            
            StartBusinessCall();

            var oldGenerator = subgenerator.Parent;

            emitter.AddRemoveAssociation<Generator, INotifyingList<Subgenerator>>(oldGenerator, x => x.Subgenerators, subgenerator);
            // Requires a connected tracker. A subgenerator with no ConnectedMPPTracker is passed
            // on as null here.
            emitter.AddSetNull<MPPTracker, Subgenerator>(subgenerator.ConnectedMPPTracker, x => x.ConnectedSubgenerator);
            emitter.AddSetNull<Subgenerator, MPPTracker>(subgenerator, x => x.ConnectedMPPTracker);
            emitter.AddSetNull<Subgenerator, Generator>(subgenerator, x => x.Parent);

            emitter.Flush();
            FinishBusinessCall();
        }

        /// <summary>
        /// Adds such a Subinstallation
        /// </summary>
        /// <param name="subproject">the Subproject</param>
        /// <param name="subinstallation">the Subinstallation</param>
        public void AddSubinstallation(Subproject subproject, Subinstallation subinstallation)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");
            
            StartBusinessCall();

            // inverter might not be configured already
            if (subinstallation.Inverter != null)
            {
                // Strategies are configured before the subinstallation joins the project. An
                // inverter that is still null is skipped.
                this.inverterTypeStrategiesConfigurator.Configure(subinstallation.Inverter);
            }

            emitter.Add<Subinstallation, Subproject>(subinstallation, x => x.Parent, subproject);
            emitter.AddNewAssociation<Subproject, INotifyingList<Subinstallation>>(subproject, x => x.Subinstallations, subinstallation);

            emitter.Flush();
            FinishBusinessCall();
        }

        /// <summary>
        /// Creates a new subinstallation in the generator's subproject and connects generators to it with proposals
        /// </summary>
        /// <param name="generator"></param>
        /// <param name="inverterType"></param>
        /// <param name="powerFactor"></param>
        /// <returns></returns>
        public Subinstallation CreateConnectedSubinstallation(Generator generator, InverterType inverterType, double? powerFactor)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            this.StartBusinessCall();

            var subinstallation = this.GetNewSubinstallationWithProposals(inverterType);
            // The inverter is set again after creation, and the power factor defaults to 1 when
            // none is given.
            subinstallation.Inverter = inverterType;
            subinstallation.CustomPowerFactor = powerFactor ?? 1;

            // Added to the generator's own subproject before connecting, because the proposal
            // reads the subproject's settings through Parent.
            this.AddSubinstallation(generator.Parent, subinstallation);

            this.ConnectSubinstallationWithProposals(generator, subinstallation);

            FinishBusinessCall();

            return subinstallation;
        }

        /// <summary>
        /// plug subinstallation with "as many generator as possible"
        /// </summary>
        /// <param name="generator"></param>
        /// <param name="subinstallation"></param>
        private void ConnectSubinstallationWithProposals(Generator generator, Subinstallation subinstallation)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            // inverter might not be configured already
            if (subinstallation.Inverter != null)
            {
                this.inverterTypeStrategiesConfigurator.Configure(subinstallation.Inverter);
            }

            Subproject subproject = generator.Parent;
            // demand total generator count depending on inverter
            var availableGenerators = subproject.Generators.Where(x => x != generator && x.IsConfigured && (x.ModulesLeft > 0))
                                                           .OrderBy(x => x.ModulesLeft.Value)
                                                            .Reverse()
                                                           .ToList();

            // NOTE: if the current Generator has no modules left cannot be used to hook-up the current subinstallation!!
            if (generator.ModulesLeft > 0) // HAS MODULES
            {
                availableGenerators.Insert(0, generator); 
            }

            // An empty list means no generator has modules left, so nothing is connected. The
            // subinstallation is still added.
            if (availableGenerators.Count > 0)
            {
                // plug subinst ONLY 
                // 1. if GENERATOR IS NOT CONNECTED TO OTHER DEVICES || 2. if GENERATOR AND INVERTER allows "several/different generators" 
                if(generator.ModulesLeft > 0 || subinstallation.Inverter.InputCount > 1)
                {
                    this.ConnectSubinstallationWithProposals(availableGenerators.ToArray(), subinstallation);
                }
            }

            FinishBusinessCall();
        }

        /// <summary>
        /// plug subinstallation with given generator list
        /// </summary>
        /// <param name="generators"></param>
        /// <param name="subinstallation"></param>
        private void ConnectSubinstallationWithProposals(Generator[] generators, Subinstallation subinstallation)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            // inverter might not be configured already
            if (subinstallation.Inverter != null)
            {
                this.inverterTypeStrategiesConfigurator.Configure(subinstallation.Inverter);
            }

            InverterType inverter = subinstallation.Inverter;
            // Requires every generator to have ModulesLeft, UModMPPdes, UModMPPmin and UMod0Tmin
            // set, and the project to have a Location, because all of these are read without
            // checks.
            SubinstallationCalculations.ResultContainerProposalValues result
                = SubinstallationCalculations.CalculateSubgeneratorProposal(inverter,
                                                                            subinstallation.PowerFactor ?? 1,
                                                                            generators.Select(gen => gen.PvModule).ToArray(),
                                                                            generators.Select(gen => (int)gen.ModulesLeft.Value).ToArray(),
                                                                            generators.Select(gen => gen.UModMPPdes.Value).ToArray(),
                                                                            generators.Select(gen => gen.UModMPPmin.Value).ToArray(),
                                                                            generators.Select(gen => gen.UMod0Tmin.Value).ToArray(),
                                                                            subinstallation.Parent.DynamicNomPowerMinimum,
                SubinstallationCalculations.CalculateNominalPowerMin(project.Location, subinstallation.Inverter,
                    project.MaxEffectivePowerRatio ?? double.PositiveInfinity), project.Location.NomPowerTo);

            if (result != null)
            {
                // apply proposals to subinstallation
                emitter.Add(subinstallation, x => x.InverterCount, result.InverterCount);
                // Flushed on its own, so InverterCount is applied before the subgenerators are
                // connected to the trackers.
                emitter.Flush();

                var connections = result.ValuesPerInput;
                // apply proposals to subgenerators only when they contain values
                // result container for an input with no subgenerator will still contain one 
                // invalid configuration (1 module and 0 strings) --> do not apply

                Enumerable.Range(0, connections.Length).Where(i => connections[i].StringsCount > 0 && connections[i].ModulesPerString > 0).Iter(i =>
                {
                    var newsubgen = this.factory.Get<Subgenerator>();
                    newsubgen.MinAllowedModulesPerString = connections[i].MinStringLength;
                    newsubgen.MaxAllowedModulesPerString = connections[i].MaxStringLength;
                    newsubgen.ModulesPerString = connections[i].ModulesPerString;
                    newsubgen.StringCount = connections[i].StringsCount;

                    // GeneratorIndex refers to positions in the generators array passed in, so
                    // that array's order must stay as it was for the calculation.
                    var generator = generators[connections[i].GeneratorIndex];
                   
                    this.ConnectSubgenerator(newsubgen, subinstallation.MPPTrackers[i], generator);
                });
            }

            this.ApplySuggestesCablesOnSubinstallationAndTrackers(subinstallation);

            FinishBusinessCall();
        }

        /// <summary>
        /// Sets a different inverter type to be used by subinstallation with all subgenerators, that also allows unconnected input tracker indexes
        /// </summary>
        /// <param name="subinstallation"></param>
        /// <param name="inverterType"></param>
        public void SetInverterTypeOnSubinstallation(Subinstallation subinstallation, InverterType inverterType)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            // Invalidate previous configuration!
            this.inverterTypeStrategiesConfigurator.Configure(inverterType);

            // remember all connected generators for proposals later on
            var connectedGenerators = subinstallation.MPPTrackers.Where(x => x.ConnectedSubgenerator != null)
                                                               .Select(x => x.ConnectedSubgenerator.Parent)
                                                               .Distinct()
                                                               .ToList();

            foreach (var tracker in subinstallation.MPPTrackers)
            {
                if (tracker.ConnectedSubgenerator != null)
                {
                    Subgenerator oldSubgenerator = tracker.ConnectedSubgenerator;
                    emitter.Add(oldSubgenerator, x => x.ConnectedMPPTracker, null);
                    emitter.Add(tracker, x => x.ConnectedSubgenerator, null);
                    Generator removedGenerator = oldSubgenerator.Parent;
                    emitter.AddRemoveAssociation<Generator, INotifyingList<Subgenerator>>(removedGenerator, x => x.Subgenerators, oldSubgenerator);                    
                }
                // Every old tracker is removed, whether connected or not, so the new inverter type
                // always gets a fresh set that matches its InputCount.
                emitter.AddRemoveAssociation<Subinstallation, INotifyingList<MPPTracker>>(subinstallation, x => x.MPPTrackers, tracker);
            }
            
            // Flushed before the new trackers are added, so the removals are applied before the
            // associations are rebuilt.
            this.emitter.Flush();

            // set number of mppTrackers to new inverter input count
            char letter = 'A';
            // Trackers are lettered from 'A' in input order. Input index 0 gets 'A', index 1 gets
            // 'B', and so on. ApplySubinstallationLayout later finds trackers by that letter.
            for (int i = 0; i < inverterType.InputCount; i++)
            {
                var tracker = this.factory.Get<MPPTracker>();
                tracker.IndexLetter = letter;
                tracker.Index = i;
                emitter.Add(tracker, x => x.Parent, subinstallation);
                emitter.AddNewAssociation<Subinstallation, INotifyingList<MPPTracker>>(subinstallation, x => x.MPPTrackers, tracker);                
                letter++;
            }

            // set cutoff power corresponding to new inverter
            emitter.Add(subinstallation, x => x.ACPowerCutoff, inverterType.PInvACmax);
            emitter.Add(subinstallation, x => x.Inverter, inverterType);

            this.emitter.Flush();
            // Recalculates before connecting, because the proposals below read ModulesLeft and the
            // generator voltages, which depend on the emptied subinstallation.
            Calculate();

            // plugging is not provided by calculation (as it was not possible to plug subinstallation first) and will be applied "manually"
            // connect generators to subinstallation in order to gain a nearly complete subinstallation layout
            if (connectedGenerators.Count == 0)
            {
                // there is no other relation than "Subinstallation's Subproject" --> connect all eligable generators to not loose subinstallation
                var generators = subinstallation.Parent.Generators.Where(x => x.IsConfigured && x.ModulesLeft > 0);
                this.ConnectSubinstallationWithProposals(generators.ToArray(), subinstallation);
            }
            else
            {
                this.ConnectSubinstallationWithProposals(connectedGenerators.ToArray(), subinstallation);
            }

            this.FinishBusinessCall();
        }

        /// <summary>
        /// Removes such a Subinstallation
        /// </summary>
        /// <param name="subinstallation">the Subinstallation</param>
        public void RemoveSubinstallation(Subinstallation subinstallation)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            StartBusinessCall();

            // Connected subgenerators are collected into a list first, because disconnecting
            // changes the trackers being read.
            var connectedSubgenerators = 
                subinstallation.MPPTrackers.Where(x => x.ConnectedSubgenerator != null).Select(x => x.ConnectedSubgenerator).ToList();
            
            foreach (var subgen in connectedSubgenerators)
            {
                this.DisconnectSubgenerator(subgen);
            }

            emitter.AddRemoveAssociation<Subproject, INotifyingList<Subinstallation>>(subinstallation.Parent, x => x.Subinstallations, subinstallation);
            emitter.AddSetNull<Subinstallation, Subproject>(subinstallation, x => x.Parent);

            emitter.Flush();
            FinishBusinessCall();
        }

        /// <summary>
        /// create new generator with "automatic" generator proposals
        /// </summary>
        /// <returns>the new generator instance</returns>
        public Generator GetNewGeneratorWithProposals()
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            var newGenerator = factory.Get<Generator>();

            // set the project's azimuth and inclination proposal to the generator
            if (this.project.Location != null)
            {
                newGenerator.Inclination = this.project.Location.InclinationProposal;
                newGenerator.Azimuth = this.project.Location.AzimuthProposal;
            }

            return newGenerator;
        }

        /// <summary>
        /// Creates a new subgenerator with "automatic proposals" that are needed before calculation.
        /// The allowed range of modules per string is derived from the target tracker and generator.
        /// </summary>
        /// <param name="targetTracker">MPPTracker(UnderTest)</param>
        /// <param name="targetedGenerator">Generator(UnderTest)</param>
        /// <returns>the new subgenerator instance</returns>
        public Subgenerator GetNewSubgeneratorWithProposals(MPPTracker targetTracker,Generator targetedGenerator)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");
       
            var newSubgenerator = factory.Get<Subgenerator>();
            int minCount = 1;
            // Minimum and maximum stay at 1 and 10 when UMod0Tmin is null, so no voltage range is
            // calculated.
            int maxCount = 10; //if targetedGenerator.UMod0Tmin is null maximum number of modules per string will be 10

            if (targetedGenerator.UMod0Tmin != null)
            {
                // Uses the lower of the inverter's DC maximum and the module's maximum voltage as
                // the string voltage ceiling. UModMPPmin must be set whenever UMod0Tmin is.
                double maxVoltage = (targetTracker.Parent.Inverter.UInvDCmax < targetedGenerator.PvModule.UModMax)
                                    ? targetTracker.Parent.Inverter.UInvDCmax
                                    : targetedGenerator.PvModule.UModMax;

                SubgeneratorCalculations.CalculateRangeModulesPerString(maxVoltage,
                                                                targetTracker.Parent.Inverter.UInvPVmin,
                                                                targetedGenerator.UModMPPmin.Value,
                                                                targetedGenerator.UMod0Tmin.Value,
                                                                out minCount,
                                                                out maxCount);
            }
            
            newSubgenerator.MinAllowedModulesPerString = minCount;
            newSubgenerator.MaxAllowedModulesPerString = maxCount;

            return newSubgenerator;
        }

        /// <summary>
        /// get a new subinstallation with automatic proposals, that are needed before calculation
        /// all input tracker will be created accordingly
        /// </summary>
        /// <param name="inverterType"></param>
        /// <returns></returns>
        public Subinstallation GetNewSubinstallationWithProposals(InverterType inverterType)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            var newLayout = factory.Get<Subinstallation>();
            newLayout.Inverter = inverterType;
            newLayout.InverterCount = 1;
            /* for all inputs of the inverter create a new tracker */
            char Letter = 'A';
            for (int i = 0; i < inverterType.InputCount; i++)
            {
                var mppTracker = factory.Get<MPPTracker>();
                mppTracker.IndexLetter = Letter;
                mppTracker.Index = i;
                // Trackers are wired up directly on the new instance, without the emitter, because
                // the subinstallation is not yet part of the project.
                newLayout.MPPTrackers.Add(mppTracker);
                mppTracker.Parent = newLayout;
                Letter++; // Letter is Increased
            }

            // The strategies are configured after the trackers exist and before the calculation
            // uses the inverter type.
            this.inverterTypeStrategiesConfigurator.Configure(inverterType);

            // default power cutoff is calculated from inverter type
            newLayout.ACPowerCutoff = inverterType.PInvACmax;
            
            return newLayout;
        }


        /// <summary>
        /// Generates a clone of a subproject object, equal but with another identity.
        /// No one has to keep the returned object.
        /// </summary>
        /// <param name="source">The source subproject</param>
        /// <returns>Clone of a subproject</returns>
        public Subproject GetClonedSubproject(Subproject source)
        {
            var clone = this.factory.Get<Subproject>();

            clone.IsVirtual = source.IsVirtual;
            clone.Name = source.Name;

            // clone genererators
            source.Generators.Iter(x => this.AddGenerator(clone, this.GetClonedGenerator(x)));

            // clone subinstallations and connections
            source.Subinstallations.Iteri((x, ix) =>
            {
                this.AddSubinstallation(clone, this.GetClonedSubinstallation(x));

                // Each clone tracker is taken at the source tracker's own position in MPPTrackers,
                // so unconnected trackers keep their places.
                x.MPPTrackers.Where(m => m.ConnectedSubgenerator != null).Iter(m =>
                {
                    // get source objects
                    Subgenerator subgenerator = m.ConnectedSubgenerator;
                    // Maps source generators to cloned ones by position. That works because all
                    // generators were cloned in the same order first.
                    var sourceGeneratorIndex = source.Generators.IndexOf(subgenerator.Parent);
                    var sourceGenerator = clone.Generators[sourceGeneratorIndex];
                    var sourceTracker = clone.Subinstallations[ix].MPPTrackers[x.MPPTrackers.IndexOf(m)];

                    // create new subgenerator and connect
                    Subgenerator newSubgenerator = this.GetNewSubgeneratorWithProposals(sourceTracker, sourceGenerator);
                    newSubgenerator.StringCount = subgenerator.StringCount;
                    newSubgenerator.ModulesPerString = subgenerator.ModulesPerString;
                    this.ConnectSubgenerator(newSubgenerator, sourceTracker, sourceGenerator);
                });
            });
            return clone;
        }

        /// <summary>
        /// Generates a clone of a generator object, equal but with another identity.
        /// No one has to keep the returned object.
        /// </summary>
        /// <param name="source">The source generator</param>
        /// <returns>Clone of a generator</returns>
        public Generator GetClonedGenerator(Generator source)
        {
            Generator clone = factory.Get<Generator>();

            clone.Azimuth = source.Azimuth;
            clone.Inclination = source.Inclination;
            clone.Installation = source.Installation;
            clone.ModuleCount = source.ModuleCount;
            clone.Name = source.Name;
            clone.PvModule = source.PvModule;
            clone.TrackingAzimuth = source.TrackingAzimuth;
            clone.TrackingInclination = source.TrackingInclination;
            
            return clone;
        }

        /// <summary>
        /// Generates a clone of a subinstallation object, equal but with another identity.
        /// No one has to keep the returned object.
        /// </summary>
        /// <param name="source">The source subinstallation</param>
        /// <returns>Clone of a subinstallation</returns>
        public Subinstallation GetClonedSubinstallation(Subinstallation source)
        {
            var clone = this.GetNewSubinstallationWithProposals(source.Inverter);

            clone.CustomPowerFactor = source.CustomPowerFactor;
            clone.InverterCount = source.InverterCount;

            // Relies on the clone getting as many trackers as the source. Both come from the same
            // inverter type's InputCount.
            for (int i = 0; i < source.MPPTrackers.Count; i++)
            {
                Cable sourceClone = this.GetClonedCable(source.MPPTrackers[i].CableDC);
                clone.MPPTrackers[i].CableDC = sourceClone;
            }

            Cable sourceAc1Clone = this.GetClonedCable(source.CableAC1);
            clone.CableAC1 = sourceAc1Clone;

            return clone;
        }

        /// <summary>
        /// Creates a clone of a cable, equal but with its own identity.
        /// Used for applying cable proposals - not assigned to each other; otherwise
        /// change on one cable would also manipulate its "source"-cable object (which is undesirable).
        /// </summary>
        /// <param name="source">The source cable</param>
        /// <returns>Clone of a cable</returns>
        private Cable GetClonedCable(Cable source)
        {
            // Copies type, length and material into a new instance, so editing the clone never
            // changes the source cable.
            var clone = this.factory.Get<Cable>();

            clone.CableType = source.CableType;
            clone.Length = source.Length;
            clone.Material = source.Material;

            return clone;
        }

        /// <summary>
        /// Helper method that calculates and applies suggested DC cables on all 
        /// connected trackers of the given subinstallation.
        /// Additionally calculates and applies AC cables of the given subinstallation.
        /// </summary>
        /// <param name="subinstallation"></param>
        public void ApplySuggestesCablesOnSubinstallationAndTrackers(Subinstallation subinstallation)
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            // check subinstallation belongs to project (too)
            if (!this.project.Subprojects.SelectMany(x => x.Subinstallations).Any(x => x == subinstallation))
                throw new ArgumentException("Subproject is not part of the project!");

            // check if we have up-to-date calculation results
            this.Calculate();

            // apply suggested DC cable length (on trackers of the subinstallation)
            subinstallation.MPPTrackers.Where(x => x.ConnectedSubgenerator != null).Iter(x =>
            {
                var cableCalcDataDC = new CableCalculationData()
                {
                    Resistivity = x.CableDC.Material.Resistivity,
                    CompleteCableLength = 2.0 * x.CableDC.Length.Value,
                    Current = x.CableLossesDc.Current.Value,
                };

                var cableCalcResDC = CableCalculations.CalculateCableProposalDC(cableCalcDataDC,
                                                                                x.VoltageOnCableDC.Value);

                var cableDC = 
                    Cable.CreateFromCalculationData(cableCalcResDC, this.GetCurrentUnitOfMeasureSystem(), CableAvailability.DC);

                // apply suggested values
                this.emitter.Add(x.CableDC, y => y.CableType, cableDC.CableType);
                this.emitter.Add(x.CableDC, y => y.Material, cableDC.Material);
                // length stays unchanged
                this.emitter.Flush();
            });

            // re-calculate for updated dc losses on cables
            this.Calculate();

            // AC RMS power, used to calculate correct AC cable's proposal; does not allow
            // 'null' (which means no power has been transported at all), so set 0W explicitly in this case
            double sumLD_DC = subinstallation.MPPTrackers.Where(x => x.ConnectedSubgenerator != null)
                                                         .Select(x => x.CableLossesDc.PowerOnCable ?? 0)
                                                         .Sum();

            // apply suggested AC cable lengths
            var cableCalcDataAC = new CableCalculationData()
            {
                Resistivity = subinstallation.CableAC1.Material.Resistivity,
                CompleteCableLength = 2.0 * subinstallation.CableAC1.Length.Value,
            };

            var cableCalcResAC = CableCalculations.CalculateCableProposalAC(
                cableCalcDataAC,
                sumLD_DC,
                subinstallation.Inverter.PInvACmax,
                subinstallation.Inverter.EtaInvEuropean,
                new CalculationValues.PowerGridValues
                {
                    GridVoltage = this.project.InternalGridVoltage.Value,
                    Grid = this.project.PowerGrid.GridCode,
                    IsMediumVoltage = this.project.PowerGrid.IsMediumVoltage,
                    PhaseCount = this.project.UsesTriPhaseLayout ? 3 : 1,
                });

            // use the inverter's minimum allowed cross section as a lower 
            // threshold for calculating the AC cable's cross section
            var inverterSpecificCrossSection = subinstallation.Inverter.CrossSectionMinAC;
            // The cross section is never below the inverter's minimum. A calculated 2.5 with a
            // minimum of 4 becomes 4.
            cableCalcResAC.CrossSection = Math.Max(cableCalcResAC.CrossSection, inverterSpecificCrossSection);

            var cableAC =
                Cable.CreateFromCalculationData(cableCalcResAC, GetCurrentUnitOfMeasureSystem(), CableAvailability.AC);

            emitter.Add(subinstallation.CableAC1, x => x.CableType, cableAC.CableType);
            emitter.Add(subinstallation.CableAC1, x => x.Material, cableAC.Material);
            emitter.Flush();

            // re-calculate for updated cable losses
            this.Calculate();
        }

        /// <summary>
        /// Helper method that calculates and applies suggested AC cables for the 
        /// subdistribution (if used) on all Subinstallations in the project.
        /// Only applied if no value for CableAC2.Length exists yet.
        /// </summary>
        public void ApplySuggestedCableAc2OnProject()
        {
            if (this.project == null)
                throw new InvalidOperationException("No project set!");

            // check if we have up-to-date calculation results
            this.Calculate();

            var refCableCalcData = new CableCalculationData
            {
                Resistivity = this.project.CableAc2.Material.Resistivity,
                CompleteCableLength = 20,   // estimated 10m cable length
            };

            // calulate proposals
            var calculatedCallableProposals = CableCalculations.CalculateCableProposalAC(
                refCableCalcData,
                this.project.Subprojects.Where(x => !x.IsVirtual)
                                        .SelectMany(x => x.Subinstallations)
                                        .Select(y => new SubInstallationPhaseDistrib
                                                         {
                                                             IAC1 = y.CableLossesAc1.Current.Value,
                                                             ACPhase1InverterCount = y.ACPhase1InverterCount.Value,
                                                             ACPhase2InverterCount = y.ACPhase2InverterCount.Value,
                                                             ACPhase3InverterCount = y.ACPhase3InverterCount.Value,
                                                             InverterCount = y.InverterCount.Value,
                                                         })
                                        .ToArray(),
                new CalculationValues.PowerGridValues
                {
                    GridVoltage = this.project.InternalGridVoltage.Value,
                    Grid = this.project.PowerGrid.GridCode,
                    IsMediumVoltage = this.project.PowerGrid.IsMediumVoltage,
                    PhaseCount = this.project.NumberOfUsedAcPhases.Value,
                }
            );

            // use largest proposal (those proposals were mapped onto the project's used 
            // NumberOfUsedAcPhases)
            var chosenProposal = calculatedCallableProposals
                .OrderBy(x => x.CrossSection)
                .Last();

            var newCable = Cable.CreateFromCalculationData(
                chosenProposal,
                GetCurrentUnitOfMeasureSystem(),
                CableAvailability.AC);

            // apply suggested values
            this.emitter.Add(this.project.CableAc2, x => x.CableType, newCable.CableType);
            this.emitter.Add(this.project.CableAc2, x => x.Material, newCable.Material);
            this.emitter.Add(this.project.CableAc2, x => x.Length, 10.0);
            this.emitter.Flush();

            // re-calculate 
            this.Calculate();
        }

        /// <summary>
        /// Helper Method to get the UnitOfMeasureSystem from the resource provider.
        /// </summary>
        /// <returns>The current UnitOfMeasureSystem.</returns>
        private UnitOfMeasureSystem GetCurrentUnitOfMeasureSystem()
        {
            // Cable proposals use the user's current linear measurement system.
            return this.resources.GetUserSettings().LinearMeasurementSystem;
        }

        /// <summary>
        /// Helper method that re-calculates the subinstallation's AC cutoff power (based on the project only if plugged)
        /// in order to take a changed project.MaxEffectivePowerRatio into account
        /// </summary>
        /// <param name="subinstallation"></param>
        private void ApplySubinstallationPowerCutoff(Subinstallation subinstallation)
        {
            // apply only when there is at least one connected tracker (but don't run calculations just for recalcing the cutoff powers)
            if (subinstallation.MPPTrackers.Any(x => x.ConnectedSubgenerator != null))
            {
                double pAC;

                // With a ratio set, the cutoff is the generator power per inverter times the
                // ratio. 10000 times 0.7 gives 7000.
                if (this.project.MaxEffectivePowerRatio != null)
                {
                    // cutoffs based on project's maximum effective power
                    pAC = (double) subinstallation.PGenPerInverter.Value * this.project.MaxEffectivePowerRatio.Value;

                    this.emitter.Emit(subinstallation, x => x.ACPowerCutoff, pAC);
                }
                else
                {
                    // cutoffs based on inverter's maximum effective power
                    this.emitter.Emit(subinstallation, x => x.ACPowerCutoff, subinstallation.Inverter.PInvACmax);
                }
            }
            else
            {

                // cutoffs based on inverter's maximum effective power
                this.emitter.Emit(subinstallation, x => x.ACPowerCutoff, subinstallation.Inverter.PInvACmax);
            }
        }

        /// <summary>
        /// Walks the whole project graph on every call, so the cost grows with project size.
        /// Returns false for any entity not reachable from the current project.
        /// </summary>
        private bool IsEntityContainedInProject(object entity)
        {
            bool isContained = false;
            projectVisitor.VisitProject(this.project, (visited, parent, parentProperty) =>
            {
                if (visited == entity)
                {
                    isContained = true;
                }
            });


            return isContained;
        }
        /// <summary>
        /// Unsubscribes before clearing, so the reset of IsDirty done by ClearProject is no longer
        /// paired with entity change handling from this instance.
        /// </summary>
        public void Dispose()
        {
            this.EntityRepository.EntityChanged -= EntityRepository_EntityChanged;
            if (this.project != null)
            {
                this.ClearProject();
            }
        }
    }
}

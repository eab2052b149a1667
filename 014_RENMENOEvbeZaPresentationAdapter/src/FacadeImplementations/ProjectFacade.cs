using System;
using System.Linq;
using System.Collections.Generic;
using RENMENO.EvbeZa.Business.ProjectValidation;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.PresentationAdapter.Facades;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.Business;

namespace RENMENO.EvbeZa.PresentationAdapter.FacadeImplementations
{
    using ManagedEntities = RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

    public class ProjectFacade : AbstractUIFacade, IProjectFacade
    {
        #region fields
        private IProjectOperations projectOperations;
        private ManagedEntities.ProjectPresentationAdapter _projectAdapter;
        #endregion

        #region Properties
        /// <summary>
        /// True or false value determinig whether there are unsaved changes on the project.
        /// </summary>
        public bool IsProjectDirty
        {
            get { return BusinessFacade.ProjectAccess.IsDirty; }
            set { BusinessFacade.ProjectAccess.IsDirty = value; }
        }
        #endregion

        #region ctors
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectFacade"/> class.
        /// </summary>
        /// <param name="businessAccess">An implementation of IBusinessFacade which gives access to all available business methods.</param>
        /// <param name="presentationAdapterFactory">An implementation of IPresentationAdapterRepository used to create managed entities.</param>
        public ProjectFacade(IBusinessFacade businessAccess, IPresentationAdapterRepository presentationAdapterFactory, IProjectOperations projectOperations)
            : base(businessAccess, presentationAdapterFactory)
        {
            // The facade subscribes to the business dirty flag for its whole lifetime and is never
            // unsubscribed here.
            businessAccess.ProjectAccess.DirtyStateChanged += OnProjectDirtyStateChanged;

            this.projectOperations = projectOperations;
        }
        #endregion

        #region Events
        /// <summary>
        /// Backing events let the public add and remove accessors forward to private delegates that
        /// this class raises.
        /// </summary>
        private event System.Action ProjectDirtyStateChangedProxy;
        private event System.EventHandler ProjectLoadedProxy;

        /// <summary>
        /// Should be raised to any subscribers if the any data in the project has changed or the dirtiness state has been resetted.
        /// </summary>
        public event System.Action ProjectDirtyStateChanged
        {
            add { ProjectDirtyStateChangedProxy += value; }
            remove { ProjectDirtyStateChangedProxy -= value; }
        }

        /// <summary>
        /// Should be raised to any subscribers if a new project has been loaded.
        /// </summary>
        public event System.EventHandler ProjectLoaded
        {
            add { ProjectLoadedProxy += value; }
            remove { ProjectLoadedProxy -= value; }
        }
        #endregion

        #region EventHandler
        private void OnProjectDirtyStateChanged()
        {
            // Copy the handler into a local before raising it if another thread can unsubscribe
            // between the check and the call.
            if (ProjectDirtyStateChangedProxy != null)
                ProjectDirtyStateChangedProxy();
        }
        #endregion

        #region ManagedObject
        public void ReleaseManagedObject(long managedId)
        {
            BusinessFacade.ManagedEntityRepository.Remove(managedId);
        }
        #endregion

        #region event+proxy switch
        /// <summary>
        /// Forwards load notifications to subscribers of ProjectLoaded. Nothing shown attaches this
        /// handler to a source.
        /// </summary>
        private void BusinessFacade_ProjectLoaded(object sender, EventArgs e)
        {
            if (ProjectLoadedProxy != null)
                ProjectLoadedProxy(sender, e);
        }
        #endregion

        #region ProjectEdit

        public void NewProject()
        {
            projectOperations.GetNewProject();
            _projectAdapter = null;
            // The new project must start clean, so the flag is reset after creation, which may
            // also raise a dirty state change.
            BusinessFacade.ProjectAccess.IsDirty = false;
        }
        /// <summary>
        /// Loads the project from the defined path into the data model.
        /// </summary>
        /// <param name="path">Full qualified path of the existing project file.</param>
        public void LoadProject(string path)
        {
            BusinessFacade.LoadProject(path);
            _projectAdapter = null;
            // Reset after loading, because building the model can mark the project dirty.
            IsProjectDirty = false;
            BusinessFacade_ProjectLoaded(this, EventArgs.Empty);
        }

        /// <summary>
        /// Saves the project to the defined path.
        /// </summary>
        /// <param name="path">Full qualified path of the project file.</param>
        public void SaveProject(string path)
        {
            BusinessFacade.SaveProject(path);
            // The save sets the project's file name without a change event, so the project
            // adapter rereads its values.
            if (_projectAdapter != null)
                _projectAdapter.Synchronize();
            // Only reached if saving did not throw, so a failed save leaves the project dirty.
            IsProjectDirty = false;
        }

        /// <summary>
        /// Clears the project.
        /// </summary>
        public void ClearProject()
        {
            BusinessFacade.ProjectAccess.ClearProject();
            // Dropping the cached adapter makes the next GetProject build a new adapter for
            // whatever project then exists.
            _projectAdapter = null;
        }

        public IList<ValidationMessage> ValidateProject(string path)
        {
            return BusinessFacade.ValidateProject(path);
        }

        #endregion

        #region ManagedEntityRetrieval

        /// <summary>
        /// Gets the project. Returns the ProjectPresentationAdapter if one creatable project is available. 
        /// Returns null if no project is available and no new project has been created.
        /// </summary>
        /// <returns>
        /// Returns a <c>ProjectPresentationAdapter</c> or null.
        /// </returns>
        public ManagedEntities.ProjectPresentationAdapter GetProject()
        {
            // The adapter is cached after the first successful lookup and stays until
            // ClearProject, NewProject or LoadProject drops it.
            if (_projectAdapter == null)
            {
                Project p = BusinessFacade.ProjectAccess.GetProject();
                // When no project exists, nothing is cached, so later calls check again.
                if (p != null)
                    _projectAdapter = PresentationAdapterFactory.GetAdapter<ManagedEntities.ProjectPresentationAdapter>(p.ManagedId.Value);
            }
            return _projectAdapter;
        }
        /// <summary>
        /// Creates a new subproject. 
        /// Has to be added to the project.
        /// </summary>
        /// <returns>
        /// A new <c>SubprojectPresentationAdapter</c>
        /// </returns>
        public ManagedEntities.SubprojectPresentationAdapter NewSubproject()
        {
            var subproject = BusinessFacade.ManagedEntityFactory.Get<Subproject>();
            var adapter = PresentationAdapterFactory.GetAdapter<ManagedEntities.SubprojectPresentationAdapter>(subproject.ManagedId.Value);
            // The entity store holds new entities weakly: keep this one until its adapter holds it.
            GC.KeepAlive(subproject);
            return adapter;
        }

        public ManagedEntities.SubprojectPresentationAdapter CloneSubproject(ManagedEntities.SubprojectPresentationAdapter subproject)
        {
            // The adapter's keep-alive token is used as the managed id of the entity to clone.
            var sub = BusinessFacade.ManagedEntityRepository.Get<Subproject>((long)subproject.KeepAliveToken);
            var cloned = BusinessFacade.ProjectAccess.GetClonedSubproject(sub);
            var adapter = PresentationAdapterFactory.GetAdapter<ManagedEntities.SubprojectPresentationAdapter>(cloned.ManagedId.Value);
            // The entity store holds new entities weakly: keep this one until its adapter holds it.
            GC.KeepAlive(cloned);
            return adapter;
        }

        /// <summary>
        /// Creates a new generator.
        /// Has to be added to the subproject.
        /// </summary>
        /// <returns>
        /// A new <c>GeneratorPresentationAdapter</c>
        /// </returns>
        public ManagedEntities.GeneratorPresentationAdapter NewGenerator()
        {
            // Unlike subprojects and subinstallations, new generators come from project access
            // with proposals filled in, not from the plain entity factory.
            var generator = BusinessFacade.ProjectAccess.GetNewGeneratorWithProposals();
            var adapter = PresentationAdapterFactory.GetAdapter<ManagedEntities.GeneratorPresentationAdapter>(generator.ManagedId.Value);
            // The entity store holds new entities weakly: keep this one until its adapter holds it.
            GC.KeepAlive(generator);
            return adapter;
        }

        public ManagedEntities.GeneratorPresentationAdapter CloneGenerator(ManagedEntities.GeneratorPresentationAdapter generator)
        {
            var gen = BusinessFacade.ManagedEntityRepository.Get<Generator>((long)generator.KeepAliveToken);
            var cloned = BusinessFacade.ProjectAccess.GetClonedGenerator(gen);
            var adapter = PresentationAdapterFactory.GetAdapter<ManagedEntities.GeneratorPresentationAdapter>(cloned.ManagedId.Value);
            // The entity store holds new entities weakly: keep this one until its adapter holds it.
            GC.KeepAlive(cloned);
            return adapter;
        }

        /// <summary>
        /// Creates a new subinstallation. 
        /// Has to be added to the subproject.
        /// </summary>
        /// <returns>
        /// A new <c>SubinstallationPresentationAdapter</c>
        /// </returns>
        public ManagedEntities.SubinstallationPresentationAdapter NewSubinstallation()
        {
            var subinstallation = BusinessFacade.ManagedEntityFactory.Get<Subinstallation>();
            var adapter = PresentationAdapterFactory.GetAdapter<ManagedEntities.SubinstallationPresentationAdapter>(subinstallation.ManagedId.Value);
            // The entity store holds new entities weakly: keep this one until its adapter holds it.
            GC.KeepAlive(subinstallation);
            return adapter;
        }

        public ManagedEntities.SubinstallationPresentationAdapter CloneSubinstallation(ManagedEntities.SubinstallationPresentationAdapter subinstallation)
        {
            var subInst = BusinessFacade.ManagedEntityRepository.Get<Subinstallation>((long)subinstallation.KeepAliveToken);
            var cloned = BusinessFacade.ProjectAccess.GetClonedSubinstallation(subInst);
            // This uses the no-auto-commit adapter, unlike the other clone methods, so edits on
            // the clone are not written back automatically.
            var adapter = PresentationAdapterFactory.GetAdapterNoAutoCommit<ManagedEntities.SubinstallationPresentationAdapter>(cloned.ManagedId.Value);
            // The entity store holds new entities weakly: keep this one until its adapter holds it.
            GC.KeepAlive(cloned);
            return adapter;
        }

        /// <summary>
        /// Gets the power grid by the entered grid id. A grid is identified by a unique id.
        /// </summary>
        /// <param name="gridId">An integer representation of the power grid</param>
        /// <returns>
        /// A <c>PowerGridPresentationAdapter</c>
        /// </returns>
        public ManagedEntities.PowerGridPresentationAdapter GetPowerGrid(int gridId)
        {
            var grid = BusinessFacade.GetRepository<IPowerGridRepository>().GetPowerGrid(gridId);
            // A null grid for an unknown id throws here when reading ManagedId.
            return PresentationAdapterFactory.GetAdapterNoAutoCommit<ManagedEntities.PowerGridPresentationAdapter>(grid.ManagedId.Value);
        }

        /// <summary>
        /// Gets the power grids.
        /// </summary>
        /// <returns>
        /// A list of <c>PowerGridPresentationAdapter</c>
        /// </returns>
        public IList<ManagedEntities.PowerGridPresentationAdapter> GetPowerGrids()
        {
            var grids = BusinessFacade.GetRepository<IPowerGridRepository>().GetPowerGrids();
            // The resulting list keeps the repository's order of grids, and ManagedId must have a
            // value for every grid.
            return PresentationAdapterFactory.CreateList<ManagedEntities.PowerGridPresentationAdapter>(grids.Select(x => x.ManagedId.Value).ToArray());
        }
        #endregion
    }
}

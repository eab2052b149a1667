using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using System.Collections.Specialized;

namespace BraveVex.Workbench
{
   /// <summary>
   /// Base class for ProjectObservers, which are observing subclasses of AbstractChangeNotifying.
   /// </summary>
   public abstract class ProjectObserver : AbstractChangeNotifying, IDisposable
   {
      /// <summary>
      /// Delivers the ProjectPresenationAdapter
      /// </summary>
      protected ProjectPresentationAdapter Project { get; private set; }

      /// <summary>
      /// Helps to filter events, which are focused on the project entity.
      /// </summary>
      private HashSet<string> projectTriggeringProperties = new HashSet<string>();

      /// <summary>
      /// Helps to filter events, which are focused on the subproject entity.
      /// </summary>
      private HashSet<string> subprojectTriggeringProperties = new HashSet<string>();
      /// <summary>
      /// Helps to filter events, which are focused on the subinstallation entity.
      /// </summary>
      private HashSet<string> subinstallationTriggeringProperties = new HashSet<string>();
      /// <summary>
      /// Helps to filter events, which are focused on the mpp tracker entity.
      /// </summary>
      private HashSet<string> mppTrackerTriggeringProperties = new HashSet<string>();

      /// <summary>
      /// Subprojects, subinstallations and mpp trackers with attached handlers.
      /// </summary>
      private HashSet<SubprojectPresentationAdapter> registeredSubprojects = new HashSet<SubprojectPresentationAdapter>();
      private HashSet<SubinstallationPresentationAdapter> registeredSubinstallations = new HashSet<SubinstallationPresentationAdapter>();
      private HashSet<MPPTrackerPresentationAdapter> registeredMppTrackers = new HashSet<MPPTrackerPresentationAdapter>();


      /// <summary>
      /// Workaround to avoid, the initial event triggering at the start.
      /// </summary>
      private bool isInitializing = true;

      /// <summary>
      /// Initializes a new instance of the ProjectObserver class.
      /// </summary>
      /// <param name="project">The project.</param>
      public ProjectObserver(ProjectPresentationAdapter project)
      {
         this.Project = project;
      }

      /// <summary>
      /// Starts the observing.
      /// </summary>
      public void Start()
      {
         WireModel();
         // The trigger sets are filled after wiring; notifications arriving before this are
         // ignored anyway because isInitializing is still true.
         InitProjectProperties((x) => { projectTriggeringProperties.Add(x); });
         InitSubprojectProperties((x) => { subprojectTriggeringProperties.Add(x); });
         InitSubinstallationProperties((x) => { subinstallationTriggeringProperties.Add(x); });
         InitMppTrackerProperties((x) => { mppTrackerTriggeringProperties.Add(x); });
         // Cleared only after wiring, so the TriggerChange calls made while registering existing
         // items do not fire; a single explicit notification follows.
         isInitializing = false;
         OnTriggeredByChange();
      }
      /// <summary>
      /// Inits the project properties.
      /// </summary>
      /// <param name="addProperty">The add property.</param>
      protected abstract void InitProjectProperties(Action<string> addProperty);
      /// <summary>
      /// Inits the subproject properties.
      /// </summary>
      /// <param name="addProperty">The add property.</param>
      protected abstract void InitSubprojectProperties(Action<string> addProperty);
      /// <summary>
      /// Inits the subinstallation properties.
      /// </summary>
      /// <param name="addProperty">The add property.</param>
      protected abstract void InitSubinstallationProperties(Action<string> addProperty);
      /// <summary>
      /// Inits the MPP tracker properties.
      /// </summary>
      /// <param name="addProperty">The add property.</param>
      protected abstract void InitMppTrackerProperties(Action<string> addProperty);

      /// <summary>
      /// Wires the model.
      /// </summary>
      private void WireModel()
      {
         // Events are wired at the project, each subproject, subinstallation and MPP tracker, so a
         // change at any level can trigger a refresh.
         Project.PropertyChanged += OnProjectPropertyChanged;
         Project.Subprojects.CollectionChanged += OnSubprojectsCollectionChanged;
         Project.Subprojects.Iter(x => RegisterSubproject(x));
      }

      /// <summary>
      /// Event handler of the PropertyChanged event of the project.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
      private void OnProjectPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (projectTriggeringProperties.Contains(e.PropertyName))
         {
            TriggerChange();
         }
      }

      /// <summary>
      /// Unwires the model.
      /// </summary>
      private void UnwireModel()
      {
         Project.PropertyChanged -= OnProjectPropertyChanged;
         Project.Subprojects.CollectionChanged -= OnSubprojectsCollectionChanged;
         Project.Subprojects.Iter(x => UnregisterSubproject(x));
      }

      /// <summary>
      /// Event handler of the CollectionChanged event of the subprojects of the project.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
      private void OnSubprojectsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         // A Replace carries both NewItems and OldItems, so both are handled rather than one or
         // the other.
         if (e.NewItems != null)
         {
            e.NewItems.Cast<SubprojectPresentationAdapter>().Iter(x => RegisterSubproject(x));
         }
         if (e.OldItems != null)
         {
            e.OldItems.Cast<SubprojectPresentationAdapter>().Iter(x => UnregisterSubproject(x));
         }
         if (e.Action == NotifyCollectionChangedAction.Reset)
         {
            ResetRegistrations();
         }
      }

      /// <summary>
      /// Registers the subproject.
      /// </summary>
      /// <param name="subProj">The subproject.</param>
      private void RegisterSubproject(SubprojectPresentationAdapter subProj)
      {
         registeredSubprojects.Add(subProj);
         subProj.PropertyChanged += OnSubprojectPropertyChanged;
         subProj.Subinstallations.CollectionChanged += OnSubinstallationsCollectionChanged;
         subProj.Subinstallations.Iter(x => RegisterSubinstallation(x));
         // Adding or removing an item is always treated as a relevant change, independent of the
         // property filters.
         TriggerChange();
      }

      /// <summary>
      /// Event handler of the PropertyChanged event of a registered subproject.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
      private void OnSubprojectPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (subprojectTriggeringProperties.Contains(e.PropertyName))
         {
            TriggerChange();
         }
      }

      /// <summary>
      /// Unregisters the subproject.
      /// </summary>
      /// <param name="subProj">The subproject.</param>
      private void UnregisterSubproject(SubprojectPresentationAdapter subProj)
      {
         registeredSubprojects.Remove(subProj);
         subProj.PropertyChanged -= OnSubprojectPropertyChanged;
         subProj.Subinstallations.CollectionChanged -= OnSubinstallationsCollectionChanged;
         // Unregistering cascades downward so no handler stays attached to children of a removed
         // subproject.
         subProj.Subinstallations.Iter(x => UnregisterSubinstallation(x));
         TriggerChange();
      }

      /// <summary>
      /// Event handler of the CollectionChanged event of the subinstallations of a registered subproject.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
      private void OnSubinstallationsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         if (e.NewItems != null)
         {
            e.NewItems.Cast<SubinstallationPresentationAdapter>().Iter(x => RegisterSubinstallation(x));
         }
         if (e.OldItems != null)
         {
            e.OldItems.Cast<SubinstallationPresentationAdapter>().Iter(x => UnregisterSubinstallation(x));
         }
         if (e.Action == NotifyCollectionChangedAction.Reset)
         {
            ResetRegistrations();
         }
      }

      /// <summary>
      /// Registers the subinstallation.
      /// </summary>
      /// <param name="subinst">The subinstallation.</param>
      private void RegisterSubinstallation(SubinstallationPresentationAdapter subinst)
      {
         registeredSubinstallations.Add(subinst);
         subinst.PropertyChanged += OnSubinstallationPropertyChanged;
         subinst.MPPTrackers.CollectionChanged += OnMppTrackerCollectionChanged;
         subinst.MPPTrackers.Iter(x => RegisterMppTracker(x));
         TriggerChange();
      }

      /// <summary>
      /// Unregisters the subinstallation.
      /// </summary>
      /// <param name="subinst">The subinstallation.</param>
      private void UnregisterSubinstallation(SubinstallationPresentationAdapter subinst)
      {
         registeredSubinstallations.Remove(subinst);
         subinst.PropertyChanged -= OnSubinstallationPropertyChanged;
         subinst.MPPTrackers.CollectionChanged -= OnMppTrackerCollectionChanged;
         // Cascades to the trackers so none keep a handler after their subinstallation is removed.
         subinst.MPPTrackers.Iter(x => UnregisterMppTracker(x));
         TriggerChange();
      }

      /// <summary>
      /// Event handler of the CollectionChanged event of the mpp trackers of a registered subinstallation.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
      private void OnMppTrackerCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         if (e.NewItems != null)
         {
            e.NewItems.Cast<MPPTrackerPresentationAdapter>().Iter(x => RegisterMppTracker(x));
         }

         if (e.OldItems != null)
         {
            e.OldItems.Cast<MPPTrackerPresentationAdapter>().Iter(x => UnregisterMppTracker(x));
         }

         if (e.Action == NotifyCollectionChangedAction.Reset)
         {
            ResetRegistrations();
         }
      }

      /// <summary>
      /// Event handler of the PropertyChanged event of a registered subinstallation.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
      private void OnSubinstallationPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (subinstallationTriggeringProperties.Contains(e.PropertyName))
         {
            TriggerChange();
         }
      }

      /// <summary>
      /// Registers the mpp tracker.
      /// </summary>
      /// <param name="tracker">The tracker.</param>
      private void RegisterMppTracker(MPPTrackerPresentationAdapter tracker)
      {
         registeredMppTrackers.Add(tracker);
         tracker.PropertyChanged += OnMppTrackerPropertyChanged;
         TriggerChange();
      }

      /// <summary>
      /// Unregisters the mpp tracker.
      /// </summary>
      /// <param name="tracker">The tracker.</param>
      private void UnregisterMppTracker(MPPTrackerPresentationAdapter tracker)
      {
         registeredMppTrackers.Remove(tracker);
         tracker.PropertyChanged -= OnMppTrackerPropertyChanged;
         TriggerChange();
      }

      /// <summary>
      /// Event handler of the PropertyChanged event of a registered mpp tracker.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
      private void OnMppTrackerPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (mppTrackerTriggeringProperties.Contains(e.PropertyName))
         {
            TriggerChange();
         }
      }

      /// <summary>
      /// Detaches from all registered items and registers the current hierarchy again.
      /// </summary>
      private void ResetRegistrations()
      {
         bool wasInitializing = isInitializing;
         isInitializing = true;
         registeredMppTrackers.ToList().Iter(x => UnregisterMppTracker(x));
         registeredSubinstallations.ToList().Iter(x => UnregisterSubinstallation(x));
         registeredSubprojects.ToList().Iter(x => UnregisterSubproject(x));
         Project.Subprojects.Iter(x => RegisterSubproject(x));
         isInitializing = wasInitializing;
         TriggerChange();
      }

      /// <summary>
      /// Triggers the change.
      /// </summary>
      private void TriggerChange()
      {
         // Suppresses the flood of notifications caused by registering the existing hierarchy
         // during Start.
         if (!isInitializing)
         {
            OnTriggeredByChange();
         }
      }

      /// <summary>
      /// Is called by a triggering change of the model.
      /// </summary>
      protected abstract void OnTriggeredByChange();

      /// <summary>
      /// Unwires the whole hierarchy before dropping the project; calling it again after Project is
      /// null throws.
      /// </summary>
      public virtual void Dispose()
      {
         UnwireModel();
         Project = null;
      }
   }
}

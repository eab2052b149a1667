/*
 * Presents one subinstallation in the workbench tree and keeps a list of inverter types it can
 * choose from. With a model, the item mirrors the model's MPP trackers as child items. It also
 * copies the model's inverter, power-factor visibility and first violation into bindable
 * properties, and writes a new inverter choice back through ProjectOperations. Without a model, it
 * only offers the type list. Model, project and event-model notifications refresh these
 * properties, and Dispose drops the event-model and project subscriptions.
 */
namespace BraveVex.Workbench.ProjectComponents
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using RENMENO.EvbeZa.Common;
    using RENMENO.EvbeZa.Internationalization;
    using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
    using RENMENO.EvbeZa.WpfCommon.Commands;

    public class SubinstallationItem : ProjectComponent<SubinstallationPresentationAdapter>
    {
        /// <summary>
        /// Project taken from the model's grandparent; held so its PropertyChanged handler can be
        /// removed in Dispose.
        /// </summary>
        private ProjectPresentationAdapter _project;
        /// <summary>
        /// Set while the selection is cleared during a refresh, so OnPropertyChanged skips the
        /// write-back and does not read Model.
        /// </summary>
        private bool _isRefreshingInternal;
        private int? selectedInverterTypeId;
        private InverterTypePresentationAdapter currentInverterType;
        private bool isDefaultPowerFactorVisible;
        private bool isCustomPowerFactorVisible;
        private string violatedNorm;
        private SelectionType selection;

        public enum SelectionType
        {
            Subinstallation,
            MPPTracker
        }

        /// <summary>
        /// Pairs of inverter ID and name: the catalogue index plus any inverter already used in the
        /// project but missing from it.
        /// </summary>
        public INotifyingList<Tuple<int, string>> InverterTypes { get; private set; }

        public int? SelectedInverterTypeId
        {
            get
            {
                return selectedInverterTypeId;
            }

            set
            {
                selectedInverterTypeId = value;
                this.OnPropertyChanged(() => this.SelectedInverterTypeId);
            }
        }

        public InverterTypePresentationAdapter CurrentInverterType
        {
            get
            {
                return currentInverterType;
            }

            set
            {
                currentInverterType = value;
                this.OnPropertyChanged(() => this.CurrentInverterType);
            }
        }

        public bool IsDefaultPowerFactorVisible
        {
            get
            {
                return isDefaultPowerFactorVisible;
            }

            set
            {
                isDefaultPowerFactorVisible = value;
                this.OnPropertyChanged(() => this.IsDefaultPowerFactorVisible);
            }
        }

        public bool IsCustomPowerFactorVisible
        {
            get
            {
                return isCustomPowerFactorVisible;
            }

            set
            {
                isCustomPowerFactorVisible = value;
                this.OnPropertyChanged(() => this.IsCustomPowerFactorVisible);
            }
        }

        public string ViolatedNorm
        {
            get
            {
                return violatedNorm;
            }

            set
            {
                violatedNorm = value;
                this.OnPropertyChanged(() => this.ViolatedNorm);
            }
        }

        public SelectionType Selection
        {
            get
            {
                return selection;
            }

            set
            {
                selection = value;
                this.OnPropertyChanged(() => this.Selection);
            }
        }

        /// <summary>
        /// With a model, children are built from the trackers already present before the collection
        /// is watched, so later additions and removals arrive as events. Without a model, only the
        /// type list is loaded.
        /// </summary>
        public SubinstallationItem(SubinstallationPresentationAdapter model, IWorkbenchModel parent)
            : base(model, parent)
        {
            InverterTypes = new NotifyingArrayList<Tuple<int, string>>();
            if (Model != null)
            {
                foreach (var mppTracker in Model.MPPTrackers)
                {
                    this.Children.Add(new MPPTrackerItem(mppTracker, this));
                }

                Model.MPPTrackers.CollectionChanged += OnMppTrackersChanged;

                InitializeModel();
                // Model.Parent.Parent must be a ProjectPresentationAdapter, or this cast throws.
                _project = (ProjectPresentationAdapter)Model.Parent.Parent;
                _project.PropertyChanged += OnProjectPropertyChanged;
            }
            else
            {
                LoadInverterTypes();
            }

            // Any change to power grid, location or inverters rebuilds the list and the selection
            // through OnInverterTypesChanged.
            BusinessAccess.EventModel.ProjectPowerGridChanged += this.OnInverterTypesChanged;
            BusinessAccess.EventModel.ProjectLocationChanged += this.OnInverterTypesChanged;
            BusinessAccess.EventModel.InvertersChanged += this.OnInverterTypesChanged;
        }

        /// <summary>
        /// A placeholder without a model shows the translated text for key grbWRWechselrichterText;
        /// otherwise the model's name.
        /// </summary>
        protected override void SetTitle()
        {
            if (Model == null)
            {
                Title = Translator.TranslateString("grbWRWechselrichterText");
            }
            else
            {
                Title = Model.Name;
            }
        }

        private void InitializeModel()
        {
            SetSelectedInverterType();
            SetPowerFactorVisibility();
            SetViolationMessage();
        }

        /// <summary>
        /// Runs during construction; the ID written here equals Model.Inverter.ID, so the check in
        /// OnPropertyChanged writes nothing back.
        /// </summary>
        private void SetSelectedInverterType()
        {
            LoadInverterTypes();

            if (Model.Inverter != null)
            {
                SelectedInverterTypeId = Model.Inverter.ID;
            }
        }

        /// <summary>
        /// Clears and refills the bindable list. For example, an index (1,"A"),(2,"B") and project
        /// inverters with IDs 2, 7 and 7 give 1, 2, 7. The second 7 is found by Any once the first
        /// has been appended, so it is not added twice.
        /// </summary>
        private void LoadInverterTypes()
        {
            InverterTypes.Clear();

            var inverterTypes = BusinessAccess.InverterTypeFacade.GetInverterTypeIndex();
            var projectTypes = GetInverterTypesFromProject();

            // Subinstallations without an inverter yield null entries, which are skipped here.
            foreach (var projectInverter in projectTypes.Where(x => x != null))
            {
                if (!inverterTypes.Any(x => x.Item1 == projectInverter.ID))
                {
                    inverterTypes.Add(new Tuple<int, string>(projectInverter.ID, projectInverter.Name));
                }
            }

            foreach (var type in inverterTypes)
            {
                InverterTypes.Add(type);
            }
        }

        /// <summary>
        /// Collects the inverters of every subinstallation in non-virtual subprojects, nulls
        /// included. The result is empty when there is no project.
        /// </summary>
        private IList<InverterTypePresentationAdapter> GetInverterTypesFromProject()
        {
            var projectAdapter = BusinessAccess.ProjectFacade.GetProject();
            var projectInverterList = new List<InverterTypePresentationAdapter>();

            if (projectAdapter != null)
            {
                projectInverterList = projectAdapter.Subprojects
                                   .Where(x => !x.IsVirtual)
                                   .SelectMany(x => x.Subinstallations)
                                   .Select(x => x.Inverter)
                                   .ToList();
            }

            return projectInverterList;
        }

        /// <summary>
        /// A null selection leaves the model's inverter untouched. After the set,
        /// CurrentInverterType is read back from the model, not from the looked-up type.
        /// </summary>
        private void UpdateInverterOnSubinstallation()
        {
            if (SelectedInverterTypeId != null)
            {
                var type = BusinessAccess.InverterTypeFacade.GetInverterType((int)SelectedInverterTypeId);
                BusinessAccess.ProjectOperations.SetInverterTypeOnSubinstallation(Model.ManagedEntityId, type.KeepAliveToken);
                CurrentInverterType = Model.Inverter;
            }
        }

        /// <summary>
        /// At most one flag is true. For example, a reactive-power inverter in a project demanding
        /// the default factor gives default visible and custom hidden. With no inverter, or one not
        /// using reactive power, both are hidden.
        /// </summary>
        private void SetPowerFactorVisibility()
        {
            var project = (ProjectPresentationAdapter)Model.Parent.Parent;

            bool isInverterValid = Model.Inverter != null && Model.Inverter.IsUtilizingReacPower;
            IsDefaultPowerFactorVisible = isInverterValid && project.DemandsDefaultPowerFactor;
            IsCustomPowerFactorVisible = isInverterValid && !project.DemandsDefaultPowerFactor;
        }

        private void SetViolationMessage()
        {
            // Only the first violation is shown; null when there are none.
            var violation = Model.Violations.FirstOrDefault();
            ViolatedNorm = violation;
        }

        /// <summary>
        /// A selected item of any other type leaves Selection unchanged.
        /// </summary>
        public override void HandleSelectionChange(IWorkbenchModel projectItem)
        {
            if (projectItem is SubinstallationItem)
            {
                Selection = SelectionType.Subinstallation;
            }

            if (projectItem is MPPTrackerItem)
            {
                Selection = SelectionType.MPPTracker;
            }
        }

        protected override void SetCommands(ICommandHandler commandHandler)
        {
            // Each command is enabled only while this item is selected.
            commandHandler.Register(ApplicationCommands.Cut, () => IsSelected, () => CutToClipboard());
            commandHandler.Register(ApplicationCommands.Copy, () => IsSelected, () => CopyToClipboard());
            commandHandler.Register(ApplicationCommands.Delete, () => IsSelected, () => Delete());
            base.SetCommands(commandHandler);
        }

        /// <summary>
        /// Cut puts the model itself on the clipboard before removing it from the project. Copy,
        /// below, puts a clone there and leaves the project unchanged.
        /// </summary>
        private void CutToClipboard()
        {
            ProjectClipboard.SetData(Model);
            BusinessAccess.ProjectOperations.RemoveSubinstallation(Model.ManagedEntityId);
        }

        private void CopyToClipboard()
        {
            var clone = BusinessAccess.ProjectFacade.CloneSubinstallation(Model);
            ProjectClipboard.SetData(clone);
        }

        /// <summary>
        /// Removal runs only through the callback handed to the user decision for message key
        /// FehlerTxt40.
        /// </summary>
        private void Delete()
        {
            BusinessAccess.MessageDispatcher.TriggerUserDecision(
                "FehlerTxt40", () => BusinessAccess.ProjectOperations.RemoveSubinstallation(Model.ManagedEntityId), false, false);
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "SelectedInverterTypeId":
                    // Writes back only on a user change that differs from the current inverter.
                    // The model must not be null at this point; its inverter may be null.
                    if (!_isRefreshingInternal
                        && (Model.Inverter == null || SelectedInverterTypeId != Model.Inverter.ID || SelectedInverterTypeId == null))
                    {
                        UpdateInverterOnSubinstallation();
                    }

                    break;
            }

            base.OnPropertyChanged(propertyName);
        }

        protected override void OnModelPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                // A new inverter can change the reactive-power case, so visibility is recomputed
                // along with the title.
                case "Inverter":
                    SetPowerFactorVisibility();
                    this.SetTitle();
                    break;
                case "InverterCount":
                    this.SetTitle();
                    break;
                case "Violations":
                    SetViolationMessage();
                    break;
            }

            base.OnModelPropertyChanged(propertyName);
        }

        /// <summary>
        /// Keeps Children matched to the model's trackers. A replace event carries both lists, so
        /// the new items are added before the old ones are removed.
        /// </summary>
        private void OnMppTrackersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (MPPTrackerPresentationAdapter tracker in e.NewItems)
                {
                    this.Children.Add(new MPPTrackerItem(tracker, this));
                }
            }

            if (e.OldItems != null)
            {
                foreach (MPPTrackerPresentationAdapter tracker in e.OldItems)
                {
                    this.RemoveChildByModel(tracker);
                }
            }
        }

        /// <summary>
        /// Only a change of the project's default power-factor demand affects this item.
        /// </summary>
        private void OnProjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "DemandsDefaultPowerFactor":
                    SetPowerFactorVisibility();
                    break;
            }
        }

        /// <summary>
        /// The selection is first cleared under the refresh flag. The &amp;&amp; check in
        /// OnPropertyChanged then stops before touching Model, which may be null here. Afterwards
        /// the list is reloaded, and a present model's inverter is selected again.
        /// </summary>
        private void OnInverterTypesChanged()
        {
            _isRefreshingInternal = true;
            SelectedInverterTypeId = null;
            _isRefreshingInternal = false;

            if (Model != null)
            {
                SetSelectedInverterType();
            }
            else
            {
                LoadInverterTypes();
            }
        }

        /// <summary>
        /// Removes the three event-model handlers and the project handler added in the constructor,
        /// then lets the base class dispose.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                BusinessAccess.EventModel.ProjectPowerGridChanged -= OnInverterTypesChanged;
                BusinessAccess.EventModel.ProjectLocationChanged -= OnInverterTypesChanged;
                BusinessAccess.EventModel.InvertersChanged -= OnInverterTypesChanged;

                if (_project != null)
                {
                    _project.PropertyChanged -= OnProjectPropertyChanged;
                    _project = null;
                }
            }

            base.Dispose(isDisposing);
        }

        /// <summary>
        /// Returns the same text as the tree title.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }
    }
}

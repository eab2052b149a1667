/*
 * Root node of the project tree. It mirrors the project adapter's subprojects as child nodes,
 * keeps non-virtual subprojects ahead of virtual ones, and tracks which subproject is selected. It
 * listens to the model's subproject collection, to entity updates and to user-setting changes. On
 * these it recomputes whether calculation can run and whether results exist, and re-reads the
 * virtual-subproject limit. It also registers the add-subproject and paste commands, and removes
 * its handlers on dispose.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Validation;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.ApplicationState;
using BraveVex.Commands;

namespace BraveVex.Workbench.ProjectComponents
{
    public class ProjectRootItem : ProjectComponent<ProjectPresentationAdapter>
    {
        /* Declaration */

        private bool _isRefreshingSelectionInternal;

        #region Subprojects

        /// <summary>
        /// A filtered list built over Children in the constructor and disposed in Dispose.
        /// </summary>
        public INotifyingList<SubprojectItem> Subprojects { get; private set; }

        #endregion Subprojects

        #region SelectedSubproject

        private SubprojectItem selectedSubproject;
        public SubprojectItem SelectedSubproject
        {
            get { return this.selectedSubproject; }
            set
            {
                this.selectedSubproject = value;
                this.OnPropertyChanged(() => SelectedSubproject);
            }
        }

        #endregion SelectedSubproject

        #region AreCalculationPrerequisitesSatisfied

        private bool areCalculationPrerequisitesSatisfied;
        public bool AreCalculationPrerequisitesSatisfied
        {
            get { return this.areCalculationPrerequisitesSatisfied; }
            set
            {
                this.areCalculationPrerequisitesSatisfied = value;
                this.OnPropertyChanged(() => AreCalculationPrerequisitesSatisfied);
            }
        }

        #endregion AreCalculationPrerequisitesSatisfied

        #region AreCalculationResultsAvailable

        private bool areCalculationResultsAvailable;
        public bool AreCalculationResultsAvailable
        {
            get { return this.areCalculationResultsAvailable; }
            set
            {
                this.areCalculationResultsAvailable = value;
                this.OnPropertyChanged(() => AreCalculationResultsAvailable);
            }
        }

        #endregion AreCalculationResultsAvailable

        #region MaxNumberOfVirtualSubprojects

        private int maxNumberOfVirtualSubprojects;
        public int MaxNumberOfVirtualSubprojects
        {
            get { return this.maxNumberOfVirtualSubprojects; }
            set 
            {
                maxNumberOfVirtualSubprojects = value;
                OnPropertyChanged(() => MaxNumberOfVirtualSubprojects);
            }
        }

        #endregion MaxNumberOfVirtualSubprojects

        /* Constructor */

        public ProjectRootItem(ProjectPresentationAdapter model, IWorkbenchModel parent) : base(model, parent)
        {
            this.Subprojects = new FilteredNotifyingList<SubprojectItem>(Children);

            // Ordering by the bool IsVirtual puts false before true, so real subprojects come
            // first and virtual ones last.
            foreach(var subproject in this.Model.Subprojects.OrderBy(x => x.IsVirtual))
            {
                this.Children.Add(new SubprojectItem(subproject, this));
            }
            this.Model.Subprojects.CollectionChanged += this.OnSubprojectsChanged;

            this.Model.EntityUpdated += this.OnEntityUpdated;
            // Any validation message means the prerequisites are not met. This is evaluated here
            // and again on each entity update and model commit.
            this.SetPrerequisites(this.Model.Validate().HasMessages);

            MaxNumberOfVirtualSubprojects = BusinessAccess.UserSettingsFacade.GetUserSetting().MaxNumberOfVirtualSubprojects;
            BusinessAccess.EventModel.UserSettingsChanged += new Action(this.OnUserSettingsChanged);
        }

        /* Methods */

        private void SetPrerequisites(bool hasErrors)
        {
            // Results count as available only when there are no errors and the model has at least
            // one subinstallation. A valid project without subinstallations can calculate but
            // shows no results.
            this.AreCalculationPrerequisitesSatisfied = !hasErrors;
            this.AreCalculationResultsAvailable = !hasErrors && this.Model.HasAnySubinstallation();
        }

        public override void HandleSelectionChange(IWorkbenchModel projectItem)
        {
            // The flag tells OnPropertyChanged that SelectedSubproject is being set in response to
            // a selection made elsewhere, so it does not also set IsSelected on that subproject.
            _isRefreshingSelectionInternal = true;

            SubprojectItem subproject = null;
            // Selecting the root itself picks the first child only when no subproject is selected
            // yet; otherwise the current selection stays.
            if (projectItem is ProjectRootItem && projectItem == this && this.SelectedSubproject == null)
            {
                subproject = (SubprojectItem)this.Children.FirstOrDefault();
            }
            if (projectItem is SubprojectItem)
            {
                subproject = (SubprojectItem)projectItem;
            }
            if (projectItem is GeneratorItem)
            {
                subproject = (SubprojectItem)projectItem.Parent;
            }
            if (projectItem is SubinstallationItem)
            {
                subproject = (SubprojectItem)projectItem.Parent;
            }
            // A tracker sits two levels below its subproject, so its grandparent is taken.
            if (projectItem is MPPTrackerItem)
            {
                subproject = (SubprojectItem)projectItem.Parent.Parent;
            }

            // Subprojects that are not children of this root are ignored.
            if (subproject != null && subproject.Parent == this)
            {
                this.SelectedSubproject = subproject;
            }

            _isRefreshingSelectionInternal = false;
        }

        protected override void SetCommands(ICommandHandler commandHandler)
        {
            // AddSubproject is enabled only while the calculation prerequisites are met. Paste
            // needs this node to be selected and a subproject on the project clipboard.
            commandHandler.Register(ProjectCommands.AddSubproject, () => this.AreCalculationPrerequisitesSatisfied, () => AddSubproject());
            commandHandler.Register(ApplicationCommands.Paste, () => this.IsSelected && CanPasteFromClipboard(), () => this.PasteFromClipboard());
            base.SetCommands(commandHandler);
        }

        public void AddSubproject()
        {
            var subproject = BusinessAccess.ProjectFacade.NewSubproject();
            BusinessAccess.ProjectOperations.AddSubproject(subproject.KeepAliveToken);
        }

        private bool CanPasteFromClipboard()
        {
            return ProjectClipboard.ContainsData<SubprojectPresentationAdapter>();
        }

        private void PasteFromClipboard()
        {
            // The wait indicator covers the clone and add steps and is released when the using
            // block ends, even if a step throws.
            using (MouseStateIndicator.Wait)
            {
                var subproject = ProjectClipboard.GetData<SubprojectPresentationAdapter>();
                var newSubproject = BusinessAccess.ProjectFacade.CloneSubproject(subproject);
                BusinessAccess.ProjectOperations.AddSubproject(newSubproject.KeepAliveToken);
                // GetAdjustedName compares against the other nodes in this project's tree and
                // skips the clone itself, so the clone gets a name numbered against those.
                newSubproject.Name = GetAdjustedName(newSubproject, x => x.Name);
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "SelectedSubproject":
                    // A change of SelectedSubproject made from outside marks that subproject
                    // selected. Setting it to null, or setting it during HandleSelectionChange,
                    // does not.
                    if (!_isRefreshingSelectionInternal && this.SelectedSubproject != null)
                    {
                        this.SelectedSubproject.IsSelected = true;
                    }
                    break;
            }
            base.OnPropertyChanged(propertyName);
        }

        protected override void OnModelCommitted(ValidationMessages messages)
        {
            this.SetPrerequisites(messages.HasMessages);
            base.OnModelCommitted(messages);
        }

        private void OnEntityUpdated(IManagedEntityPresentationAdapter sender)
        {
            this.SetPrerequisites(this.Model.Validate().HasMessages);
        }

        private void OnSubprojectsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                // OldItems holds adapters rather than nodes, so the selected node's Model is
                // compared.
                bool selectedSubprojectRemoved = this.SelectedSubproject != null && e.OldItems.Contains(this.SelectedSubproject.Model);
                foreach (SubprojectPresentationAdapter entry in e.OldItems)
                {
                    this.RemoveChildByModel(entry);
                }
                if (selectedSubprojectRemoved)
                {
                    // The selection is cleared before propagating from the root, so the root no
                    // longer refers to a removed subproject.
                    this.SelectedSubproject = null;
                    this.PropagateSelectionChange(this);
                }
            }
            if (e.NewItems != null)
            {
                foreach (SubprojectPresentationAdapter entry in e.NewItems)
                {
                    if (!entry.IsVirtual)
                    {
                        // A non-virtual subproject is inserted before the first virtual one, which
                        // keeps the constructor's order. With children A, B and virtual V, a new C
                        // lands at index 2, giving A, B, C, V. Without any virtual child it goes
                        // to the end.
                        var virtualitem = this.Children.OfType<SubprojectItem>().FirstOrDefault(x => x.Model.IsVirtual);
                        int index = this.Children.Count;
                        if (virtualitem != null) index = this.Children.IndexOf(virtualitem);
                        this.Children.Insert(index, new SubprojectItem(entry, this));
                    }
                    else
                        this.Children.Add(new SubprojectItem(entry, this));
                }
                if (e.NewItems.Cast<SubprojectPresentationAdapter>().Any(x => !x.IsVirtual))
                {
                    // If the batch holds any non-virtual subproject, the last non-virtual one in
                    // the list is selected. That is the most recently inserted one, sitting just
                    // before the virtual block, and OnPropertyChanged also marks it IsSelected.
                    this.SelectedSubproject = Subprojects.Last(x => !x.Model.IsVirtual);
                }
            }
        }

        private void OnUserSettingsChanged()
        {
            MaxNumberOfVirtualSubprojects = BusinessAccess.UserSettingsFacade.GetUserSetting().MaxNumberOfVirtualSubprojects;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // The handlers are removed so the event model and the project model no longer
                // reference this node after disposal.
                BusinessAccess.EventModel.UserSettingsChanged -= new Action(this.OnUserSettingsChanged);
                this.Model.Subprojects.CollectionChanged -= this.OnSubprojectsChanged;
                this.Model.EntityUpdated -= this.OnEntityUpdated;
                ((IDisposable)this.Subprojects).Dispose();
            }
            base.Dispose(isDisposing);
        }
    }
}

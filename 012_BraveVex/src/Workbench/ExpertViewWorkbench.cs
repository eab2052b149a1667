/*
 * Workbench model for a project's expert view: it builds the special component children, an info
 * area and a project tree root, and links the selected tab with the selected tree item. Selecting
 * the root switches to the settings tab, and selecting anything else switches to installation when
 * prerequisites are met; setting SelectedTabItem selects the matching tree item, and
 * _isRefreshingSelectionInternal keeps the two directions from triggering each other. It also
 * mirrors the ShowVirtualSubprojects user setting and registers commands that switch tabs when
 * project state allows. Dispose unsubscribes from settings changes and disposes the info area and
 * the project tree.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.Commands;
using BraveVex.Translations;
using BraveVex.Workbench.SpecialComponents;
using BraveVex.Workbench.ProjectComponents;
using BraveVex.Workbench.InfoComponents;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Workbench
{
    public class ExpertViewWorkbench : WorkbenchModel<ProjectPresentationAdapter>
    {
        #region private fields

        /// <summary>
        /// Set while either direction of the tab/tree sync is running, so the other direction
        /// ignores the change it causes.
        /// </summary>
        private bool _isRefreshingSelectionInternal;

        private ProjectTabs selectedTabItem;

        private ProjectRootItem project = null;

        private bool showVirtualSubprojects;

        #endregion private fields

        #region public properties

        public IWorkbenchModel ProjectSettings
        {
            // Each of these accessors needs exactly one child of its type; Single throws if there
            // are none or several, and the constructor adds exactly one of each.
            get { return Children.Where(x => x is Workbench.SpecialComponents.ProjectSettings).Single(); }
        }

        public IWorkbenchModel CableLosses
        {
            get { return Children.Where(x => x is Workbench.SpecialComponents.CableLosses).Single(); }
        }

        public IWorkbenchModel SelfConsumption
        {
            get { return Children.Where(x => x is Workbench.SpecialComponents.SelfConsumption).Single(); }
        }

        public IWorkbenchModel ProjectResults
        {
            get { return Children.Where(x => x is Workbench.SpecialComponents.ProjectResults).Single(); }
        }

        public ProjectTabs SelectedTabItem
        {
            get { return selectedTabItem; }
            set
            {
                selectedTabItem = value;
                OnPropertyChanged(() => SelectedTabItem);
            }
        }

        public ProjectRootItem Project
        {
            get { return project; }
            set
            {
                project = value;
                OnPropertyChanged(() => Project);
            }
        }

        public bool ShowVirtualSubprojects
        {
            get { return showVirtualSubprojects; }
            set
            {
                showVirtualSubprojects = value;
                OnPropertyChanged(() => ShowVirtualSubprojects);
            }
        }

        public DockableArea InfoArea
        {
            get; private set;
        }

        #endregion public properties

        #region construction

        public ExpertViewWorkbench(ProjectPresentationAdapter model)
            : base(model)
        {
            Children.Add(new Workbench.SpecialComponents.ProjectSettings(Model, this));
            Children.Add(new Workbench.SpecialComponents.CableLosses(Model, this));
            Children.Add(new Workbench.SpecialComponents.SelfConsumption(Model, this));
            Children.Add(new Workbench.SpecialComponents.ProjectResults(Model, this));

            InfoArea = new DockableArea(this, 300, 500);

            InfoArea.Children.Add(new ProjectSummary(Model, this));
            InfoArea.Children.Add(new InverterPerformance(Model, this));
            InfoArea.Children.Add(new ContextualHelp(Model, this));

            Project = new ProjectRootItem(Model, this);

            // With results available the first subproject is selected, otherwise the root; First
            // throws if results exist but there are no subprojects.
            if (Project.AreCalculationResultsAvailable)
                Project.Subprojects.First().IsSelected = true;
            else
                Project.IsSelected = true;

            // Reads the setting once here; OnUserSettingsChanged keeps it current afterwards.
            ShowVirtualSubprojects = BusinessAccess.UserSettingsFacade.GetUserSetting().ShowVirtualSubprojects;

            BusinessAccess.EventModel.UserSettingsChanged += OnUserSettingsChanged;
        }

        private void SetSelectedProjectItem()
        {
            _isRefreshingSelectionInternal = true;
            // Installation selects the project's selected subproject; every other tab, including
            // None, selects the root.
            if (this.SelectedTabItem == ProjectTabs.Installation)
                project.SelectedSubproject.IsSelected = true;
            else
                project.IsSelected = true;
            _isRefreshingSelectionInternal = false;
        }

        public override void HandleSelectionChange(IWorkbenchModel selectedItem)
        {
            // Skipped when the selection came from SetSelectedProjectItem; InfoArea and the base
            // class still receive the change.
            if (!_isRefreshingSelectionInternal)
            {
                _isRefreshingSelectionInternal = true;
                if (selectedItem is ProjectRootItem)
                    SelectedTabItem = ProjectTabs.Settings;
                else if (Project == null || Project.AreCalculationPrerequisitesSatisfied)
                    SelectedTabItem = ProjectTabs.Installation;
                _isRefreshingSelectionInternal = false;
            }

            InfoArea.HandleSelectionChange(selectedItem);
            base.HandleSelectionChange(selectedItem);
        }


        protected override void OnPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "SelectedTabItem":
                    // Only a tab change made outside the selection sync moves the tree selection;
                    // changes raised from HandleSelectionChange are ignored here.
                    if (!_isRefreshingSelectionInternal)
                        SetSelectedProjectItem();
                    break;
            }

            base.OnPropertyChanged(propertyName);
        }

        private void OnUserSettingsChanged()
        {
            ShowVirtualSubprojects = BusinessAccess.UserSettingsFacade.GetUserSetting().ShowVirtualSubprojects;
        }

        protected override void SetCommands(ICommandHandler commandHandler)
        {
            commandHandler.Register(WorkbenchCommands.ShowSettings, () => SelectedTabItem = ProjectTabs.Settings);
            // Installation is available only when prerequisites are met, and cable losses,
            // consumption and results only when calculation results exist.
            commandHandler.Register(WorkbenchCommands.ShowInstallation, () => Project.AreCalculationPrerequisitesSatisfied, () => SelectedTabItem = ProjectTabs.Installation);
            commandHandler.Register(WorkbenchCommands.ShowCableLosses, () => Project.AreCalculationResultsAvailable, () => SelectedTabItem = ProjectTabs.CableLosses);
            commandHandler.Register(WorkbenchCommands.ShowConsumption, () => Project.AreCalculationResultsAvailable, () => SelectedTabItem = ProjectTabs.Consumption);
            commandHandler.Register(WorkbenchCommands.ShowResults, () => Project.AreCalculationResultsAvailable, () => SelectedTabItem = ProjectTabs.Results);
            // Help is available only while a ContextualHelp item is docked in InfoArea, and
            // selecting it requires exactly one such item.
            commandHandler.Register(WorkbenchCommands.ShowHelp, () => InfoArea.DockedItems.Any(x => x is ContextualHelp), () => InfoArea.SelectedItem = InfoArea.DockedItems.Single(x => x is ContextualHelp));

            base.SetCommands(commandHandler);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                BusinessAccess.EventModel.UserSettingsChanged -= OnUserSettingsChanged;
                InfoArea.Dispose();
                Project.Dispose();
            }
            base.Dispose(isDisposing);
        }

        #endregion construction

        public enum ProjectTabs
        {
            /// <summary>
            /// None is -1, so Settings starts at 0 and the remaining values follow in order.
            /// </summary>
            None = -1,
            Settings,
            Installation,
            CableLosses,
            Consumption,
            Results
        }

    }
}

/*
 * Dialog model for generator matrix design proposals. Its tabs are a subproject proposition view
 * followed by one matrix view per MatrixBuilder of the model. Registered commands recalculate
 * layouts, change the inverter filter, undo, add subinstallations, compare layouts, or apply a
 * layout. Applying a layout stores it in SelectedSubprojectLayout and requests closing. The dialog
 * owns its tab view models and disposes them with itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.CustomAdapters;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using RENMENO.EvbeZa.Domain.DesignProposition;
using BraveVex.Commands;
using BraveVex.Dialogs.GeneratorMatrix;

namespace BraveVex.Dialogs
{
    public class GeneratorMatrixDialog : ResizeableDialogModel<SubprojectPropositionAdapter>
    {
        #region AdditionalProperties

        /// <summary>
        /// Set only when a layout is applied. It stays null when the dialog closes any other way,
        /// so callers can read it after closing to learn the chosen layout.
        /// </summary>
        public SubprojectLayout SelectedSubprojectLayout { get; private set; }

        /// <summary>
        /// Raised with the number that Model.AddSubinstallationToSubproject returns, once for each
        /// subinstallation added from this dialog.
        /// </summary>
        public event Action<long> SubinstallationAdded;

        /// <summary>
        /// Every item must implement IDisposable, because Dispose casts each entry. A tab that does
        /// not implement it throws InvalidCastException there.
        /// </summary>
        public List<object> TabViewModels { get { return tabViewModels; } set { tabViewModels = value; OnPropertyChanged(() => TabViewModels); } }
        public object SelectedTab { get { return selectedTab; } set { selectedTab = value; OnPropertyChanged(() => SelectedTab); } }

        #endregion

        #region UnterstuetzendeVariablen

        private List<object> tabViewModels = new List<object>();
        private SubprojectPresentationAdapter _subproject;
        private object selectedTab;

        #endregion

        public GeneratorMatrixDialog(SubprojectPropositionAdapter model, GeneratorPresentationAdapter selection)
            : base(model)
        {
            Title = Translator.TranslateString("dlgVorschlagText");

            // The selected generator's parent must be a subproject adapter. Any other parent type
            // throws InvalidCastException before any tab exists.
            _subproject = (SubprojectPresentationAdapter)selection.Parent;

            tabViewModels.Add(new SubprojectPropositionViewModel(Model, _subproject));
            // The proposition tab is added first, so it is the tab selected on opening.
            SelectedTab = tabViewModels.First();

            // Inverters are loaded here before the matrix tabs are built. ChangeInverterFilter
            // repeats this load after the filter changes.
            Model.LoadInverters();
            // The user setting is read once and copied into each matrix tab. Changing the setting
            // later does not reach an open dialog.
            bool autoMatrixUpdate = BusinessAccess.UserSettingsFacade.GetUserSetting().RefreshGeneratorMatrixOnSelection;
            foreach (MatrixBuilder builder in Model.Matrices)
            {
                var tabViewModel = new GeneratorMatrixViewModel(builder, this);
                tabViewModel.AutoUpdateMatrix = autoMatrixUpdate;
                tabViewModels.Add(tabViewModel);
            }

            InitialHeight = 600;
            InitialWidth = 800;
            MinHeight = 600;
            MinWidth = 800;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                foreach (IDisposable model in TabViewModels)
                {
                    model.Dispose();
                }
            }
            base.Dispose(isDisposing);
        }

        #region ICommand Methoden

        protected override void SetCommands(ICommandHandler commandHandler)
        {
            // Undo is enabled only while Model.CanUndo is true. Adding a subinstallation and
            // applying a layout are disabled for a null parameter.
            commandHandler.Register(GeneratorMatrixCommands.Initialize, Model.CalculateSubprojectLayouts);
            commandHandler.Register(GeneratorMatrixCommands.FilterSettings, ChangeInverterFilter);
            commandHandler.Register(GeneratorMatrixCommands.Undo, () => Model.CanUndo, Model.UndoAdd);
            commandHandler.Register<IInverterConfiguration>(GeneratorMatrixCommands.AddSubinstallaton,
                                                            configuration => configuration != null,
                                                            AddSubinstallation);
            commandHandler.Register<SubprojectLayout>(GeneratorMatrixCommands.ApplySubproject,
                                                             layout => layout != null,
                                                    layout => ApplySubprojectLayout(layout));
            commandHandler.Register(GeneratorMatrixCommands.CompareLayouts, CompareSubprojectLayouts);
            base.SetCommands(commandHandler);
        }

        private void ChangeInverterFilter()
        {
            // Nothing happens unless the category dialog is confirmed. After confirmation, the
            // order is: reload inverters, tell each matrix tab, then recalculate layouts from the
            // new inverter set.
            if (new InverterCategoriesDialog().RunOnce())
            {
                Model.LoadInverters();

                foreach (GeneratorMatrixViewModel t in TabViewModels.OfType<GeneratorMatrixViewModel>().Where(t => t != null))
                {
                    t.InvertersChanged();
                }
                Model.CalculateSubprojectLayouts();
            }
        }

        private void CompareSubprojectLayouts()
        {
            // This dialog requests its own closing before the comparison dialog runs, so the two
            // are not open together.
            OnCloseRequested();
            new CompareLayoutDialog(_subproject).RunOnce();
        }

        private void ApplySubprojectLayout(SubprojectLayout layout)
        {
            Action apply = () =>
            {
                SelectedSubprojectLayout = layout;
                OnCloseRequested();
            };

            // An existing design needs confirmation. The apply action goes to the message
            // dispatcher with the Check_ReplaceDesign prompt instead of running directly, so the
            // layout is stored only through that decision.
            if (_subproject.Subinstallations.Count > 0)
            {
                BusinessAccess.MessageDispatcher.TriggerUserDecision((TranslationKey)"Check_ReplaceDesign", apply, false, false);
            }
            else
            {
                apply();
            }
        }

        private void AddSubinstallation(IInverterConfiguration conf)
        {
            long subNr = Model.AddSubinstallationToSubproject(conf);
            // The null check skips raising the event when no handler is attached.
            if (SubinstallationAdded != null) SubinstallationAdded(subNr);
        }

        #endregion
    }
}

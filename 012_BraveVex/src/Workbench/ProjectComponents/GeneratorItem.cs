/*
 * Presents one generator of a project for editing: the chosen module manufacturer and module type,
 * the peak power unit and its upper input limit, and commands that become available as the
 * generator's view state advances. User selections are pushed into the presentation adapter.
 * Reloads driven by the model or by global module-catalogue events run under guard flags so that
 * they do not write back. A state observer raises the view state that enables the commands, and
 * the constructor's event subscriptions are removed again in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Domain.ObjectIndices;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.Dialogs;
using RENMENO.EvbeZa.Common;
using System.Linq.Expressions;
using BraveVex.Commands;
using BraveVex.Workbench.StateObservers;
using System.Windows;

namespace BraveVex.Workbench.ProjectComponents
{
    public class GeneratorItem : ProjectComponent<GeneratorPresentationAdapter>
    {
        /// <summary>
        /// Created and subscribed in the constructor; its StateChanged drives the Gen2 to Gen4
        /// enable flags, and it is detached and disposed in Dispose.
        /// </summary>
        private GeneratorStateObserver _stateObserver;
        /// <summary>
        /// True while the unit selection is copied from the model, so the SelectedPeakPowerUnit
        /// reaction does not convert the value and write it back.
        /// </summary>
        private bool changingUnitOnPowerProposal;
        /// <summary>
        /// True while selections are set by code, during the initial load or a catalogue refresh;
        /// it stops OnPropertyChanged from clearing the model's module or reloading types.
        /// </summary>
        private bool _isRefreshingModuleSelection;

        private Guid? selectedManufacturerId;
        public INotifyingList<ManufacturerIndexItem> ModuleManufacturers { get; private set; }
        public Guid? SelectedManufacturerId
        {
            get { return selectedManufacturerId; }
            set
            {
                selectedManufacturerId = value;
                OnPropertyChanged(() => SelectedManufacturerId);
            }
        }

        private Guid? selectedModuleTypeId;
        public INotifyingList<ModuleTypeIndexItem> Modules { get; private set; }
        public Guid? SelectedModuleTypeId
        {
            get { return selectedModuleTypeId; }
            set
            {
                selectedModuleTypeId = value;
                OnPropertyChanged(() => SelectedModuleTypeId);
            }
        }
        public IList<IUnitOfMeasure> PeakPowerUnits { get; private set; }
        private IUnitOfMeasure selectedPeakPowerUnit;
        public IUnitOfMeasure SelectedPeakPowerUnit
        {
            get { return selectedPeakPowerUnit; }
            set
            {
                selectedPeakPowerUnit = value;
                OnPropertyChanged(() => SelectedPeakPowerUnit);
            }
        }
        /// <summary>
        /// Largest peak power the input accepts, expressed in the model's current unit; recomputed
        /// by SetPeakPowerMaximumValue.
        /// </summary>
        private double maximumPeakPowerInput;
        public double MaximumPeakPowerInput
        {
            get { return maximumPeakPowerInput; }
            set
            {
                maximumPeakPowerInput = value;
                OnPropertyChanged(() => MaximumPeakPowerInput);
            }
        }
        
        private bool isGeneratorState2Enabled;
        public bool IsGeneratorState2Enabled
        {
            get { return isGeneratorState2Enabled; }
            set
            {
                isGeneratorState2Enabled = value;
                OnPropertyChanged(() => IsGeneratorState2Enabled);
            }
        }
        private bool isGeneratorState3Enabled;
        public bool IsGeneratorState3Enabled
        {
            get { return isGeneratorState3Enabled; }
            set
            {
                isGeneratorState3Enabled = value;
                OnPropertyChanged(() => IsGeneratorState3Enabled);
            }
        }
        private bool isGeneratorState4Enabled;
        public bool IsGeneratorState4Enabled
        {
            get { return isGeneratorState4Enabled; }
            set
            {
                isGeneratorState4Enabled = value;
                OnPropertyChanged(() => IsGeneratorState4Enabled);
            }
        }
        private GeneratorViewState generatorState;
        public GeneratorViewState GeneratorState
        {
            get { return generatorState; }
            set
            {
                generatorState = value;
                OnPropertyChanged(() => GeneratorState);
            }
        }

        /// <summary>
        /// The lists are created before InitializeModel because that method fills them. ForceCheck
        /// is called right after subscribing so that the current state reaches
        /// OnGeneratorStateChanged. The two global catalogue subscriptions are removed again in
        /// Dispose.
        /// </summary>
        public GeneratorItem(GeneratorPresentationAdapter model, IWorkbenchModel parent)
            : base(model, parent)
        {
            ModuleManufacturers = new NotifyingArrayList<ManufacturerIndexItem>();
            Modules = new NotifyingArrayList<ModuleTypeIndexItem>();
            InitializeModel();
            PeakPowerUnits = UnitOfMeasure.PeakPowerUnits;
            Model.PeakPowerMeasuredValue.ValueChanged += OnPeakPowerValueChanged;
            _stateObserver = new GeneratorStateObserver(this);
            _stateObserver.StateChanged += OnGeneratorStateChanged;
            _stateObserver.ForceCheck();
            BusinessAccess.EventModel.ModuleManufacturerChanged += OnModuleManufacturersChanged;
            BusinessAccess.EventModel.ModulesChanged += OnModuleTypesChanged;
        }

        private void InitializeModel()
        {
            SetSelectedModuleType();
            SetSelectedPeakPowerUnit();
        }

        /// <summary>
        /// Loads the manufacturers. When the model has a module, it then selects that module's
        /// manufacturer and type and loads that manufacturer's types. The guard keeps these
        /// assignments from clearing the module they were read from. Without a module, the
        /// selections and the type list are left as they are.
        /// </summary>
        private void SetSelectedModuleType()
        {
            _isRefreshingModuleSelection = true;

            LoadModuleManufacturers();
            if (Model.PvModule != null)
            {
                SelectedManufacturerId = Model.PvModule.ModuleManufacturerID;
                SelectedModuleTypeId = Model.PvModule.ModuleTypeID;
                LoadModuleTypes();
            }

            _isRefreshingModuleSelection = false;
        }

        private void LoadModuleManufacturers()
        {
            ModuleManufacturers.Clear();
            ManufacturerIndex moduleManufacturerIndexCollection = BusinessAccess.ModuleFacade.GetModuleManufacturerIndex();

            foreach (ManufacturerIndexItem manufacturer in moduleManufacturerIndexCollection)
            {
                ModuleManufacturers.Add(manufacturer);
            }
        }

        /// <summary>
        /// Fills the types only for the selected manufacturer; with no manufacturer selected, the
        /// list stays empty.
        /// </summary>
        private void LoadModuleTypes()
        {
            Modules.Clear();
            if (SelectedManufacturerId != null)
            {
                Guid manufacturerID = SelectedManufacturerId.Value;
                ModuleTypeIndex moduleTypes = BusinessAccess.ModuleFacade.GetModuleTypeIndex(manufacturerID);

                foreach (ModuleTypeIndexItem module in moduleTypes)
                {
                    Modules.Add(module);
                }
            }
        }

        /// <summary>
        /// Resolves the selected type id through the facade and stores its managed entity id on the
        /// model; with no selected type, the model's module reference is set to null.
        /// </summary>
        private void UpdateModuleTypeOnModel()
        {
            if (SelectedModuleTypeId != null)
            {
                ModuleTypePresentationAdapter newModuleType = BusinessAccess.ModuleFacade.GetModuleType(SelectedModuleTypeId.Value);
                Model.PvModuleManagedId = newModuleType.ManagedEntityId;
            }
            else
            {
                Model.PvModuleManagedId = null;
            }
        }

        /// <summary>
        /// Copies the model's unit into the selection without converting anything, then recomputes
        /// the maximum for that unit. Runs at start-up and on every peak power value change.
        /// </summary>
        private void SetSelectedPeakPowerUnit()
        {
            changingUnitOnPowerProposal = true;
            SelectedPeakPowerUnit = Model.PeakPowerMeasuredValue.UnitOfMeasure;
            changingUnitOnPowerProposal = false;
            SetPeakPowerMaximumValue();
        }

        /// <summary>
        /// Leaves the maximum unchanged when there is no module. Example: a PModMPP of 0.3 gives a
        /// base value of 29999.7, which FromBaseUnit scales into the model's unit.
        /// </summary>
        private void SetPeakPowerMaximumValue()
        {
            if (Model != null && Model.PvModule != null)
            {
                IUnitOfMeasure uoM = Model.PeakPowerMeasuredValue.UnitOfMeasure;

                double baseValue = 99999 * Model.PvModule.PModMPP; // (in kW) an den aktuellen Typ angepasst

                // Skalierung entsprechend der Unit
                MaximumPeakPowerInput = uoM.FromBaseUnit(baseValue);
            }
        }

        /// <summary>
        /// Runs when the user picks another unit. The container's current Value, with null counted
        /// as 0, is converted from the newly selected unit to the base unit and stored through
        /// SetValueFromBaseUnit.
        /// </summary>
        private void UpdatePeakPowerOnModel()
        {
            double value = Model.PeakPowerMeasuredValue.Value ?? 0;
            double baseValue = SelectedPeakPowerUnit.ToBaseUnit(value);
            Model.PeakPowerMeasuredValue.SetValueFromBaseUnit(baseValue);
        }

        /// <summary>
        /// Each registration pairs a command with its can-execute predicate and its action. Search
        /// needs state Gen2 or later, and info and configuration need Gen4. Cut and Delete also
        /// need another generator to remain, while Copy needs only the selection.
        /// </summary>
        protected override void SetCommands(ICommandHandler commandHandler)
        {

            commandHandler.Register(GeneratorCommands.ShowModuleSearchDialog,
                () => IsGeneratorState2Enabled,
                () => SearchModuleType());

            commandHandler.Register(GeneratorCommands.ShowModuleInfoDialog,
                () => IsGeneratorState4Enabled,
                () => new ModuleInfoDialog(Model.PvModule).RunOnce());

            commandHandler.Register(GeneratorCommands.ShowConfigurationDialog,
                () => IsGeneratorState4Enabled,
                () =>  new GeneratorConfigDialog(Model).RunOnce());

            commandHandler.Register(ApplicationCommands.Cut,
                () => IsSelected && CanBeDeleted(),
                () => CutToClipboard());

            commandHandler.Register(ApplicationCommands.Copy,
                () => IsSelected,
                () => CopyToClipboard());

            commandHandler.Register(ApplicationCommands.Delete,
                () => IsSelected && CanBeDeleted(),
                () => Delete());

            base.SetCommands(commandHandler);
        }

        /// <summary>
        /// The manufacturer is set before the type, without the guard. The manufacturer change
        /// clears the model's module and reloads types, and the type change then writes the new
        /// module. Reversing the order would let the manufacturer change wipe the new module. A
        /// dialog that returns no type changes nothing.
        /// </summary>
        private void SearchModuleType()
        {
            GeneratorSearchDialog searchDialog = new GeneratorSearchDialog();
            searchDialog.RunOnce();
            if (searchDialog.SelectedModuleType != null)
            {
                SelectedManufacturerId = searchDialog.SelectedModuleType.ModuleManufacturerID;
                SelectedModuleTypeId = searchDialog.SelectedModuleType.ModuleTypeID;
            }
        }

        /// <summary>
        /// Puts this generator's own adapter on the clipboard and removes the generator from the
        /// project at once, with no confirmation step.
        /// </summary>
        private void CutToClipboard()
        {
            ProjectClipboard.SetData(Model);
            BusinessAccess.ProjectOperations.RemoveGenerator(Model.ManagedEntityId);
        }

        /// <summary>
        /// The clone goes to the clipboard instead of the model, renamed through a translated
        /// format that takes the clone's name; the original is left untouched.
        /// </summary>
        private void CopyToClipboard()
        {
            GeneratorPresentationAdapter clonedGenerator = BusinessAccess.ProjectFacade.CloneGenerator(Model);
            clonedGenerator.Name = Translator.TranslateFormatted("lblModKopieVonText", clonedGenerator.Name);
            ProjectClipboard.SetData(clonedGenerator);
        }

        /// <summary>
        /// Counts the parent's GeneratorItem children, this one included. A count of 1 means this
        /// is the last generator, so Cut and Delete stay disabled.
        /// </summary>
        private bool CanBeDeleted()
        {
            return Parent.Children.OfType<GeneratorItem>().Count() > 1;
        }

        /// <summary>
        /// The removal runs only as the callback of the user decision raised with this message key.
        /// </summary>
        private void Delete()
        {
            BusinessAccess.MessageDispatcher.TriggerUserDecision(
                (TranslationKey)"FehlerTxt39",
                () => BusinessAccess.ProjectOperations.RemoveGenerator(Model.ManagedEntityId),
                false,
                false);
        }

        /// <summary>
        /// Reactions run before the base notification. With the guard set, manufacturer and type
        /// changes only notify. Otherwise a new manufacturer drops the model's module and reloads
        /// types, and a new type is written to the model. A unit change converts the value unless
        /// the unit was copied from the model.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "SelectedManufacturerId":
                    if (!_isRefreshingModuleSelection)
                    {
                        Model.PvModuleManagedId = null;
                        LoadModuleTypes();
                    }
                    break;

                case "SelectedModuleTypeId":
                    if (!_isRefreshingModuleSelection)
                    {
                        UpdateModuleTypeOnModel();
                    }
                    break;

                case "SelectedPeakPowerUnit":
                    if (!changingUnitOnPowerProposal)
                    {
                        UpdatePeakPowerOnModel();
                    }
                    break;
            }

            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// A blank or whitespace name is replaced by a name generated for the parent.
        /// ParentManagedId must have a value here, because Nullable.Value throws
        /// InvalidOperationException when it has none.
        /// </summary>
        protected override void OnModelPropertyChanged(string propertyName)
        {
            if (propertyName.Equals("Name"))
            {
                if (string.IsNullOrWhiteSpace(Model.Name))
                {
                    long parentManagedEntityId = Model.ParentManagedId.Value;
                    Model.Name = BusinessAccess.ProjectOperations.GetGeneratorName(parentManagedEntityId);
                }
            }

            base.OnModelPropertyChanged(propertyName);
        }

        /// <summary>
        /// Every value change re-copies the unit selection and recomputes the input maximum from
        /// the model.
        /// </summary>
        private void OnPeakPowerValueChanged(MeasuredValueContainer<PeakPowerValue> sender, double? oldValue, double? newValue)
        {
            SetSelectedPeakPowerUnit();
        }

        /// <summary>
        /// The id is set to null, the list is reloaded and the id is restored, so a notification
        /// for the restored id follows the refresh. The guard keeps both assignments from clearing
        /// the model's module or reloading types.
        /// </summary>
        private void OnModuleManufacturersChanged()
        {
            _isRefreshingModuleSelection = true;

            Guid? oldManufacturerID = SelectedManufacturerId;
            SelectedManufacturerId = null;
            LoadModuleManufacturers();
            SelectedManufacturerId = oldManufacturerID;

            _isRefreshingModuleSelection = false;
        }

        /// <summary>
        /// Same refresh pattern for the types. It is skipped when no manufacturer is selected,
        /// since LoadModuleTypes would leave the list empty.
        /// </summary>
        private void OnModuleTypesChanged()
        {
            if (SelectedManufacturerId != null)
            {
                _isRefreshingModuleSelection = true;

                Guid? oldModuleTypeID = SelectedModuleTypeId;
                SelectedModuleTypeId = null;
                LoadModuleTypes();
                SelectedModuleTypeId = oldModuleTypeID;

                _isRefreshingModuleSelection = false;
            }
        }

        /// <summary>
        /// The flags are cumulative through the enum's ordering: Gen3 enables the Gen2 and Gen3
        /// flags but not Gen4.
        /// </summary>
        private void OnGeneratorStateChanged(GeneratorViewState state)
        {
            IsGeneratorState2Enabled = state >= GeneratorViewState.Gen2;
            IsGeneratorState3Enabled = state >= GeneratorViewState.Gen3;
            IsGeneratorState4Enabled = state >= GeneratorViewState.Gen4;
            this.GeneratorState = state;
        }

        /// <summary>
        /// Removes the global catalogue handlers, since the event source would otherwise keep
        /// referring to this item. Then detaches and disposes the observer and unhooks the value
        /// container, all before the base Dispose runs.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                BusinessAccess.EventModel.ModuleManufacturerChanged -= OnModuleManufacturersChanged;
                BusinessAccess.EventModel.ModulesChanged -= OnModuleTypesChanged;
                _stateObserver.StateChanged -= OnGeneratorStateChanged;
                _stateObserver.Dispose();
                _stateObserver = null;
                Model.PeakPowerMeasuredValue.ValueChanged -= OnPeakPowerValueChanged;
                PeakPowerUnits = null;
            }

            base.Dispose(isDisposing);
        }

        /// <summary>
        /// The display text is the model's name.
        /// </summary>
        public override string ToString()
        {
            return Model.Name;
        }
    }
}

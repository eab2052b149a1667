/*
 * Turns a subproject presentation adapter into a workbench tree node and keeps it in step with the
 * model. The constructor mirrors the model's generators and subinstallations as child items and
 * subscribes to both collections. It also selects a placeholder "new subinstallation" entry,
 * builds the configurations matrix and starts a state observer. Commands call into BusinessAccess,
 * and the resulting model collection events add or remove child items and move the selection.
 * Selection arriving from the tree goes through HandleSelectionChange, where a flag keeps
 * OnPropertyChanged from setting IsSelected back on the chosen item.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.Commands;
using BraveVex.Dialogs;
using BraveVex.UserControls.ConfigurationsMatrix;
using BraveVex.Workbench.StateObservers;
using RENMENO.EvbeZa.Internationalization;
using System.Windows.Input;

namespace BraveVex.Workbench.ProjectComponents
{
	public class SubprojectItem : ProjectComponent<SubprojectPresentationAdapter>
	{
		#region Private fields

		private ConfigurationsMatrixBuilder _matrixBuilder;
		private SubprojectStateObserver _stateObserver;
		/// <summary>
		/// True while HandleSelectionChange runs and during Dispose, so OnPropertyChanged skips
		/// setting IsSelected on newly assigned selections.
		/// </summary>
		private bool _isRefreshingSelectionInternal;
		/// <summary>
		/// Placeholder entry selected when no real subinstallation is chosen; AddNewSubinstallation
		/// disposes it and creates a fresh one, and Dispose releases the last one.
		/// </summary>
		private SubinstallationItem _newSubinstallation;

		#endregion

		#region Property fields

		private bool isInEditMode;
		private GeneratorItem selectedGenerator;
		private SubinstallationItem selectedSubinstallation;
		private ConfigurationsMatrix confMatrix;
		private bool isSubprojectState2Enabled;
		private bool isSubprojectState3Enabled;
		private SubprojectViewState subprojectState;

		#endregion

		#region Public properties

		public bool IsInEditMode
		{
			get { return isInEditMode; }
			set
			{
				isInEditMode = value;
				OnPropertyChanged(() => IsInEditMode);
			}
		}

		public FilteredNotifyingList<GeneratorItem> Generators { get; private set; }

		public GeneratorItem SelectedGenerator
		{
			get { return selectedGenerator; }
			set
			{
				selectedGenerator = value;
				OnPropertyChanged(() => SelectedGenerator);
			}
		}

		public FilteredNotifyingList<SubinstallationItem> Subinstallations { get; private set; }

		public SubinstallationItem SelectedSubinstallation
		{
			get { return selectedSubinstallation; }
			set
			{
				selectedSubinstallation = value;
				OnPropertyChanged(() => SelectedSubinstallation);
			}
		}

		public ConfigurationsMatrix ConfigurationsMatrix
		{
			get { return confMatrix; }
			set
			{
				confMatrix = value;
				OnPropertyChanged(() => ConfigurationsMatrix);
			}
		}

		public bool IsSubprojectState2Enabled
		{
			get { return isSubprojectState2Enabled; }
			set
			{
				isSubprojectState2Enabled = value;
				OnPropertyChanged(() => IsSubprojectState2Enabled);
			}
		}

		public bool IsSubprojectState3Enabled
		{
			get { return isSubprojectState3Enabled; }
			set
			{
				isSubprojectState3Enabled = value;
				OnPropertyChanged(() => IsSubprojectState3Enabled);
			}
		}

		public SubprojectViewState SubprojectState
		{
			get { return subprojectState; }
			set
			{
				subprojectState = value;
				OnPropertyChanged(() => SubprojectState);
			}
		}

		#endregion

		#region Constructors

		public SubprojectItem(SubprojectPresentationAdapter model, IWorkbenchModel parent) : base(model, parent)
		{
			// Both lists are typed views over the one Children collection, so adding or removing a
			// child item is what changes Generators and Subinstallations.
			Subinstallations = new FilteredNotifyingList<SubinstallationItem>(Children);
			Generators = new FilteredNotifyingList<GeneratorItem>(Children);

			// Existing model items are mirrored first; later additions and removals reach the tree
			// only through the CollectionChanged handlers subscribed after each loop.
			foreach (var generator in Model.Generators)
				Children.Add(new GeneratorItem(generator, this));
			Model.Generators.CollectionChanged += OnGeneratorsChanged;

			foreach (var subinstallation in Model.Subinstallations)
				Children.Add(new SubinstallationItem(subinstallation, this));
			Model.Subinstallations.CollectionChanged += OnSubinstallationsChanged;

			// Assigned outside an internal refresh, so OnPropertyChanged also marks the
			// placeholder as selected.
			_newSubinstallation = new NewSubinstallationModel(this);
			SelectedSubinstallation = _newSubinstallation;

			// The builder receives a setter callback so it can replace ConfigurationsMatrix
			// itself; ForceBuild produces the first matrix immediately.
			_matrixBuilder = new ConfigurationsMatrixBuilder(this, x => ConfigurationsMatrix = x);
			_matrixBuilder.ForceBuild();

			_stateObserver = new SubprojectStateObserver(this);
			_stateObserver.StateChanged += OnSubprojectStateChanged;
			// ForceCheck runs after subscribing, so any state it reports already reaches
			// OnSubprojectStateChanged.
			_stateObserver.ForceCheck();
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Only items whose parent is this subproject are adopted; a selected MPP tracker selects
		/// its parent subinstallation. Gaps are then filled: with no generator the first one is
		/// chosen, and the placeholder gives way to the first real subinstallation. With no
		/// subinstallations, FirstOrDefault yields null and OnPropertyChanged creates a new
		/// placeholder.
		/// </summary>
		public override void HandleSelectionChange(IWorkbenchModel projectItem)
		{
			_isRefreshingSelectionInternal = true;

			if (projectItem is GeneratorItem)
			{
				var generator = (GeneratorItem)projectItem;
				if (SelectedGenerator != generator && generator.Parent == this)
					SelectedGenerator = generator;
			}
			if (projectItem is SubinstallationItem)
			{
				var subinstallation = projectItem as SubinstallationItem;
				if (SelectedSubinstallation != subinstallation && subinstallation.Parent == this)
					SelectedSubinstallation = subinstallation;
			}
			if (projectItem is MPPTrackerItem)
			{
				// Casts the tracker's parent directly, so a tracker must sit under a
				// SubinstallationItem.
				var subinstallation = (SubinstallationItem)projectItem.Parent;
				if (SelectedSubinstallation != subinstallation && subinstallation.Parent == this)
					SelectedSubinstallation = subinstallation;
			}

			if (SelectedGenerator == null)
				SelectedGenerator = Generators.FirstOrDefault();

			if (SelectedSubinstallation is NewSubinstallationModel)
				SelectedSubinstallation = Subinstallations.FirstOrDefault();

			_isRefreshingSelectionInternal = false;
		}

		/// <summary>
		/// Guards set the limits: between one and three generators, adding subinstallations only in
		/// TP3, automatic layout only in TP2, and comparison only from a non-virtual subproject
		/// that has a virtual sibling.
		/// </summary>
		protected override void SetCommands(ICommandHandler commandHandler)
		{
			commandHandler.Register(SubprojectCommands.AddGenerator,
					() => Generators.Count < 3,
					() => AddNewGenerator());

			commandHandler.Register(SubprojectCommands.AddSubinstallation,
					() => SubprojectState == SubprojectViewState.TP3,
					() => AddNewSubinstallation());

			commandHandler.Register<GeneratorPresentationAdapter>(SubprojectCommands.DeleteGenerator,
				(x) => Generators.Count > 1,
				(x) => DeleteGenerator(x));

			commandHandler.Register<SubinstallationPresentationAdapter>(SubprojectCommands.DeleteSubinstallation,
				(x) => DeleteSubinstallation(x));

			commandHandler.Register(ApplicationCommands.Cut,
				() => IsSelected && CanBeDeleted(),
				() => CutToClipboard());

			commandHandler.Register(ApplicationCommands.Copy,
				() => IsSelected,
				() => CopyToClipboard());

			commandHandler.Register(ApplicationCommands.Paste,
				() => IsSelected && CanPasteFromClipboard(),
				() => PasteFromClipboard());

			commandHandler.Register(SubprojectCommands.CloneVirtual,
				() => CanBeAddedToLayoutComparison(),
				() => AddToLayoutComparison());

			commandHandler.Register(SubprojectCommands.Compare,
				() => !Model.IsVirtual && Parent.Children.OfType<SubprojectItem>().Any(x => x.Model.IsVirtual),
				() => new CompareLayoutDialog(Model).RunOnce());

			commandHandler.Register(SubprojectCommands.PerformAutomaticLayout,
				() => SubprojectState == SubprojectViewState.TP2,
				() => BusinessAccess.PerformAutomaticLayout(Model));

			commandHandler.Register(SubprojectCommands.Rename, () => { IsInEditMode = true; });

			commandHandler.Register(ApplicationCommands.Delete,
				() => IsSelected && CanBeDeleted(),
				() => Delete());
			base.SetCommands(commandHandler);
		}

		#endregion

		#region Private methods - Command handling

		private void AddNewGenerator()
		{
			// Last cannot fail here because DeleteGenerator is only enabled while more than one
			// generator exists. OnGeneratorsChanged then adds and selects the new item.
			var lastGenerator = Model.Generators.Last();
			var generator = BusinessAccess.ProjectFacade.CloneGenerator(lastGenerator);
			generator.Name = BusinessAccess.ProjectOperations.GetGeneratorName(Model.ManagedEntityId);
			BusinessAccess.ProjectOperations.AddGenerator(Model.ManagedEntityId, generator.KeepAliveToken);
		}

		private void DeleteGenerator(GeneratorPresentationAdapter generator)
		{
			// Removal runs only after the user confirms; the child item disappears through
			// OnGeneratorsChanged.
			BusinessAccess.MessageDispatcher.TriggerUserDecision("FehlerTxt39", () =>
			{
				BusinessAccess.ProjectOperations.RemoveGenerator(generator.ManagedEntityId);
			}, false, false);
		}

		private void AddNewSubinstallation()
		{
			// The current item is deselected before the old placeholder is disposed and replaced
			// by a new selected one.
			if (SelectedSubinstallation != null)
				SelectedSubinstallation.IsSelected = false;

			_newSubinstallation.Dispose();
			_newSubinstallation = new NewSubinstallationModel(this);
			SelectedSubinstallation = _newSubinstallation;
		}

		private void DeleteSubinstallation(SubinstallationPresentationAdapter subinstallation)
		{
			BusinessAccess.MessageDispatcher.TriggerUserDecision("FehlerTxt40", () =>
			{
				BusinessAccess.ProjectOperations.RemoveSubinstallation(subinstallation.ManagedEntityId);
			}, false, false);
		}

		private void CutToClipboard()
		{
			ProjectClipboard.SetData(Model);
			// The clipboard keeps the model itself, so Paste later clones from it after the
			// subproject has been removed.
			BusinessAccess.ProjectOperations.RemoveSubproject((long)Model.KeepAliveToken);
		}

		private void CopyToClipboard()
		{
			var data = BusinessAccess.ProjectFacade.CloneSubproject(Model);
			// The copy is a clone whose name is wrapped by the translated format text, leaving the
			// original untouched.
			data.Name = Translator.TranslateFormatted("lblModKopieVonText", new object[] { data.Name });
			ProjectClipboard.SetData(data);
		}

		private bool CanPasteFromClipboard()
		{
			// A generator can be pasted only while fewer than three exist; subinstallations have
			// no such limit.
			return (ProjectClipboard.ContainsData<GeneratorPresentationAdapter>() && Generators.Count < 3) ||
				ProjectClipboard.ContainsData<SubinstallationPresentationAdapter>();
		}

		private void PasteFromClipboard()
		{
			// Generators are checked first. Either paste clones the clipboard content, so the same
			// data can be pasted repeatedly.
			if (ProjectClipboard.ContainsData<GeneratorPresentationAdapter>())
			{
				var oldGenerator = ProjectClipboard.GetData<GeneratorPresentationAdapter>();
				var generator = BusinessAccess.ProjectFacade.CloneGenerator(oldGenerator);
				generator.Name = GetAdjustedName(generator, x => x.Name);
				BusinessAccess.ProjectOperations.AddGenerator(Model.ManagedEntityId, generator.KeepAliveToken);
			}

			else if (ProjectClipboard.ContainsData<SubinstallationPresentationAdapter>())
			{
				var oldSubinstallation = ProjectClipboard.GetData<SubinstallationPresentationAdapter>();
				var subinstallation = BusinessAccess.ProjectFacade.CloneSubinstallation(oldSubinstallation);
				BusinessAccess.ProjectOperations.AddSubinstallation(Model.ManagedEntityId, subinstallation.KeepAliveToken);
			}
		}

		private bool CanBeAddedToLayoutComparison()
		{
			// With MaxNumberOfVirtualSubprojects at 2 and one virtual sibling, 1 < 2 allows
			// another clone. A subproject without subinstallations cannot be cloned.
			return !Model.IsVirtual &&
					Subinstallations.Count > 0 &&
					Parent.Children.OfType<SubprojectItem>().Where(x => x.Model.IsVirtual).Count() < (Parent as ProjectRootItem).MaxNumberOfVirtualSubprojects;
		}

		private void AddToLayoutComparison()
		{
			var clone = BusinessAccess.ProjectFacade.CloneSubproject(Model);
			BusinessAccess.ProjectOperations.AddVirtualSubproject(clone);
		}

		private bool CanBeDeleted()
		{
			// Virtual subprojects can always be deleted; a real one needs another real sibling.
			// With two real subprojects, the count is 2 > 1.
			return Model.IsVirtual == true ||
				   Parent.Children.OfType<SubprojectItem>().Where(x => !x.Model.IsVirtual).Count() > 1;
		}

		private void Delete()
		{
			BusinessAccess.MessageDispatcher.TriggerUserDecision("FehlerTxt38", () =>
			{
				BusinessAccess.ProjectOperations.RemoveSubproject(Model.ManagedEntityId);
			}, false, false);
		}

		#endregion

		#region Event handling

		/// <summary>
		/// A selection set from outside is pushed onto the item's IsSelected. A null
		/// subinstallation selection is always replaced by a fresh placeholder, even during an
		/// internal refresh.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				case "SelectedGenerator":
					if (!_isRefreshingSelectionInternal && SelectedGenerator != null)
						SelectedGenerator.IsSelected = true;
					break;

				case "SelectedSubinstallation":
					if (!_isRefreshingSelectionInternal && SelectedSubinstallation != null)
						SelectedSubinstallation.IsSelected = true;
					else if (SelectedSubinstallation == null)
						AddNewSubinstallation();
					break;
			}

			base.OnPropertyChanged(propertyName);
		}

		private void OnGeneratorsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
			{
				// A removed selected generator is cleared first so the selection never points at a
				// discarded child item.
				if (e.OldItems.Contains(SelectedGenerator.Model))
					SelectedGenerator = null;

				foreach (GeneratorPresentationAdapter item in e.OldItems)
					RemoveChildByModel(item);
				PropagateSelectionChange(this);
			}

			if (e.NewItems != null)
			{
				foreach (GeneratorPresentationAdapter item in e.NewItems)
					Children.Add(new GeneratorItem(item, this));
				// After an addition, the newest generator becomes selected.
				SelectedGenerator = Generators.Last();
			}
		}

		private void OnSubinstallationsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
			{
				// Setting null here makes OnPropertyChanged create a fresh placeholder before the
				// child items are removed.
				if (e.OldItems.Contains(SelectedSubinstallation.Model))
					SelectedSubinstallation = null;

				foreach (SubinstallationPresentationAdapter item in e.OldItems)
					RemoveChildByModel(item);
				PropagateSelectionChange(this);
			}

			if (e.NewItems != null)
			{
				foreach (SubinstallationPresentationAdapter item in e.NewItems)
					Children.Add(new SubinstallationItem(item, this));
				SelectedSubinstallation = Subinstallations.Last();
			}
		}
		
		/// <summary>
		/// Thresholds are cumulative: TP3 enables both state 2 and state 3, TP2 only state 2. The
		/// state is also written back to the model.
		/// </summary>
		private void OnSubprojectStateChanged(SubprojectViewState state)
		{
			IsSubprojectState2Enabled = state >= SubprojectViewState.TP2;
			IsSubprojectState3Enabled = state >= SubprojectViewState.TP3;
			Model.SubprojectViewState = state;
			SubprojectState = state;
		}

		#endregion

		#region ProjectComponent Members

		/// <summary>
		/// Observer and collection events are detached before the lists are disposed, so no handler
		/// runs on torn-down lists. The flag stops selection updates during teardown from setting
		/// IsSelected.
		/// </summary>
		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				_stateObserver.StateChanged -= OnSubprojectStateChanged;
				_stateObserver.Dispose();
				_stateObserver = null;

				Model.Subinstallations.CollectionChanged -= OnSubinstallationsChanged;
				Model.Generators.CollectionChanged -= OnGeneratorsChanged;

				_isRefreshingSelectionInternal = true;
				Subinstallations.Dispose();
				Generators.Dispose();
				_newSubinstallation.Dispose();
			}

			base.Dispose(isDisposing);
		}

		#endregion

		#region Object overrides
		/// <summary>
		/// The model name is used as the node's text representation.
		/// </summary>
		public override string ToString()
		{
			return Model.Name;
		}

		#endregion
	}
}

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;

using RENMENO.EvbeZa.Contracts;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Workbench.ProjectComponents
{
	/// <summary>
	/// View model of one MPP tracker that keeps its selected generator, string count and modules
	/// per string in step with the connected subgenerator.
	/// </summary>
	public class MPPTrackerItem : ProjectComponent<MPPTrackerPresentationAdapter>
	{
		private SubprojectPresentationAdapter _subproject;

		/// <summary>
		/// Collection of all generators(root entity) of type Poly and Thin in the current subproject.
		/// </summary>
		public INotifyingList<GeneratorPresentationAdapter> SelectableGenerators { get; private set; }

		/// <summary>
		/// While true, property changes are only passed on and not written back to the model, which
		/// keeps model-driven updates from looping into new connect or disconnect calls.
		/// </summary>
		private bool _isRefreshingInternal = false;

		private GeneratorPresentationAdapter selectedGenerator;
		/// <summary>
		/// Selected generator of the maximum power point tracker.
		/// </summary>
		public GeneratorPresentationAdapter SelectedGenerator
		{
			get { return selectedGenerator; }
			set
			{
				if (value != null && value.Parent != null)
				{
					// The selection is mapped onto the matching instance in SelectableGenerators
					// by ManagedEntityId, so the list's combo box can find it; Single throws if
					// the id is absent or listed twice.
					this.selectedGenerator = this.SelectableGenerators.Where(generator => generator != null).Single(generator => generator.ManagedEntityId == value.ManagedEntityId);
				}
				else
				{
					this.selectedGenerator = null;
				}
				base.OnPropertyChanged(() => this.SelectedGenerator);
			}
		}

		private int? stringCount;
		/// <summary>
		/// Count of strings in the max. power point tracker (MPPT)
		/// </summary>
		public int? StringCount
		{
			get { return stringCount; }
			set
			{
				stringCount = value;
				base.OnPropertyChanged(() => this.StringCount);
			}
		}

		private int? modulesPerString;
		/// <summary>
		/// Count of modules per string in the max. power point tracker (MPPT)
		/// </summary>
		public int? ModulesPerString
		{
			get { return modulesPerString; }
			set
			{
				modulesPerString = value;
				base.OnPropertyChanged(() => this.ModulesPerString);
			}
		}

		public MPPTrackerItem(MPPTrackerPresentationAdapter model, IWorkbenchModel parent)
			: base(model, parent)
		{
			SelectableGenerators = new NotifyingArrayList<GeneratorPresentationAdapter>();
			// The subproject is taken as the model's grandparent, and the cast fails if it is
			// anything else.
			_subproject = (SubprojectPresentationAdapter)Model.Parent.Parent;

			_subproject.Generators.CollectionChanged += OnGeneratorsChanged;
			InitializeModel();
		}

		/// <summary>
		/// Initialize the MaximumPowerPointTracker 
		/// </summary>
		private void InitializeModel()
		{
			_isRefreshingInternal = true;
			RegisterDefinedGenerators();
			LoadSelectableGenerators();
			_isRefreshingInternal = false;
		}

		/// <summary>
		/// Register the generators of the subproject for the change events.
		/// </summary>
		private void RegisterDefinedGenerators()
		{
			foreach (var generator in _subproject.Generators)
			{
				generator.PropertyChanged += OnGeneratorPropertyChanged;
			}
		}

		/// <summary>
		/// Load the selectable generators for the MPPT. 
		/// By default all completely configured generators are available. 
		/// The connected generator is available even if not completely configured.
		/// </summary>
		private void LoadSelectableGenerators()
		{
			// Clear and re-add would otherwise raise selection changes that reconnect the
			// subgenerator.
			_isRefreshingInternal = true;

			//Clear Collection
			SelectableGenerators.Clear();
			//Add NoGenerator Item. Must be the first element in the collection.
			SelectableGenerators.Add(BusinessAccess.ProjectFacade.NewGenerator());

			GeneratorPresentationAdapter connectedGenerator = null;

			if (Model.ConnectedSubgenerator != null)
			{
				connectedGenerator = (GeneratorPresentationAdapter)Model.ConnectedSubgenerator.Parent;
			}

			//Add Generator if completely configured.
			foreach (var generator in _subproject.Generators)
			{
				if (generator.IsConfigured || generator == connectedGenerator)
				{
					// The connected generator stays selectable even while it is not configured, so
					// the current selection never vanishes from the list.
					SelectableGenerators.Add(generator);
				}
			}

			SetSelectedGenerator();

			_isRefreshingInternal = false;
		}

		/// <summary>
		/// Set SelectedGenerator from ConnectedSubgenerator
		/// </summary>
		private void SetSelectedGenerator()
		{
			if (Model.ConnectedSubgenerator != null)
			{
				_isRefreshingInternal = true;
				SelectedGenerator = (GeneratorPresentationAdapter)Model.ConnectedSubgenerator.Parent;
				StringCount = Model.ConnectedSubgenerator.StringCount;
				ModulesPerString = Model.ConnectedSubgenerator.ModulesPerString;
				_isRefreshingInternal = false;
			}
		}

		/// <summary>
		/// Unregister the generators of the subproject from the change events.
		/// </summary>
		private void UnregisterDefinedGenerators()
		{
			foreach (var generator in _subproject.Generators)
			{
				generator.PropertyChanged -= OnGeneratorPropertyChanged;
			}
			SelectableGenerators.Clear();
		}

		/// <summary>
		/// Applies changes of the selection and the counts to the connected subgenerator.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName)
		{
			if (!_isRefreshingInternal)
			{
				if (propertyName == "SelectedGenerator")
				{
					// Changing the generator disconnects the old subgenerator, resets the counts,
					// creates a connection to the new one and reloads the list; the flag keeps
					// these steps from re-entering this handler.
					_isRefreshingInternal = true;
					//Changing the generator is only possible when no subgenerator is connected.
					if (Model.ConnectedSubgenerator != null)
					{
						var mppMeId = Model.ConnectedSubgenerator.ManagedEntityId;
						BusinessAccess.ProjectOperations.DisconnectSubgenerator(mppMeId);
						StringCount = ModulesPerString = null;
					}
					if (SelectedGenerator != null)
					{
						var mpp = Model.KeepAliveToken;
						var gen = SelectedGenerator.KeepAliveToken;
						BusinessAccess.ProjectOperations.CreateConnectedSubgenerator(mpp, gen);
					}
					LoadSelectableGenerators();
					_isRefreshingInternal = false;
				}

				// Counts are written through only while a subgenerator is connected; otherwise
				// they are kept in the view model alone.
				if (propertyName == "StringCount" && Model.ConnectedSubgenerator != null)
				{
					_isRefreshingInternal = true;
					Model.ConnectedSubgenerator.StringCount = StringCount;
					_isRefreshingInternal = false;
				}
				if (propertyName == "ModulesPerString" && Model.ConnectedSubgenerator != null)
				{
					_isRefreshingInternal = true;
					Model.ConnectedSubgenerator.ModulesPerString = ModulesPerString;
					_isRefreshingInternal = false;
				}
			}
			base.OnPropertyChanged(propertyName);
		}

        protected override void OnModelPropertyChanged(string propertyName)
        {
            // The guard stays set for the whole method, so assignments made here never trigger
            // write-back through OnPropertyChanged.
            _isRefreshingInternal = true;
            if (propertyName == "ConnectedSubgenerator" && Model.ConnectedSubgenerator != null)
            {
                // Both counts being null means no values have been entered yet, so the selection
                // is adopted from the model.
                if (StringCount == null && ModulesPerString == null)
                {
                    var gen = Model.ConnectedSubgenerator.Parent;
                    SelectedGenerator = (GeneratorPresentationAdapter)gen;
                }
                // A non-zero count in the view model wins over the model; otherwise the model
                // value is taken, raised to at least 1, e.g. 0 becomes 1. .Value throws if the
                // model count is null.
                if (StringCount != null && StringCount != 0)
                {
                    Model.ConnectedSubgenerator.StringCount = StringCount;
                }
                else
                {
                    StringCount = Math.Max(Model.ConnectedSubgenerator.StringCount.Value, 1);
                }
                if (ModulesPerString != null && ModulesPerString != 0)
                {
                    Model.ConnectedSubgenerator.ModulesPerString = ModulesPerString;
                }
                else
                {
                    ModulesPerString = Math.Max(Model.ConnectedSubgenerator.ModulesPerString.Value, 1);
                }
            }
            _isRefreshingInternal = false;
            base.OnModelPropertyChanged(propertyName);
        }


		/// <summary>
		/// Called when the generators of the subproject have changed.
		/// </summary>
		private void OnGeneratorsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Added generators are subscribed and removed ones unsubscribed before reloading, so
			// configuration changes are still observed for all current generators.
			if (e.NewItems != null)
			{
				foreach (GeneratorPresentationAdapter generator in e.NewItems)
				{
					generator.PropertyChanged += OnGeneratorPropertyChanged;
				}
			}
			if (e.OldItems != null)
			{
				foreach (GeneratorPresentationAdapter generator in e.OldItems)
				{
					generator.PropertyChanged -= OnGeneratorPropertyChanged;
				}
			}
			LoadSelectableGenerators();
		}

		private void OnGeneratorPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsConfigured")
			{
				LoadSelectableGenerators();
			}
		}

		/// <summary>
		/// All events will be lost.
		/// </summary>
		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				// Set before unsubscribing, so clearing the list raises no write-back into the
				// model.
				_isRefreshingInternal = true;
				_subproject.Generators.CollectionChanged -= OnGeneratorsChanged;
				UnregisterDefinedGenerators();
				_subproject = null;
			}
			base.Dispose(isDisposing);
		}
	}
}

using System;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using BraveVex.Workbench.ProjectComponents;
using System.ComponentModel;

namespace BraveVex.Workbench.StateObservers
{
  /// <summary>
  /// Utility class which observes the state of the given <see cref="GeneratorItem"/>
  /// and its associated configuration. 
  /// </summary>
  public class GeneratorStateObserver : IDisposable
  {
    private GeneratorItem observedViewModel;
    private ProjectPresentationAdapter project;
    private GeneratorPresentationAdapter generator;

    /// <summary>
    /// Triggers when the state of the observed view model changes.
    /// </summary>
    public event Action<GeneratorViewState> StateChanged;

    /// <summary>
    /// Initializes the observer with a given view model.
    /// </summary>
    /// <param name="viewModel"></param>
    public GeneratorStateObserver(GeneratorItem viewModel)
    {
      this.observedViewModel = viewModel;

      observedViewModel.PropertyChanged += OnObservedViewModelPropertyChanged;

      this.generator = observedViewModel.Model;
      this.generator.PropertyChanged +=  GeneratorPropertyChanged;

      // The generator's grandparent is expected to be the project; the cast throws
      // InvalidCastException otherwise and a null parent throws before any handler is hooked to
      // the project.
      this.project = ((ProjectPresentationAdapter)observedViewModel.Model.Parent.Parent);
      this.project.PropertyChanged += ProjectPropertyChanged;
    }

    /// <summary>
    /// Handle the change event on the view model to which we listen.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnObservedViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only these three property names (manufacturer, location, PV module) feed into GetState, so
      // other changes are ignored.
      if (e.PropertyName == "SelectedManufacturerId")
      {
        HandleGeneratorChanged();
      }
    }

    /// <summary>
    /// Handle the change event on the selected location.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ProjectPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "LocationManagedId")
      {
        HandleGeneratorChanged();
      }
    }

    /// <summary>
    /// Handle the change event on the generator.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void GeneratorPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "PvModuleManagedId")
      {
        HandleGeneratorChanged();
      }
    }

    /// <summary>
    /// Forces the check whether to propagate state changes.
    /// </summary>
    public void ForceCheck()
    {
      // Lets callers get an event without a property change, for example right after subscribing
      // to StateChanged.
      HandleGeneratorChanged();
    }

    /// <summary>
    /// Handles the change on the observed generator view model.
    /// </summary>
    private void HandleGeneratorChanged()
    {
      // The new state is compared with the view model's stored GeneratorState, so the event fires
      // only when the computed state differs from what the view model currently holds; this
      // observer never updates that stored value itself.
      var newState = GetState();
      if (newState != observedViewModel.GeneratorState)
      {
        if (StateChanged != null)
        {
          StateChanged(newState);
        }
      }
    }

    /// <summary>
    /// The checks run in a fixed order, location first, then manufacturer, then PV module, so only
    /// the first missing step is reported; a generator missing both location and module reports
    /// NoLocationSelected.
    /// </summary>
    private GeneratorViewState GetState()
    {
      // The project is looked up again here through the generator's grandparent rather than from
      // the cached field, so the cast fails if the generator does not sit two levels below a
      // ProjectPresentationAdapter.
      ProjectPresentationAdapter project = ((ProjectPresentationAdapter)observedViewModel.Model.Parent.Parent);
      long? projectLocation = project.LocationManagedId;

      if (!projectLocation.HasValue)
      {
        return GeneratorViewState.Gen1;
      }

      Guid? selectedGenManufacturerId = this.observedViewModel.SelectedManufacturerId;
      if (!selectedGenManufacturerId.HasValue)
      {
        return GeneratorViewState.Gen2;
      }

      long? selectedPvModuleId = observedViewModel.Model.PvModuleManagedId;
      if (!selectedPvModuleId.HasValue)
      {
        return GeneratorViewState.Gen3;
      }

      return GeneratorViewState.Gen4;
    }

    /// <summary>
    /// Disposes the observer and removes all event handlers.
    /// </summary>
    public void Dispose()
    {
      // Handlers are removed from the same instances they were added to in the constructor, so the
      // generator and project must not be replaced between construction and disposal.
      generator.PropertyChanged -= GeneratorPropertyChanged;

      project.PropertyChanged -= ProjectPropertyChanged;

      observedViewModel.PropertyChanged -= OnObservedViewModelPropertyChanged;
      // Calling Dispose twice throws, because the view model reference is cleared here and
      // dereferenced on the next call.
      observedViewModel = null;
    }
  }
}

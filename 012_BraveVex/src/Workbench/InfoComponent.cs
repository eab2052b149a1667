using System.ComponentModel;
using System.Linq.Expressions;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using BraveVex.Workbench.ProjectComponents;

namespace BraveVex.Workbench
{
  /// <summary>
  /// Component which handles and displays general information about various
  /// aspects of the design.
  /// </summary>
  public class InfoComponent : WorkbenchModel<ProjectPresentationAdapter>
  {
    private SubprojectItem _selectedSubproject;

    private SubinstallationPresentationAdapter selectedSubinstallation;

    /// <summary>
    /// Gets or sets the selected subinstallation. 
    /// </summary>
    public SubinstallationPresentationAdapter SelectedSubinstallation
    {
      get
      {
        return selectedSubinstallation;
      }
      set
      {
        selectedSubinstallation = value;
        OnPropertyChanged(() => SelectedSubinstallation);
      }
    }

    /// <summary>
    /// Ctor
    /// </summary>
    public InfoComponent(ProjectPresentationAdapter model, IWorkbenchModel parent) 
      : base(model, parent)
    {

    }

    /// <summary>
    /// Handles the event that another subproject has been selected.
    /// </summary>
    private void RegisterSubproject(SubprojectItem subproject)
    {
      // A repeated selection of the same subproject is ignored, so its handlers are not attached
      // twice and its subinstallation is not registered again.
      if (subproject != _selectedSubproject)
      {
        // The subproject must be stored and subscribed before its subinstallation is registered,
        // so a later SelectedSubinstallation change is caught by OnSubprojectPropertyChanged.
        SetSelectedSubproject(subproject);
        if (_selectedSubproject != null)
        {
          RegisterSubinstallation(subproject.SelectedSubinstallation);
        }
        else
        {
          RegisterSubinstallation(null);
        }
      }  
    }

    /// <summary>
    /// Sets the currently selected subproject.
    /// </summary>
    private void SetSelectedSubproject(SubprojectItem subproject)
    {
      if (_selectedSubproject != null)
      {
        _selectedSubproject.PropertyChanged -= OnSubprojectPropertyChanged;
      }

      _selectedSubproject = subproject;
      
      if(_selectedSubproject != null)
      {
        _selectedSubproject.PropertyChanged += OnSubprojectPropertyChanged;
      }
    }

    /// <summary>
    /// Handles the event that another subinstallation has been selected.
    /// </summary>
    private void RegisterSubinstallation(SubinstallationItem subinstallation)
    {
      SubinstallationPresentationAdapter selectedInstallation = null;
  
      if ((subinstallation != null) && (subinstallation.Model != null))
      {
        selectedInstallation = subinstallation.Model;
      }

      // Setting the subinstallation only when it differs keeps its handler from being attached
      // twice.
      if (selectedInstallation != SelectedSubinstallation)
      {
        SetSelectedSubinstallation(selectedInstallation);
      }
    }


    /// <summary>
    /// Sets the currently selected subinstallation.
    /// </summary>
    private void SetSelectedSubinstallation(SubinstallationPresentationAdapter subinstallation)
    {
      
      // The handler is removed from the old instance before the property is reassigned; after that
      // the old instance can no longer be reached.
      if(SelectedSubinstallation != null)
      {
        SelectedSubinstallation.PropertyChanged -= OnSubinstallationPropertyChanged;
      }

      SelectedSubinstallation = subinstallation;
      
      if(SelectedSubinstallation != null)
      {
        SelectedSubinstallation.PropertyChanged += OnSubinstallationPropertyChanged;
      }
    }
    
    /// <summary>
    /// Handles the selection of another workbench item and registers the related subproject.
    /// </summary>
    /// <param name="selectedItem">The selected item</param>
    public override void HandleSelectionChange(IWorkbenchModel selectedItem)
    {
      // Each type check is separate and does not exit early; a root selection clears both the
      // subproject and the subinstallation.
      if (selectedItem is ProjectRootItem)
      {
        RegisterSubproject(null);
      }

      if (selectedItem is SubprojectItem)
      {
        RegisterSubproject((SubprojectItem)selectedItem);
      }
      
      if(selectedItem is GeneratorItem)
      {
        // Generators and subinstallations are expected to sit directly under a subproject and MPP
        // trackers two levels below; any other parent type makes the cast throw.
        RegisterSubproject((SubprojectItem)selectedItem.Parent);
      }

      if (selectedItem is SubinstallationItem)
      {
        RegisterSubproject((SubprojectItem)selectedItem.Parent);
      }

      if (selectedItem is MPPTrackerItem)
      {
        RegisterSubproject((SubprojectItem)selectedItem.Parent.Parent);
      }

      base.HandleSelectionChange(selectedItem);
    }

    /// <summary>
    /// Handles change events on the view model to which we listen.
    /// </summary>
    private void OnSubprojectPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "SelectedSubinstallation")
      {
        // The handler is attached only to _selectedSubproject, so the sender is always the stored
        // subproject.
        RegisterSubinstallation(_selectedSubproject.SelectedSubinstallation);
      }
    }

    /// <summary>
    /// Handles change events on the selected subinstallation.
    /// </summary>
    private void OnSubinstallationPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      OnSelectedSubinstallationChanged(e.PropertyName);
    }

    /// <summary>
    /// Is called to notify derived components or view models that the currently selected
    /// subinstallation has a property change.
    /// </summary>
    /// <param name="propertyName"></param>
    protected virtual void OnSelectedSubinstallationChanged(string propertyName)
    {
    }

    /// <summary>
    /// Both handlers are removed only for explicit disposal; the selection fields keep their
    /// references.
    /// </summary>
    protected override void Dispose(bool isDisposing)
    {
      if(isDisposing)
      {
        if (SelectedSubinstallation != null)
        {
          SelectedSubinstallation.PropertyChanged -= OnSubinstallationPropertyChanged;
        }

        if (_selectedSubproject != null)
        {
          _selectedSubproject.PropertyChanged -= OnSubprojectPropertyChanged;          
        }
      }

      base.Dispose(isDisposing);
    }
  }
}

/*
 * Workbench model that shows a project's results as a matrix and ties the messages-overview switch
 * to user settings. A MatrixBuilder, given four result fields and started in the constructor,
 * produces the grid source. This class copies that source into its own MatrixGridSource whenever
 * the builder reports the property changed. The SelectProjectResults command lets the user pick
 * other fields through a dialog. ShowMessagesOverview is read from user settings on construction
 * and saved back on later changes.
 */
using System.Collections.Generic;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.Commands;
using BraveVex.Templates;
using BraveVex.UserControls.MatrixGrid;
using System.ComponentModel;
using BraveVex.Workbench.SpecialComponents.ProjectResultsMatrix;

namespace BraveVex.Workbench.SpecialComponents
{
  public class ProjectResults : WorkbenchModel<ProjectPresentationAdapter>
  {
    #region fields

    private MatrixBuilder _matrixBuilder;

    #endregion

    /// <summary>
    /// True only while SetMessageOverviewVisibility loads the stored setting, so the
    /// OnPropertyChanged override does not save back the value it just read.
    /// </summary>
    private bool _isRefreshingInternal = false;

    #region Properties

    #region MatrixGridSource

    private IMatrixGridSource matrixGridSource;
    public IMatrixGridSource MatrixGridSource
    {
      get 
      {
        return matrixGridSource;
      }
      set
      {
        matrixGridSource = value;
        OnPropertyChanged(() => MatrixGridSource);
      }
    }

    #endregion  
    
    #region ShowMessagesOverview

    private bool showMessagesOverview;
    public bool ShowMessagesOverview
    {
      get 
      { 
        return showMessagesOverview; 
      }
      set
      {
        showMessagesOverview = value;  
        OnPropertyChanged(() => ShowMessagesOverview);
      }
    }

    #endregion

    #endregion
    #region Constructors

    public ProjectResults(ProjectPresentationAdapter model, IWorkbenchModel parent)
      : base(model, parent)
    {
      List<ResultFields> resultFields = new List<ResultFields>() {ResultFields.ACNominalPower, ResultFields.YearlyEnergyYield, ResultFields.ConsumptionRatio, ResultFields.SelfConsumption};
      SetMessageOverviewVisibility();

      _matrixBuilder = new MatrixBuilder(Model);
      _matrixBuilder.ApplicableResultFields = resultFields;
      // The field list and handler are set before Start, so a MatrixGridSource change raised
      // during Start is already caught.
      _matrixBuilder.PropertyChanged += OnMatrixChanged;
      _matrixBuilder.Start();
    }

    #endregion

    #region Methods

    private void SetMessageOverviewVisibility()
    {
      _isRefreshingInternal = true;
      ShowMessagesOverview = BusinessAccess.UserSettingsFacade.GetUserSetting().ShowMessagesOverview;
      _isRefreshingInternal = false;
    }

    private void UpdateMessageOverviewVisibility()
    {
      UserSettingsPresentationAdapter userSettings = BusinessAccess.UserSettingsFacade.GetUserSetting();
      userSettings.ShowMessagesOverview = ShowMessagesOverview;
      userSettings.Commit();
      BusinessAccess.UserSettingsFacade.SaveUserSetting(userSettings);
    }

    protected override void SetCommands(ICommandHandler commandHandler)
    {
      commandHandler.Register(WorkbenchCommands.SelectProjectResults, SelectProjectResults);
      base.SetCommands(commandHandler);
    }

    void SelectProjectResults()
    {
      ConfigureResultsDialog dialog = new ConfigureResultsDialog();
      // The new selection is applied only when the dialog raises OkEvent; before showing, the
      // dialog is ticked with the current fields.
      dialog.OkEvent += (s, e) => _matrixBuilder.ApplicableResultFields = dialog.GetSelection();
      dialog.CheckResults(_matrixBuilder.ApplicableResultFields);
      dialog.ShowDialog();
    }

    void OnMatrixChanged(object sender, PropertyChangedEventArgs e)
    {
      // Matches the builder's property name as a string; other builder property changes are
      // ignored.
      if (e.PropertyName == "MatrixGridSource")
        MatrixGridSource = _matrixBuilder.MatrixGridSource;
    }

    /// <summary>
    /// Saves ShowMessagesOverview to user settings before passing the notification on, except while
    /// the initial value is being loaded.
    /// </summary>
    protected override void OnPropertyChanged(string propertyName)
    {
      if (propertyName == "ShowMessagesOverview" && !_isRefreshingInternal)
      {
        UpdateMessageOverviewVisibility();
      }
      base.OnPropertyChanged(propertyName);
    }

    #endregion
  }
}

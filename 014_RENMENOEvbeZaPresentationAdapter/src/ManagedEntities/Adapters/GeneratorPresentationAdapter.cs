/*
 * Holds the bindable view state of one generator: module reference and counts, orientation,
 * installation, cell temperatures, peak power, configuration state and evaluation messages.
 * AdditionalInitialization builds the subgenerator collection and the measured-value containers
 * that the direction summary later reads, so it has to run before that summary is built. Each
 * setter stores its value and raises a change notification, and the OnPropertyChanged override
 * rebuilds the derived installation name and direction summary when their inputs change. Translate
 * refreshes the translated labels, the summary, the installation name and the panel-view messages,
 * in the order the summary needs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;
using ModuleType = RENMENO.EvbeZa.Domain.ProjectEntities.ModuleType;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
  [Serializable]
  public class GeneratorPresentationAdapter : AbstractSingleEntityPresentationAdapter<GeneratorPresentationAdapter>
  {
    private long? pvModuleManagedId;
    private ModuleTypePresentationAdapter pvModule;
    /// <summary>
    /// Backs ParentManagedId.
    /// </summary>
    private long? subprojectManagedId;
    private string name;
    private int? moduleCount;
    private int? usedModules;
    private int? modulesLeft;
    private double? peakPower;
    private bool isSizedByPeakPower;
    private bool isConfigured;
    /// <summary>
    /// Raw evaluation results; ResultViewEvaluationMessages holds the translated panel-view subset
    /// built from them.
    /// </summary>
    private NotifyingArrayList<EvaluationMessage> evaluationMessages;
    private IProjectItemStateContainer generatorState;
    private string inclinationLabel;
    private string azimuthLabel;
    private string installationTypeName;
    /// <summary>
    /// Assigned only by SetDirectionSummaryText, since its setter is private.
    /// </summary>
    private string directionSummaryStringLabel;

    public GeneratorPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
      : base(managedId, releaseCallback, factory)
    {
    }

    protected override void AdditionalInitialization()
    {
      AddNoPostActionRequiringProperty(x => x.Name);

      ConnectManagedIdToPresentationAdapter(x => x.PvModuleManagedId, x => x.PvModule, true);

      Subgenerators = CreateCollection<SubgeneratorPresentationAdapter, Generator>(x => x.Subgenerators);
      // The handler is attached only after the collection exists, so items it already holds when
      // created are never broadcast.
      Subgenerators.CollectionChanged += OnSubgeneratorsCollectionChanged;

      // As a .NET custom numeric format, "#0" gives whole numbers with no decimals; for example,
      // 24.6 formats as "25".
      TempCellDesignMeasuredValue = new TemperatureValueContainer { FormatString = "#0" };
      MeasuredValuesManager.RegisterMeasuredValue(x => x.TempCellDesign, TempCellDesignMeasuredValue);
      TempCellMinMeasuredValue = new TemperatureValueContainer { FormatString = "#0" };
      MeasuredValuesManager.RegisterMeasuredValue(x => x.TempCellMin, TempCellMinMeasuredValue);
      TempCellMaxMeasuredValue = new TemperatureValueContainer { FormatString = "#0" };
      MeasuredValuesManager.RegisterMeasuredValue(x => x.TempCellMax, TempCellMaxMeasuredValue);
      PeakPowerMeasuredValue = new AdjustedPeakPowerValueContainer();
      MeasuredValuesManager.RegisterMeasuredValue(x => x.PeakPower, PeakPowerMeasuredValue);
      // SetDirectionSummaryText reads these two containers through FullString, not the raw Azimuth
      // and Inclination values.
      AzimuthMeasuredValue = new AngleValueContainer();
      MeasuredValuesManager.RegisterMeasuredValue(x => x.Azimuth, AzimuthMeasuredValue);
      InclinationMeasuredValue = new AngleValueContainer();
      MeasuredValuesManager.RegisterMeasuredValue(x => x.Inclination, InclinationMeasuredValue);

      // Created once here; RefreshResultViewEvaluationMessages clears and refills this same
      // instance rather than replacing it.
      ResultViewEvaluationMessages = new NotifyingArrayList<string>();
    }

    /// <summary>
    /// Add broadcasts the item as connected (true) and Remove as disconnected (false). Only
    /// NewItems[0] or OldItems[0] is used, so an event carrying several items reports just its
    /// first one. Replace, Move and Reset broadcast nothing.
    /// </summary>
    private void OnSubgeneratorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e.Action == NotifyCollectionChangedAction.Add)
      {
        BroadcastSubgeneratorConnectionChanged((SubgeneratorPresentationAdapter)e.NewItems[0], true);
      }
      else if (e.Action == NotifyCollectionChangedAction.Remove)
      {
        BroadcastSubgeneratorConnectionChanged((SubgeneratorPresentationAdapter)e.OldItems[0], false);
      }
    }

    /// <summary>
    /// The base handling runs first. A change named "Installation" then rebuilds
    /// InstallationTypeName, and any orientation, tracking or label change rebuilds
    /// DirectionSummaryStringLabel. The names are plain strings, so renaming one of these
    /// properties stops its refresh without a compile error.
    /// </summary>
    protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(sender, e);

      if (e.PropertyName == "Installation")
      {
        SetInstallationTypeName();
      }
      else if (e.PropertyName == "Inclination" || e.PropertyName == "Azimuth"
            || e.PropertyName == "TrackingInclination" || e.PropertyName == "TrackingAzimuth"
            || e.PropertyName == "InclinationLabel" || e.PropertyName == "AzimuthLabel")
      {
        SetDirectionSummaryText();
      }
    }

    public long? PvModuleManagedId
    {
      get { return pvModuleManagedId; }
      set
      {
        pvModuleManagedId = value;
        OnPropertyChanged(() => PvModuleManagedId);
      }
    }

    public ModuleTypePresentationAdapter PvModule
    {
      get
      {
        return pvModule;
      }
      set
      {
        pvModule = value;
        OnPropertyChanged(() => PvModule);
      }
    }

    public long? ParentManagedId
    {
      get { return subprojectManagedId; }
      set
      {
        subprojectManagedId = value;
        OnPropertyChanged(() => ParentManagedId);
      }
    }

    public ManagedPresentationAdapterCollection<SubgeneratorPresentationAdapter> Subgenerators { get; private set; }

    public string Name
    {
      get { return name; }
      set
      {
        name = value;
        OnPropertyChanged(() => Name);
      }
    }

    /// <summary>
    /// Private auto-properties like this one act as the backing stores for the public notifying
    /// properties next to them.
    /// </summary>
    private double? inclination { get; set; }

    public double? Inclination
    {
      get { return inclination; }
      set
      {
        inclination = value;
        OnPropertyChanged(() => Inclination);
      }
    }

    public AngleValueContainer InclinationMeasuredValue { get; private set; }

    private double? azimuth { get; set; }

    public double? Azimuth
    {
      get { return azimuth; }
      set
      {
        azimuth = value;
        OnPropertyChanged(() => Azimuth);
      }
    }

    public AngleValueContainer AzimuthMeasuredValue { get; private set; }

    private bool trackingAzimuth { get; set; }

    public bool TrackingAzimuth
    {
      get { return trackingAzimuth; }
      set
      {
        trackingAzimuth = value;
        OnPropertyChanged(() => TrackingAzimuth);
      }
    }

    private SDPvInstallation installation { get; set; }

    public SDPvInstallation Installation
    {
      get { return installation; }
      set
      {
        installation = value;
        OnPropertyChanged(() => Installation);
      }
    }

    private bool trackingInclination { get; set; }

    public bool TrackingInclination
    {
      get { return trackingInclination; }
      set
      {
        trackingInclination = value;
        // The summary is rebuilt directly here, before notifying. TrackingAzimuth has no such call
        // and relies only on "TrackingAzimuth" being handled in the OnPropertyChanged override.
        SetDirectionSummaryText();
        OnPropertyChanged(() => TrackingInclination);
      }
    }

    private double? tempCellDesign { get; set; }

    public double? TempCellDesign
    {
      get { return tempCellDesign; }
      set
      {
        tempCellDesign = value;
        OnPropertyChanged(() => TempCellDesign);
      }
    }

    public TemperatureValueContainer TempCellDesignMeasuredValue { get; private set; }

    private double? tempCellMin { get; set; }

    public double? TempCellMin
    {
      get { return tempCellMin; }
      set
      {
        tempCellMin = value;
        OnPropertyChanged(() => TempCellMin);
      }
    }

    public TemperatureValueContainer TempCellMinMeasuredValue { get; private set; }
    public TemperatureValueContainer TempCellMinRoundedValue { get; private set; }

    private double? tempCellMax { get; set; }

    public double? TempCellMax
    {
      get { return tempCellMax; }
      set
      {
        tempCellMax = value;
        OnPropertyChanged(() => TempCellMax);
      }
    }

    public TemperatureValueContainer TempCellMaxMeasuredValue { get; private set; }
    public TemperatureValueContainer TempCellMaxRoundedValue { get; private set; }

    private int? moduleProposal { get; set; }

    public int? ModuleProposal
    {
      get { return moduleProposal; }
      set
      {
        moduleProposal = value;
        OnPropertyChanged(() => ModuleProposal);
      }
    }

    public int? ModuleCount
    {
      get
      {
        return moduleCount;
      }
      set
      {
        moduleCount = value;
        OnPropertyChanged(() => ModuleCount);
      }
    }

    public int? UsedModules
    {
      get
      {
        return usedModules;
      }
      set
      {
        usedModules = value;
        OnPropertyChanged(() => UsedModules);
      }
    }

    public int? ModulesLeft
    {
      get
      {
        return modulesLeft;
      }
      set
      {
        modulesLeft = value;
        OnPropertyChanged(() => ModulesLeft);
      }
    }

    public double? PeakPower
    {
      get
      {
        return peakPower;
      }
      set
      {
        peakPower = value;
        OnPropertyChanged(() => PeakPower);
      }
    }

    public AdjustedPeakPowerValueContainer PeakPowerMeasuredValue { get; private set; }

    public bool IsSizedByPeakPower
    {
      get
      {
        return isSizedByPeakPower;
      }
      set
      {
        isSizedByPeakPower = value;
        OnPropertyChanged(() => IsSizedByPeakPower);
      }
    }

    public bool IsConfigured
    {
      get
      {
        return isConfigured;
      }
      set
      {
        isConfigured = value;
        OnPropertyChanged(() => IsConfigured);
      }
    }

    public NotifyingArrayList<EvaluationMessage> EvaluationMessages
    {
      get
      {
        return evaluationMessages;
      }
      set
      {
        // The order matters. The panel-view list is rebuilt first, so the parent subproject's
        // CheckResultViewEvaluationMessages sees the new strings, and both notifications are
        // raised last. The parent is consulted only when it is a SubprojectPresentationAdapter;
        // the is test alone already excludes null.
        evaluationMessages = value;
        RefreshResultViewEvaluationMessages();
        if (Parent != null && Parent is SubprojectPresentationAdapter)
        {
          (Parent as SubprojectPresentationAdapter).CheckResultViewEvaluationMessages();
        }
        OnPropertyChanged(() => EvaluationMessages);
        OnPropertyChanged(() => ResultViewEvaluationMessages);
      }
    }

    /// <summary>
    /// Translated, panel-view-only copy of EvaluationMessages, rebuilt on every EvaluationMessages
    /// assignment and on Translate.
    /// </summary>
    public NotifyingArrayList<string> ResultViewEvaluationMessages { get; set; }

    public IProjectItemStateContainer GeneratorState
    {
      get
      {
        return generatorState;
      }
      set
      {
        generatorState = value;
        OnPropertyChanged(() => GeneratorState);
      }
    }

    /// <summary>
    /// Set only by Translate. Until then it is null, and string.Format renders its slot in the
    /// summary as empty text.
    /// </summary>
    public string InclinationLabel
    {
      get
      {
        return inclinationLabel;
      }
      private set
      {
        inclinationLabel = value;
        OnPropertyChanged(() => InclinationLabel);
      }
    }

    public string AzimuthLabel
    {
      get
      {
        return azimuthLabel;
      }
      private set
      {
        azimuthLabel = value;
        OnPropertyChanged(() => AzimuthLabel);
      }
    }

    public string InstallationTypeName
    {
      get
      {
        return installationTypeName;
      }
      private set
      {
        installationTypeName = value;
        OnPropertyChanged(() => InstallationTypeName);
      }
    }

    public string DirectionSummaryStringLabel
    {
      get
      {
        return directionSummaryStringLabel;
      }
      private set
      {
        directionSummaryStringLabel = value;
        OnPropertyChanged(() => DirectionSummaryStringLabel);
      }
    }

    /// <summary>
    /// The labels are translated before SetDirectionSummaryText because the summary embeds them.
    /// The installation name and panel-view messages are then translated again through
    /// TranslationManager.
    /// </summary>
    public override void Translate()
    {
      base.Translate();
      InclinationLabel = TranslationManager.TranslateString("lblPVNeigungswinkelText");
      AzimuthLabel = TranslationManager.TranslateString("lblPVAzimutwinkelText");
      SetDirectionSummaryText();
      SetInstallationTypeName();
      RefreshResultViewEvaluationMessages();
    }

    /// <summary>
    /// Rebuilds the list in place: it clears it, keeps only messages whose Display contains
    /// DisplayType.PanelView, and adds each one's Key formatted with its Values. For example, three
    /// messages of which two target the panel view leave exactly two strings, in their original
    /// order.
    /// </summary>
    private void RefreshResultViewEvaluationMessages()
    {
      ResultViewEvaluationMessages.Clear();
      var errorMessages = EvaluationMessages.Where(x => x.Display.Contains(DisplayType.PanelView));
      foreach (var message in errorMessages)
      {
        var translated = TranslationManager.TranslateFormatted(message.Key, message.Values);
        ResultViewEvaluationMessages.Add(translated);
      }
    }

    /// <summary>
    /// Produces "&lt;AzimuthLabel&gt;: &lt;azimuth&gt;; &lt;InclinationLabel&gt;:
    /// &lt;inclination&gt;". Each value is its container's FullString or, when that axis is
    /// tracked, the translated tracking text. inclinationValueString carries the azimuth part and
    /// azimuthValueString the inclination part. For example, azimuth not tracked and inclination
    /// tracked gives "&lt;AzimuthLabel&gt;: &lt;azimuth FullString&gt;; &lt;InclinationLabel&gt;:
    /// &lt;tracking text&gt;".
    /// </summary>
    private void SetDirectionSummaryText()
    {
      string trackingText = TranslationManager.TranslateString("lblPVNachgeführtText");

      string inclinationValueString = trackingAzimuth
                                        ? trackingText
                                        : AzimuthMeasuredValue.FullString;
      string azimuthValueString = trackingInclination
                                    ? trackingText
                                    : InclinationMeasuredValue.FullString;

      DirectionSummaryStringLabel = string.Format("{0}: {1}; ", AzimuthLabel, inclinationValueString)
                                  + string.Format("{0}: {1}", InclinationLabel, azimuthValueString);
    }

    /// <summary>
    /// Translates the Installation value itself into its display name; this runs on an Installation
    /// change and on Translate.
    /// </summary>
    private void SetInstallationTypeName()
    {
      InstallationTypeName = TranslationManager.TranslateObject(Installation);
    }
  }
}

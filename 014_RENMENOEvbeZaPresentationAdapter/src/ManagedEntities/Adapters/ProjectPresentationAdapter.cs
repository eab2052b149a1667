/*
 * Exposes a project and its calculated results to the user interface as one bindable object. Each
 * value sits in a private field behind a property whose setter stores it and raises a change
 * notification. The AdditionalInitialization override does the wiring: it pairs each foreign-key
 * id with its adapter property, builds Subprojects from the project's Subprojects, and creates and
 * registers a unit-aware value container for each numeric quantity. Evaluation messages flow from
 * EvaluationMessages into the translated ResultViewEvaluationMessages list, which Translate
 * rebuilds and whose totals include the non-virtual subprojects. The property-changed override
 * keeps the derived grid voltage string in step with its inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.Domain;
using RENMENO.EvbeZa.Common;
using System.Collections;
using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;


namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    /// <summary>
    /// Apart from the evaluation message handling, the subinstallation check and the grid voltage
    /// string, every member stores a value. The type argument is the class itself, and the lambdas
    /// passed to the base helpers, such as x =&gt; x.Name, are written against this type.
    /// </summary>
    public class ProjectPresentationAdapter : AbstractSingleEntityPresentationAdapter<ProjectPresentationAdapter>, IDisposable
    {

        #region Properties

            #region From Project
        // Subprojects
        public ManagedPresentationAdapterCollection<SubprojectPresentationAdapter> Subprojects { get; set; }
        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // Stores the value without comparing it to the old one, so assigning an unchanged
                // value still raises the notification; the same holds for every setter written out
                // in this class.
                name = value;
                OnPropertyChanged(() => Name);
            }
        }
        private string projectNumber;
        public string ProjectNumber
        {
            get
            {
                return projectNumber;
            }
            set
            {
                projectNumber = value;
                OnPropertyChanged(() => ProjectNumber);
            }
        }
        /// <summary>
        /// Customer and Comment are plain text values; unlike Name and ProjectNumber they are not
        /// registered in AdditionalInitialization as needing no post action.
        /// </summary>
        private string customer;
        public string Customer
        {
            get
            {
                return customer;
            }
            set
            {
                customer = value;
                OnPropertyChanged(() => Customer);
            }
        }
        private string comment;
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
                OnPropertyChanged(() => Comment);
            }
        }
        // Region
        private long? regionManagedId;
        /// <summary>
        /// The id and the Region adapter are two separate properties, and AdditionalInitialization
        /// connects RegionManagedId to Region as a required pair. Null means no region id is
        /// stored.
        /// </summary>
        public long? RegionManagedId
        {
            get
            {
                return regionManagedId;
            }
            set
            {
                regionManagedId = value;
                OnPropertyChanged(() => RegionManagedId);
            }
        }
        /// <summary>
        /// The setter only stores the adapter and announces it; it does not touch RegionManagedId
        /// itself.
        /// </summary>
        private RegionPresentationAdapter region;
        public RegionPresentationAdapter Region
        {
            get
            {
                return region;
            }
            set
            {
                region = value;
                OnPropertyChanged(() => Region);
            }
        }
        // Country
        private long? countryManagedId;
        /// <summary>
        /// Same id and adapter pattern as Region; Country is the first pair connected in
        /// AdditionalInitialization.
        /// </summary>
        public long? CountryManagedId
        {
            get
            {
                return countryManagedId;
            }
            set
            {
                countryManagedId = value;
                OnPropertyChanged(() => CountryManagedId);
            }
        }
        private CountryPresentationAdapter country;
        public CountryPresentationAdapter Country
        {
            get
            {
                return country;
            }
            set
            {
                country = value;
                OnPropertyChanged(() => Country);
            }
        }
        // Location
        private long? locationManagedId;
        public long? LocationManagedId
        {
            get
            {
                return locationManagedId;
            }
            set
            {
                locationManagedId = value;
                OnPropertyChanged(() => LocationManagedId);
            }
        }
        private LocationPresentationAdapter location;
        public LocationPresentationAdapter Location
        {
            get
            {
                return location;
            }
            set
            {
                location = value;
                OnPropertyChanged(() => Location);
            }
        }
        // PowerGrid
        private long? powerGridManagedId;
        /// <summary>
        /// The adapter side of this pair, PowerGrid, also decides GridVoltageFullString: while
        /// PowerGrid is null that string is ---.
        /// </summary>
        public long? PowerGridManagedId
        {
            get
            {
                return powerGridManagedId;
            }
            set
            {
                powerGridManagedId = value;
                OnPropertyChanged(() => PowerGridManagedId);
            }
        }
        /// <summary>
        /// Setting this raises a PowerGrid notification, which the property-changed override turns
        /// into a GridVoltageFullString notification.
        /// </summary>
        private PowerGridPresentationAdapter powerGrid;
        public PowerGridPresentationAdapter PowerGrid
        {
            get
            {
                return powerGrid;
            }
            set
            {
                powerGrid = value;
                OnPropertyChanged(() => PowerGrid);
            }
        }
        // GridVoltage
        private double mediumGridVoltage;
        /// <summary>
        /// Non-nullable, unlike most numeric values here, so it holds 0 until set; its container is
        /// editable and starts in KiloVolt.
        /// </summary>
        public double MediumGridVoltage
        {
            get
            {
                return mediumGridVoltage;
            }
            set
            {
                mediumGridVoltage = value;
                OnPropertyChanged(() => MediumGridVoltage);
            }
        }
        /// <summary>
        /// Created and registered in AdditionalInitialization and null before that; the private
        /// setter lets callers read the container but not replace it.
        /// </summary>
        public VoltageValueContainer MediumGridVoltageMeasuredValue { get; private set; }
        // Tolerance
        private double gridVoltageTolerance;
        /// <summary>
        /// A non-nullable percentage input, 0 by default, shown through an editable
        /// PercentageValueContainer.
        /// </summary>
        public double GridVoltageTolerance
        {
            get
            {
                return gridVoltageTolerance;
            }
            set
            {
                gridVoltageTolerance = value;
                OnPropertyChanged(() => GridVoltageTolerance);
            }
        }
        public PercentageValueContainer GridVoltageToleranceMeasuredValue { get; private set; }
        // Port
        private bool demandsTriPhaseLayout;
        /// <summary>
        /// An input flag; the layout actually used is the separate UsesTriPhaseLayout, which this
        /// class never derives from this flag.
        /// </summary>
        public bool DemandsTriPhaseLayout
        {
            get
            {
                return demandsTriPhaseLayout;
            }
            set
            {
                demandsTriPhaseLayout = value;
                OnPropertyChanged(() => DemandsTriPhaseLayout);
            }
        }
        private bool demandsMaxImbalanceLoad;
        /// <summary>
        /// Stored independently of MaxImbalanceLoad; changing the flag neither clears nor requires
        /// the limit.
        /// </summary>
        public bool DemandsMaxImbalanceLoad
        {
            get
            {
                return demandsMaxImbalanceLoad;
            }
            set
            {
                demandsMaxImbalanceLoad = value;
                OnPropertyChanged(() => DemandsMaxImbalanceLoad);
            }
        }
        private Double? maxImbalanceLoad;
        /// <summary>
        /// Nullable limit whose container starts in KiloVA and is then switched to the Watts group
        /// in AdditionalInitialization.
        /// </summary>
        public Double? MaxImbalanceLoad
        {
            get
            {
                return maxImbalanceLoad;
            }
            set
            {
                maxImbalanceLoad = value;
                OnPropertyChanged(() => MaxImbalanceLoad);
            }
        }
        public PowerValueContainer MaxImbalanceLoadMeasuredValue { get; private set; }
        // Reactive Power
        private bool demandsDefaultPowerFactor;
        public bool DemandsDefaultPowerFactor
        {
            get
            {
                return demandsDefaultPowerFactor;
            }
            set
            {
                demandsDefaultPowerFactor = value;
                OnPropertyChanged(() => DemandsDefaultPowerFactor);
            }
        }
        private Double defaultPowerFactor;
        /// <summary>
        /// A plain non-nullable double with no value container, so unlike the other numeric inputs
        /// it is not registered with MeasuredValuesManager; it is stored apart from the
        /// DemandsDefaultPowerFactor flag.
        /// </summary>
        public double DefaultPowerFactor
        {
            get
            {
                return defaultPowerFactor;
            }
            set
            {
                defaultPowerFactor = value;
                OnPropertyChanged(() => DefaultPowerFactor);
            }
        }
        private bool applyEffectivePowerCutoff;
        /// <summary>
        /// Flag stored separately from the MaxEffectivePowerRatio input and from the calculated
        /// EffectivePowerRatio among the results.
        /// </summary>
        public bool ApplyEffectivePowerCutoff
        {
            get
            {
                return applyEffectivePowerCutoff;
            }
            set
            {
                applyEffectivePowerCutoff = value;
                OnPropertyChanged(() => ApplyEffectivePowerCutoff);
            }
        }
        private Double? maxEffectivePowerRatio;
        /// <summary>
        /// Nullable percentage input whose container is passed false, like the other editable input
        /// containers.
        /// </summary>
        public Double? MaxEffectivePowerRatio
        {
            get
            {
                return maxEffectivePowerRatio;
            }
            set
            {
                maxEffectivePowerRatio = value;
                OnPropertyChanged(() => MaxEffectivePowerRatio);
            }
        }
        public PercentageValueContainer MaxEffectivePowerRatioMeasuredValue { get; private set; }
        // Temperatures
        private bool usesLocalTemperatures;
        /// <summary>
        /// Switch stored next to two sets of three temperatures, local and cell; both sets keep
        /// their values whatever this flag holds.
        /// </summary>
        public bool UsesLocalTemperatures
        {
            get
            {
                return usesLocalTemperatures;
            }
            set
            {
                usesLocalTemperatures = value;
                OnPropertyChanged(() => UsesLocalTemperatures);
            }
        }
        // Design Temperature
        private Double? tempLocDesign;
        /// <summary>
        /// Backed by tempLocDesign; the field, the property and the container
        /// TempLocDesignMeasuredValue carry different names, and the container is registered
        /// against LocalDesignTemperature.
        /// </summary>
        public Double? LocalDesignTemperature
        {
            get
            {
                return tempLocDesign;
            }
            set
            {
                tempLocDesign = value;
                OnPropertyChanged(() => LocalDesignTemperature);
            }
        }
        public TemperatureValueContainer TempLocDesignMeasuredValue { get; private set; }
        // Min Temperature
        private Double? tempLocMin;
        public Double? LocalMinimumTemperature
        {
            get
            {
                return tempLocMin;
            }
            set
            {
                tempLocMin = value;
                OnPropertyChanged(() => LocalMinimumTemperature);
            }
        }
        public TemperatureValueContainer TempLocMinMeasuredValue { get; private set; }
        // Max Temperature
        private Double? tempLocMax;
        public Double? LocalMaximumTemperature
        {
            get
            {
                return tempLocMax;
            }
            set
            {
                tempLocMax = value;
                OnPropertyChanged(() => LocalMaximumTemperature);
            }
        }
        public TemperatureValueContainer TempLocMaxMeasuredValue { get; private set; }
        // Design Temperature
        private Double? tempCellDesign;
        /// <summary>
        /// Cell temperatures use the same nullable value plus container layout as the local ones,
        /// and null means no temperature is stored.
        /// </summary>
        public Double? CellDesignTemperature
        {
            get
            {
                return tempCellDesign;
            }
            set
            {
                tempCellDesign = value;
                OnPropertyChanged(() => CellDesignTemperature);
            }
        }
        public TemperatureValueContainer TempCellDesignMeasuredValue { get; private set; }
        // Min Temperature
        private Double? tempCellMin { get; set; }
        public Double? CellMinimumTemperature
        {
            get
            {
                return tempCellMin;
            }
            set
            {
                tempCellMin = value;
                OnPropertyChanged(() => CellMinimumTemperature);
            }
        }
        public TemperatureValueContainer TempCellMinMeasuredValue { get; private set; }
        // Max Temperature
        private Double? tempCellMax;
        public Double? CellMaximumTemperature
        {
            get
            {
                return tempCellMax;
            }
            set
            {
                tempCellMax = value;
                OnPropertyChanged(() => CellMaximumTemperature);
            }
        }
        public TemperatureValueContainer TempCellMaxMeasuredValue { get; private set; }
        // CableCalculation
        private bool calculateDcCableLosses;
        /// <summary>
        /// Input flags for DC and AC loss calculation; the calculated SupportsCableLossesDc and
        /// SupportsCableLossesAc further down are separate properties set from outside.
        /// </summary>
        public bool CalculateDcCableLosses
        {
            get
            {
                return calculateDcCableLosses;
            }
            set
            {
                calculateDcCableLosses = value;
                OnPropertyChanged(() => CalculateDcCableLosses);
            }
        }
        private bool calculateAcCableLosses;
        public bool CalculateAcCableLosses
        {
            get
            {
                return calculateAcCableLosses;
            }
            set
            {
                calculateAcCableLosses = value;
                OnPropertyChanged(() => CalculateAcCableLosses);
            }
        }
        // AC2 Project settings
        private bool hasACSubDistribution;
        /// <summary>
        /// Stored without affecting CableAc2 or the AC2 loss adapters, which keep their values
        /// whether or not this flag is set.
        /// </summary>
        public bool HasACSubDistribution
        {
            get
            {
                return hasACSubDistribution;
            }
            set
            {
                hasACSubDistribution = value;
                OnPropertyChanged(() => HasACSubDistribution);
            }
        }
        private long? cableAC2ManagedId;
        /// <summary>
        /// Id side of the CableAc2 pair; AdditionalInitialization connects the two as required.
        /// </summary>
        public long? CableAc2ManagedId
        {
            get
            {
                return cableAC2ManagedId;
            }
            set
            {
                cableAC2ManagedId = value;
                OnPropertyChanged(() => CableAc2ManagedId);
            }
        }
        private CablePresentationAdapter cableAC2;
        public CablePresentationAdapter CableAc2
        {
            get
            {
                return cableAC2;
            }
            set
            {
                cableAC2 = value;
                OnPropertyChanged(() => CableAc2);
            }
        }
        private long? loadProfileManagedId;
        /// <summary>
        /// Id side of the LoadProfile pair, also connected as required.
        /// </summary>
        public long? LoadProfileManagedId
        {
            get
            {
                return loadProfileManagedId;
            }
            set
            {
                loadProfileManagedId = value;
                OnPropertyChanged(() => LoadProfileManagedId);
            }
        }
        private LoadProfilePresentationAdapter loadProfile;
        public LoadProfilePresentationAdapter LoadProfile
        {
            get
            {
                return loadProfile;
            }
            set
            {
                loadProfile = value;
                OnPropertyChanged(() => LoadProfile);
            }
        }
        //Comsumption
        private double energyConsumption;
        /// <summary>
        /// Non-nullable input, 0 until set, with an editable EnergyValueContainer whose unit is
        /// KiloWatt.
        /// </summary>
        public double EnergyConsumption
        {
            get
            {
                return energyConsumption;
            }
            set
            {
                energyConsumption = value;
                OnPropertyChanged(() => EnergyConsumption);
            }
        }
        public EnergyValueContainer EnergyConsumptionMeasuredValue { get; private set; }
            #endregion


            #region From SelectedOptions
        // SelectedOptions
        private NotifyingArrayList<ResultFields> selectedResultFields;
        /// <summary>
        /// Assigning a new list raises a notification; adding or removing items inside the list
        /// does not go through this setter.
        /// </summary>
        public NotifyingArrayList<ResultFields> SelectedResultFields
        {
            get
            {
                return selectedResultFields;
            }
            set
            {
                selectedResultFields = value;
                OnPropertyChanged(() => SelectedResultFields);
            }
        }
        #endregion

            #region From InverterTypeFilterSettings
        private InverterTypeFilterSettings invFilterSettings;
        /// <summary>
        /// Holds the filter settings object as a whole; changes to its own members do not pass
        /// through this setter.
        /// </summary>
        public InverterTypeFilterSettings InvFilterSettings
        {
            get
            {
                return invFilterSettings;
            }
            set
            {
                invFilterSettings = value;
                OnPropertyChanged(() => InvFilterSettings);
            }
        }
            #endregion

            #region From ApplicableStandards
        // VDE AR4105
        private bool isVDEARN4105Available;
        /// <summary>
        /// Each standard has an availability flag and a usage flag; the setters do not link them,
        /// so UsesVDEARN4105 can be true while IsVDEARN4105Available is false.
        /// </summary>
        public bool IsVDEARN4105Available
        {
            get
            {
                return isVDEARN4105Available;
            }
            set
            {
                isVDEARN4105Available = value;
                OnPropertyChanged(() => IsVDEARN4105Available);
            }
        }
        private bool usesVDEARN4105;
        public bool UsesVDEARN4105
        {
            get
            {

                return usesVDEARN4105;
            }
            set
            {
                usesVDEARN4105 = value;
                OnPropertyChanged(() => UsesVDEARN4105);
            }
        }
        // EEG 2012
        private bool isEEG2012Available;
        /// <summary>
        /// Same availability and usage pair as above, again with no check between the two flags.
        /// </summary>
        public bool IsEEG2012Available
        {
            get
            {
                return isEEG2012Available;
            }
            set
            {
                isEEG2012Available = value;
                OnPropertyChanged(() => IsEEG2012Available);
            }
        }
        private bool usesEEG2012;
        public bool UsesEEG2012
        {
            get
            {

                return usesEEG2012;
            }
            set
            {
                usesEEG2012 = value;
                OnPropertyChanged(() => UsesEEG2012);
            }
        }
            #endregion

            #region From BusinessLogic
        // EvaluationManager
        private NotifyingArrayList<EvaluationMessage> evaluationMessages;
        /// <summary>
        /// Setting the list runs a fixed sequence: the result-view strings are rebuilt, the
        /// aggregate properties are announced, then the list itself and the result-view list are
        /// announced. Changes made inside the existing list without assigning a new one do not pass
        /// here, and apart from Translate nothing else in this class rebuilds the strings.
        /// </summary>
        public NotifyingArrayList<EvaluationMessage> EvaluationMessages
        {
            get { return evaluationMessages; }
            set
            {
                evaluationMessages = value;
                // Must run before the notifications below so that listeners reading
                // ResultViewEvaluationMessages or the counts see the new strings, not the old
                // ones. The value must not be null, because the rebuild queries it.
                RefreshResultViewEvaluationMessages();
                CheckResultViewEvaluationMessages();
                OnPropertyChanged(() => EvaluationMessages);
                // ResultViewEvaluationMessages has an auto setter that raises nothing, so its
                // change is announced here; the list instance stays the same and only its contents
                // are replaced.
                OnPropertyChanged(() => ResultViewEvaluationMessages);
            }
        }
        public NotifyingArrayList<string> ResultViewEvaluationMessages { get; set; }

        /// <summary>
        /// Each non-virtual subproject contributes through its own
        /// AnyChildHasResultViewEvaluationMessages; virtual subprojects are ignored even when they
        /// hold messages.
        /// </summary>
        public bool AnyChildHasResultViewEvaluationMessages
        {
            get
            {
                //Using non shortcut operators for performance reasons
                bool erg = false;

                erg |= (ResultViewEvaluationMessages.Count > 0);
                // Because of the |= form this line is evaluated even when the project itself
                // already has messages; with no subprojects Any returns false and only the
                // project's own count decides.
                erg |= (Subprojects.Where(x => !x.IsVirtual).Any(x => x.AnyChildHasResultViewEvaluationMessages));
                
                return erg;
            }
        }

        /// <summary>
        /// Adds the project's own result-view message count to the counts reported by its
        /// non-virtual subprojects. Example: two own messages, subprojects reporting 1 and 0, and a
        /// virtual subproject reporting 5 give 2 + 1 + 0 = 3.
        /// </summary>
        public int CountForAllResultViewEvaluationMessages
        {
            get
            {
                return ResultViewEvaluationMessages.Count + Subprojects.Where(x => !x.IsVirtual).Sum(x => x.CountForAllResultViewEvaluationMessages);
            }
        }

        /// <summary>
        /// Neither aggregate has a setter, so nothing else announces them. This method raises both
        /// notifications, and the EvaluationMessages setter calls it. Because the totals include
        /// subprojects, they also change when a subproject's messages change, and only a call to
        /// this method announces that.
        /// </summary>
        public void CheckResultViewEvaluationMessages()
        {
            OnPropertyChanged(() => AnyChildHasResultViewEvaluationMessages);
            OnPropertyChanged(() => CountForAllResultViewEvaluationMessages);
        }

        // From DxfExportManager

        private string fileName;
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
                OnPropertyChanged(() => FileName);
            }
        }
            #endregion
        #endregion


        #region Filled by UpdateManager

        private Double? internalGridVoltage;
        /// <summary>
        /// Calculated voltage shown in GridVoltageFullString; its notification, like those of
        /// UsesTriPhaseLayout and PowerGrid, refreshes that string.
        /// </summary>
        public Double? InternalGridVoltage
        {
            get
            {
                return internalGridVoltage;
            }
            set
            {
                internalGridVoltage = value;
                OnPropertyChanged(() => InternalGridVoltage);
            }
        }
        /// <summary>
        /// Read-only adjusted container, constructed with true; GridVoltageFullString formats this
        /// container, not the raw InternalGridVoltage value.
        /// </summary>
        public AdjustedVoltageValueContainer InternalGridVoltageMeasuredValue { get; private set; }
        private bool? requiresSpecificPhaseLayout;
        /// <summary>
        /// Nullable bool with three states: true, false, and null while no value has been set.
        /// </summary>
        public bool? RequiresSpecificPhaseLayout
        {
            get
            {
                return requiresSpecificPhaseLayout;
            }
            set
            {
                requiresSpecificPhaseLayout = value;
                OnPropertyChanged(() => RequiresSpecificPhaseLayout);
            }
        }
        private bool usesTriPhaseLayout;
        /// <summary>
        /// Chooses the 3~ or 1~ prefix in GridVoltageFullString; false, its default, gives 1~.
        /// </summary>
        public bool UsesTriPhaseLayout
        {
            get
            {
                return usesTriPhaseLayout;
            }
            set
            {
                usesTriPhaseLayout = value;
                OnPropertyChanged(() => UsesTriPhaseLayout);
            }
        }
        private Double? imbalanceLoad;
        /// <summary>
        /// Calculated value whose container is switched to the Watts group, the same group as the
        /// MaxImbalanceLoad input container.
        /// </summary>
        public Double? ImbalanceLoad
        {
            get
            {
                return imbalanceLoad;
            }
            set
            {
                imbalanceLoad = value;
                OnPropertyChanged(() => ImbalanceLoad);
            }
        }
        public AdjustedPowerValueContainer ImbalanceLoadMeasuredValue { get; private set; }
        private bool hasImbalanceOverload { get; set; }
        /// <summary>
        /// Set from outside with the other results; this class does not compare ImbalanceLoad with
        /// MaxImbalanceLoad itself.
        /// </summary>
        public bool HasImbalanceOverload
        {
            get
            {
                return hasImbalanceOverload;
            }
            set
            {
                hasImbalanceOverload = value;
                OnPropertyChanged(() => HasImbalanceOverload);
            }
        }
        private Double? phase1Power;
        /// <summary>
        /// One of three per-phase powers, each with its own read-only adjusted container; nothing
        /// here sums them or checks them against NumberOfUsedAcPhases.
        /// </summary>
        public Double? ACPhase1Power
        {
            get
            {
                return phase1Power;
            }
            set
            {
                phase1Power = value;
                OnPropertyChanged(() => ACPhase1Power);
            }
        }
        public AdjustedPowerValueContainer ACPhase1PowerMeasuredValue { get; private set; }
        private Double? phase2Power;
        public Double? ACPhase2Power
        {
            get
            {
                return phase2Power;
            }
            set
            {
                phase2Power = value;
                OnPropertyChanged(() => ACPhase2Power);
            }
        }
        public AdjustedPowerValueContainer ACPhase2PowerMeasuredValue { get; private set; }
        private Double? phase3Power;
        public Double? ACPhase3Power
        {
            get
            {
                return phase3Power;
            }
            set
            {
                phase3Power = value;
                OnPropertyChanged(() => ACPhase3Power);
            }
        }
        public AdjustedPowerValueContainer ACPhase3PowerMeasuredValue { get; private set; }
        private int? numberOfUsedPhases;
        /// <summary>
        /// Backed by numberOfUsedPhases; a nullable int with no value container, so it is not
        /// registered with MeasuredValuesManager.
        /// </summary>
        public int? NumberOfUsedAcPhases
        {
            get
            {
                return numberOfUsedPhases;
            }
            set
            {
                numberOfUsedPhases = value;
                OnPropertyChanged(() => NumberOfUsedAcPhases);
            }
        }
        private Double? effectivePowerRatio;
        /// <summary>
        /// Calculated percentage, stored separately from the MaxEffectivePowerRatio input and never
        /// compared with it here.
        /// </summary>
        public Double? EffectivePowerRatio
        {
            get
            {
                return effectivePowerRatio;
            }
            set
            {
                effectivePowerRatio = value;
                OnPropertyChanged(() => EffectivePowerRatio);
            }
        }
        public PercentageValueContainer EffectivePowerRatioMeasuredValue { get; private set; }
        private int? modulesTotalConnected;
        /// <summary>
        /// Nullable count shown through a read-only NumberValueContainer.
        /// </summary>
        public int? ModulesTotalConnected
        {
            get
            {
                return modulesTotalConnected;
            }
            set
            {
                modulesTotalConnected = value;
                OnPropertyChanged(() => ModulesTotalConnected);
            }
        }
        public NumberValueContainer ModulesTotalConnectedMeasuredValue { get; private set; }
        private Double? connectedPeakPower;
        /// <summary>
        /// Shown through its container with the "p" suffix after the unit text.
        /// </summary>
        public Double? ConnectedPeakPower
        {
            get
            {
                return connectedPeakPower;
            }
            set
            {
                connectedPeakPower = value;
                OnPropertyChanged(() => ConnectedPeakPower);
            }
        }
        public AdjustedPowerValueContainer ConnectedPeakPowerMeasuredValue { get; private set; }
        private int? inverterCount;
        public int? InverterCount
        {
            get
            {
                return inverterCount;
            }
            set
            {
                inverterCount = value;
                OnPropertyChanged(() => InverterCount);
            }
        }
        public NumberValueContainer InverterCountMeasuredValue { get; private set; }
        private Double? nominalACPower;
        /// <summary>
        /// Nominal and effective AC power are kept in separate properties, each with its own
        /// read-only adjusted container, and neither is derived from the other here.
        /// </summary>
        public Double? NominalACPower
        {
            get
            {
                return nominalACPower;
            }
            set
            {
                nominalACPower = value;
                OnPropertyChanged(() => NominalACPower);
            }
        }
        public AdjustedPowerValueContainer NominalACPowerMeasuredValue { get; private set; }
        private Double? effectiveACPower;
        public Double? EffectiveACPower
        {
            get
            {
                return effectiveACPower;
            }
            set
            {
                effectiveACPower = value;
                OnPropertyChanged(() => EffectiveACPower);
            }
        }
        public AdjustedPowerValueContainer EffectiveACPowerMeasuredValue { get; private set; }
        private Double? energyYield;
        /// <summary>
        /// Backed by energyYield; its container is registered with UnitOfMeasure.KiloWatt as an
        /// extra third argument.
        /// </summary>
        public Double? YearlyEnergyYield
        {
            get
            {
                return energyYield;
            }
            set
            {
                energyYield = value;
                OnPropertyChanged(() => YearlyEnergyYield);
            }
        }
        public AdjustedEnergyValueContainer YearlyEnergyYieldMeasuredValue { get; private set; }

        private Double? specEnergyYield;
        /// <summary>
        /// Nullable result shown through its container as a whole number followed by the h/kWp
        /// suffix.
        /// </summary>
        public Double? SpecEnergyYield 
        {
            get
            {
                return specEnergyYield;
            }
            set
            {
                specEnergyYield = value;
                OnPropertyChanged(() => SpecEnergyYield);
            }
        }
        public PowerValueContainer SpecEnergyYieldMeasuredValue { get; private set; }

        private Double? invEffectivness;
        /// <summary>
        /// Backed by invEffectivness, which is spelled differently from the property name.
        /// </summary>
        public Double? InvEffectiveness
        {
            get
            {
                return invEffectivness;
            }
            set
            {
                invEffectivness = value;
                OnPropertyChanged(() => InvEffectiveness);
            }
        }
        public PercentageValueContainer InvEffectivenessMeasuredValue { get; private set; }
        private Double? energyUsability;
        public Double? EnergyUsability
        {
            get
            {
                return energyUsability;
            }
            set
            {
                energyUsability = value;
                OnPropertyChanged(() => EnergyUsability);
            }
        }
        public PercentageValueContainer EnergyUsabilityMeasuredValue { get; private set; }
        private Double? performanceRatio;
        public Double? PerformanceRatio
        {
            get
            {
                return performanceRatio;
            }
            set
            {
                performanceRatio = value;
                OnPropertyChanged(() => PerformanceRatio);
            }
        }
        public PercentageValueContainer PerformanceRatioMeasuredValue { get; private set; }
        private Double? selfConsumption;
        /// <summary>
        /// SelfConsumption, NetworkSupply and GridConsumption use AdjustedEnergyValueContainer,
        /// while their ratios use PercentageValueContainer.
        /// </summary>
        public Double? SelfConsumption
        {
            get
            {
                return selfConsumption;
            }
            set
            {
                selfConsumption = value;
                OnPropertyChanged(() => SelfConsumption);
            }
        }
        public AdjustedEnergyValueContainer SelfConsumptionMeasuredValue { get; private set; }
        private Double? consumptionRatio;
        public Double? ConsumptionRatio
        {
            get
            {
                return consumptionRatio;
            }
            set
            {
                consumptionRatio = value;
                OnPropertyChanged(() => ConsumptionRatio);
            }
        }
        public PercentageValueContainer ConsumptionRatioMeasuredValue { get; private set; }
        // CableLossesAndConnections
        private bool supportsCableLossesDc;
        /// <summary>
        /// Non-nullable flags for DC and AC, whereas the combined SupportsCableLosses below is
        /// nullable and starts as null while both of these start as false.
        /// </summary>
        public bool SupportsCableLossesDc
        {
            get
            {
                return supportsCableLossesDc;
            }
            set
            {
                supportsCableLossesDc = value;
                OnPropertyChanged(() => SupportsCableLossesDc);
            }
        }
        private bool supportsCableLossesAc;
        public bool SupportsCableLossesAc
        {
            get 
            {
                return supportsCableLossesAc;
            }
            set 
            {
                supportsCableLossesAc = value;
                OnPropertyChanged(() => SupportsCableLossesAc);
            }
        }
        private bool? supportsCableLosses;
        /// <summary>
        /// Three states: null until set, then true or false. It is stored independently of the DC
        /// and AC flags above, not computed from them.
        /// </summary>
        public bool? SupportsCableLosses
        {
            get 
            {
                return supportsCableLosses;
            }
            set 
            {
                supportsCableLosses = value;
                OnPropertyChanged(() => SupportsCableLosses);
            }
        }

        // Ac2
        private long? cableLossesAc2ManagedId;
        /// <summary>
        /// The AC2 block holds a loss adapter for the whole run, one for each conductor (L1, L2,
        /// L3, N) and a statistics adapter. Each has its own id property, and all six pairs are
        /// connected as required in AdditionalInitialization.
        /// </summary>
        public long? CableLossesAc2ManagedId
        {
            get
            {
                return cableLossesAc2ManagedId;
            }
            set
            {
                cableLossesAc2ManagedId = value;
                OnPropertyChanged(() => CableLossesAc2ManagedId);
            }
        }
        private CableLossesPresentationAdapter cableLossesAc2;
        public CableLossesPresentationAdapter CableLossesAc2
        {
            get
            {
                return cableLossesAc2;
            }
            set
            {
                cableLossesAc2 = value;
                OnPropertyChanged(() => CableLossesAc2);
            }
        }
        private long? cableLossesAc2L1ManagedId;
        public long? CableLossesAc2L1ManagedId
        {
            get
            {
                return cableLossesAc2L1ManagedId;
            }
            set
            {
                cableLossesAc2L1ManagedId = value;
                OnPropertyChanged(() => CableLossesAc2L1ManagedId);
            }
        }
        private CableLossesPresentationAdapter cableLossesAc2L1;
        public CableLossesPresentationAdapter CableLossesAc2L1
        {
            get
            {
                return cableLossesAc2L1;
            }
            set
            {
                cableLossesAc2L1 = value;
                OnPropertyChanged(() => CableLossesAc2L1);
            }
        }
        private long? cableLossesAc2L2ManagedId;
        public long? CableLossesAc2L2ManagedId
        {
            get
            {
                return cableLossesAc2L2ManagedId;
            }
            set
            {
                cableLossesAc2L2ManagedId = value;
                OnPropertyChanged(() => CableLossesAc2L2ManagedId);
            }
        }
        private CableLossesPresentationAdapter cableLossesAc2L2;
        public CableLossesPresentationAdapter CableLossesAc2L2
        {
            get
            {
                return cableLossesAc2L2;
            }
            set
            {
                cableLossesAc2L2 = value;
                OnPropertyChanged(() => CableLossesAc2L2);
            }
        }
        private long? cableLossesAc2L3ManagedId;
        public long? CableLossesAc2L3ManagedId
        {
            get
            {
                return cableLossesAc2L3ManagedId;
            }
            set
            {
                cableLossesAc2L3ManagedId = value;
                OnPropertyChanged(() => CableLossesAc2L3ManagedId);
            }
        }
        private CableLossesPresentationAdapter cableLossesAc2L3;
        public CableLossesPresentationAdapter CableLossesAc2L3
        {
            get
            {
                return cableLossesAc2L3;
            }
            set
            {
                cableLossesAc2L3 = value;
                OnPropertyChanged(() => CableLossesAc2L3);
            }
        }
        private long? cableLossesAc2NManagedId;
        public long? CableLossesAc2NManagedId
        {
            get
            {
                return cableLossesAc2NManagedId;
            }
            set
            {
                cableLossesAc2NManagedId = value;
                OnPropertyChanged(() => CableLossesAc2NManagedId);
            }
        }
        private CableLossesPresentationAdapter cableLossesAc2N;
        public CableLossesPresentationAdapter CableLossesAc2N
        {
            get
            {
                return cableLossesAc2N;
            }
            set
            {
                cableLossesAc2N = value;
                OnPropertyChanged(() => CableLossesAc2N);
            }
        }
        private long? cableStatisticsAc2ManagedId;
        public long? CableStatisticsAc2ManagedId
        {
            get
            {
                return cableStatisticsAc2ManagedId;
            }
            set
            {
                cableStatisticsAc2ManagedId = value;
                OnPropertyChanged(() => CableStatisticsAc2ManagedId);
            }
        }
        private CableStatisticsPresentationAdapter cableStatisticsAc2;
        public CableStatisticsPresentationAdapter CableStatisticsAc2
        {
            get
            {
                return cableStatisticsAc2;
            }
            set
            {
                cableStatisticsAc2 = value;
                OnPropertyChanged(() => CableStatisticsAc2);
            }
        }
        // Ac1
        private long? cableLossesAc1ManagedId;
        /// <summary>
        /// AC1 has only an overall loss adapter and a statistics adapter, with no per-conductor
        /// losses.
        /// </summary>
        public long? CableLossesAc1ManagedId
        {
            get
            {
                return cableLossesAc1ManagedId;
            }
            set
            {
                cableLossesAc1ManagedId = value;
                OnPropertyChanged(() => CableLossesAc1ManagedId);
            }
        }
        private CableLossesPresentationAdapter cableLossesAc1;
        public CableLossesPresentationAdapter CableLossesAc1
        {
            get
            {
                return cableLossesAc1;
            }
            set
            {
                cableLossesAc1 = value;
                OnPropertyChanged(() => CableLossesAc1);
            }
        }
        private long? cableStatisticsAc1ManagedId;
        public long? CableStatisticsAc1ManagedId
        {
            get
            {
                return cableStatisticsAc1ManagedId;
            }
            set
            {
                cableStatisticsAc1ManagedId = value;
                OnPropertyChanged(() => CableStatisticsAc1ManagedId);
            }
        }
        private CableStatisticsPresentationAdapter cableStatisticsAc1;
        public CableStatisticsPresentationAdapter CableStatisticsAc1
        {
            get
            {
                return cableStatisticsAc1;
            }
            set
            {
                cableStatisticsAc1 = value;
                OnPropertyChanged(() => CableStatisticsAc1);
            }
        }
        // Ac total
        private long? cableLossesAcManagedId;
        /// <summary>
        /// Loss and statistics pair for the AC side as a whole; it is stored next to AC1 and AC2
        /// and not added up from them in this class.
        /// </summary>
        public long? CableLossesAcManagedId
        {
            get
            {
                return cableLossesAcManagedId;
            }
            set
            {
                cableLossesAcManagedId = value;
                OnPropertyChanged(() => CableLossesAcManagedId);
            }
        }
        private CableLossesPresentationAdapter cableLossesAc;
        public CableLossesPresentationAdapter CableLossesAc
        {
            get
            {
                return cableLossesAc;
            }
            set
            {
                cableLossesAc = value;
                OnPropertyChanged(() => CableLossesAc);
            }
        }
        private long? cableStatisticsAcManagedId;
        public long? CableStatisticsAcManagedId
        {
            get
            {
                return cableStatisticsAcManagedId;
            }
            set
            {
                cableStatisticsAcManagedId = value;
                OnPropertyChanged(() => CableStatisticsAcManagedId);
            }
        }
        private CableStatisticsPresentationAdapter cableStatisticsAc;
        public CableStatisticsPresentationAdapter CableStatisticsAc
        {
            get
            {
                return cableStatisticsAc;
            }
            set
            {
                cableStatisticsAc = value;
                OnPropertyChanged(() => CableStatisticsAc);
            }
        }
        // DC
        private long? cableLossesDcManagedId;
        public long? CableLossesDcManagedId
        {
            get
            {
                return cableLossesDcManagedId;
            }
            set
            {
                cableLossesDcManagedId = value;
                OnPropertyChanged(() => CableLossesDcManagedId);
            }
        }
        private CableLossesPresentationAdapter cableLossesDc;
        public CableLossesPresentationAdapter CableLossesDc
        {
            get
            {
                return cableLossesDc;
            }
            set
            {
                cableLossesDc = value;
                OnPropertyChanged(() => CableLossesDc);
            }
        }
        private long? cableStatisticsDcManagedId;
        public long? CableStatisticsDcManagedId
        {
            get
            {
                return cableStatisticsDcManagedId;
            }
            set
            {
                cableStatisticsDcManagedId = value;
                OnPropertyChanged(() => CableStatisticsDcManagedId);
            }
        }
        private CableStatisticsPresentationAdapter cableStatisticsDc;
        public CableStatisticsPresentationAdapter CableStatisticsDc
        {
            get
            {
                return cableStatisticsDc;
            }
            set
            {
                cableStatisticsDc = value;
                OnPropertyChanged(() => CableStatisticsDc);
            }
        }
        // Total
        private long? cableLossesTotalManagedId;
        /// <summary>
        /// Overall loss and statistics pair, stored as given rather than computed from the AC and
        /// DC pairs.
        /// </summary>
        public long? CableLossesTotalManagedId
        {
            get
            {
                return cableLossesTotalManagedId;
            }
            set
            {
                cableLossesTotalManagedId = value;
                OnPropertyChanged(() => CableLossesTotalManagedId);
            }
        }
        private CableLossesPresentationAdapter cableLossesTotal;
        public CableLossesPresentationAdapter CableLossesTotal
        {
            get
            {
                return cableLossesTotal;
            }
            set
            {
                cableLossesTotal = value;
                OnPropertyChanged(() => CableLossesTotal);
            }
        }
        private long? cableStatisticsTotalManagedId;
        public long? CableStatisticsTotalManagedId
        {
            get
            {
                return cableStatisticsTotalManagedId;
            }
            set
            {
                cableStatisticsTotalManagedId = value;
                OnPropertyChanged(() => CableStatisticsTotalManagedId);
            }
        }
        private CableStatisticsPresentationAdapter cableStatisticsTotal;
        public CableStatisticsPresentationAdapter CableStatisticsTotal
        {
            get
            {
                return cableStatisticsTotal;
            }
            set
            {
                cableStatisticsTotal = value;
                OnPropertyChanged(() => CableStatisticsTotal);
            }
        }
        // FromYield
        private long? cableLossesFromYieldManagedId;
        /// <summary>
        /// Only a loss adapter, with no statistics partner, unlike the other cable groups.
        /// </summary>
        public long? CableLossesFromYieldManagedId
        {
            get
            {
                return cableLossesFromYieldManagedId;
            }
            set
            {
                cableLossesFromYieldManagedId = value;
                OnPropertyChanged(() => CableLossesFromYieldManagedId);
            }
        }
        private CableLossesPresentationAdapter cableLossesFromYield;
        public CableLossesPresentationAdapter CableLossesFromYield
        {
            get
            {
                return cableLossesFromYield;
            }
            set
            {
                cableLossesFromYield = value;
                OnPropertyChanged(() => CableLossesFromYield);
            }
        }
        
        // BackdriftConsequences
        private Double? networkSupply;
        /// <summary>
        /// Energy value whose ratio is stored separately in NetworkSupplyRatio; the class does not
        /// compute one from the other.
        /// </summary>
        public Double? NetworkSupply
        {
            get
            {
                return networkSupply;
            }
            set
            {
                networkSupply = value;
                OnPropertyChanged(() => NetworkSupply);
            }
        }
        public AdjustedEnergyValueContainer NetworkSupplyMeasuredValue { get; private set; }
        private Double? networkSupplyRatio;
        public Double? NetworkSupplyRatio
        {
            get
            {
                return networkSupplyRatio;
            }
            set
            {
                networkSupplyRatio = value;
                OnPropertyChanged(() => NetworkSupplyRatio);
            }
        }
        public PercentageValueContainer NetworkSupplyRatioMeasuredValue { get; private set; }
        private Double? gridConsumption;
        /// <summary>
        /// Same value and ratio layout as NetworkSupply, with the ratio kept in
        /// GridConsumptionRatio.
        /// </summary>
        public Double? GridConsumption
        {
            get
            {
                return gridConsumption;
            }
            set
            {
                gridConsumption = value;
                OnPropertyChanged(() => GridConsumption);
            }
        }
        public AdjustedEnergyValueContainer GridConsumptionMeasuredValue { get; private set; }
        private Double? gridConsumptionRatio;
        public Double? GridConsumptionRatio
        {
            get
            {
                return gridConsumptionRatio;
            }
            set
            {
                gridConsumptionRatio = value;
                OnPropertyChanged(() => GridConsumptionRatio);
            }
        }
        public PercentageValueContainer GridConsumptionRatioMeasuredValue { get; private set; }
        #endregion


        #region Others
        private bool isSettingsAreaVisible;
        /// <summary>
        /// View state rather than project data: five area visibility flags, the selected tab and
        /// the name label. None of them has a value container or is connected in
        /// AdditionalInitialization.
        /// </summary>
        public bool IsSettingsAreaVisible
        {
            get { return isSettingsAreaVisible; }
            set
            {
                isSettingsAreaVisible = value;
                OnPropertyChanged(() => IsSettingsAreaVisible);
            }
        }

        private bool isInstallationAreaVisible;
        public bool IsInstallationAreaVisible
        {
            get { return isInstallationAreaVisible; }
            set
            {
                isInstallationAreaVisible = value;
                OnPropertyChanged(() => IsInstallationAreaVisible);
            }
        }

        private bool isCablingAreaVisible;
        public bool IsCablingAreaVisible
        {
            get { return isCablingAreaVisible; }
            set
            {
                isCablingAreaVisible = value;
                OnPropertyChanged(() => IsCablingAreaVisible); ;
            }
        }

        private bool isConsumptionAreaVisible;
        public bool IsConsumptionAreaVisible
        {
            get { return isConsumptionAreaVisible; }
            set
            {
                isConsumptionAreaVisible = value;
                OnPropertyChanged(() => IsConsumptionAreaVisible); ;
            }
        }

        private bool isResultsAreaVisible;
        public bool IsResultsAreaVisible
        {
            get { return isResultsAreaVisible; }
            set
            {
                isResultsAreaVisible = value;
                OnPropertyChanged(() => IsResultsAreaVisible);
            }
        }

        private int selectedProjectTab;
        /// <summary>
        /// Plain int index with no range check; any value is stored and announced.
        /// </summary>
        public int SelectedProjectTab
        {
            get { return selectedProjectTab; }
            set
            {
                selectedProjectTab = value;
                OnPropertyChanged(() => SelectedProjectTab);
            }
        }

        private string nameLabelText;
        public string NameLabelText
        {
            get { return nameLabelText; }
            set
            {
                nameLabelText = value;
                OnPropertyChanged(() => NameLabelText);
            }
        }

        /// <summary>
        /// Computed on each read and never stored. Example: with a PowerGrid set and
        /// UsesTriPhaseLayout true, the result is "3~" followed by the text of
        /// InternalGridVoltageMeasuredValue; with the flag false the prefix is "1~".
        /// </summary>
        public string GridVoltageFullString
        {
            get
            {
                // Only PowerGrid is checked; a null InternalGridVoltage still yields the prefix
                // followed by whatever the container shows when it has no value.
                if (PowerGrid != null)
                {
                    // string.Format converts the container with its own string conversion, so the
                    // number and unit formatting come from the container.
                    return UsesTriPhaseLayout ? string.Format("3~{0}", InternalGridVoltageMeasuredValue) : string.Format("1~{0}", InternalGridVoltageMeasuredValue);
                }
                else
                {
                    return "---";
                }
            }
        }

        private IProjectItemStateContainer projectState;
        /// <summary>
        /// Held as an interface, so any IProjectItemStateContainer can be assigned; the setter only
        /// stores and announces it.
        /// </summary>
        public IProjectItemStateContainer ProjectState
        {
            get { return projectState; }
            set
            {
                projectState = value;
                OnPropertyChanged(() => ProjectState);
            }
        }
        #endregion


        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectPresentationAdapter"/> class. Do not use. Use infrastructure method CreateEntity instead.
        /// </summary>
        internal ProjectPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory) : base(managedId, releaseCallback, factory) { }

        /// <summary>
        /// Builds all wiring before the adapter is used. Two string properties are exempted from
        /// post-action requests and 21 id and adapter pairs are connected as required. The
        /// Subprojects collection is created from the project, every numeric quantity gets a
        /// container registered with MeasuredValuesManager, and the message list is created last.
        /// Every container property stays null until this runs. RefreshResultViewEvaluationMessages
        /// clears that list, so EvaluationMessages must not be set before this method.
        /// </summary>
        protected override void AdditionalInitialization()
        {
            // This entity requires values for these properties during post action modificationq
            // In that case the property value change request is not executed to get the required value at once. This
            // saves many post action modification requests that otherwise would be executed frequently in user interface
            // update situations (example: Cetool: mouse wheel up/down on numeric controls)

            // Non numeric values
            AddNoPostActionRequiringProperty<string>(x => x.Name);
            AddNoPostActionRequiringProperty<string>(x => x.ProjectNumber);

            // Connect all objects (Foreign references)
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CountryManagedId, x => x.Country, required: true);
            // Each call links a ManagedId property to the adapter property beside it. required:
            // true is passed for every pair, the cable and cable-loss pairs included.
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.LocationManagedId, x => x.Location, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.RegionManagedId, x => x.Region, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.PowerGridManagedId, x => x.PowerGrid, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.LoadProfileManagedId, x => x.LoadProfile, required: true);
            // CableAc2 is the only cable adapter among the inputs. The pairs after it link the
            // calculated losses and statistics for AC2 (whole run, L1, L2, L3, N), AC1, AC
            // overall, DC, the overall total and the yield-based losses.
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableAc2ManagedId, x => x.CableAc2, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableLossesAc2ManagedId, x => x.CableLossesAc2, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableLossesAc2L1ManagedId, x => x.CableLossesAc2L1, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableLossesAc2L2ManagedId, x => x.CableLossesAc2L2, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableLossesAc2L3ManagedId, x => x.CableLossesAc2L3, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableLossesAc2NManagedId, x => x.CableLossesAc2N, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableStatisticsAc2ManagedId, x => x.CableStatisticsAc2, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableLossesAc1ManagedId, x => x.CableLossesAc1, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableStatisticsAc1ManagedId, x => x.CableStatisticsAc1, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableLossesAcManagedId, x => x.CableLossesAc, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableStatisticsAcManagedId, x => x.CableStatisticsAc, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableLossesDcManagedId, x => x.CableLossesDc, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableStatisticsDcManagedId, x => x.CableStatisticsDc, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableLossesTotalManagedId, x => x.CableLossesTotal, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableStatisticsTotalManagedId, x => x.CableStatisticsTotal, required: true);
            ConnectManagedIdToPresentationAdapter<ProjectPresentationAdapter>(x => x.CableLossesFromYieldManagedId, x => x.CableLossesFromYield, required: true);
            // Many-to-one connection

            Subprojects = CreateCollection<SubprojectPresentationAdapter, Project>(x => x.Subprojects);

            // Temperatures
            TempCellDesignMeasuredValue = new TemperatureValueContainer();
            // The six temperature containers are built with the default constructor and no unit
            // set; cell values are registered before local ones.
            MeasuredValuesManager.RegisterMeasuredValue(x => x.CellDesignTemperature, TempCellDesignMeasuredValue);

            TempCellMinMeasuredValue = new TemperatureValueContainer();
            MeasuredValuesManager.RegisterMeasuredValue(x => x.CellMinimumTemperature, TempCellMinMeasuredValue);

            TempCellMaxMeasuredValue = new TemperatureValueContainer();
            MeasuredValuesManager.RegisterMeasuredValue(x => x.CellMaximumTemperature, TempCellMaxMeasuredValue);

            TempLocDesignMeasuredValue = new TemperatureValueContainer();
            MeasuredValuesManager.RegisterMeasuredValue(x => x.LocalDesignTemperature, TempLocDesignMeasuredValue);

            TempLocMinMeasuredValue = new TemperatureValueContainer();
            MeasuredValuesManager.RegisterMeasuredValue(x => x.LocalMinimumTemperature, TempLocMinMeasuredValue);

            TempLocMaxMeasuredValue = new TemperatureValueContainer();
            MeasuredValuesManager.RegisterMeasuredValue(x => x.LocalMaximumTemperature, TempLocMaxMeasuredValue);
            // GridVoltage
            MediumGridVoltageMeasuredValue = new VoltageValueContainer(isReadonly: false) { UnitOfMeasure = UnitOfMeasure.KiloVolt };
            // MediumGridVoltage is the only voltage input, and its container starts in KiloVolt,
            // while the calculated InternalGridVoltage container gets no unit here.
            MeasuredValuesManager.RegisterMeasuredValue(x => x.MediumGridVoltage, MediumGridVoltageMeasuredValue);
            // Tolerance
            GridVoltageToleranceMeasuredValue = new PercentageValueContainer(isReadonly: false);
            // Created with isReadonly false, as are the MediumGridVoltage and EnergyConsumption
            // containers and the positional false for MaxEffectivePowerRatio; every calculated
            // result container below is created with true.
            MeasuredValuesManager.RegisterMeasuredValue(x => x.GridVoltageTolerance, GridVoltageToleranceMeasuredValue);
            
            // MaxImbalanceLoad
            MaxImbalanceLoadMeasuredValue = new PowerValueContainer() { UnitOfMeasure = UnitOfMeasure.KiloVA };
            // SwitchGroup runs after UnitOfMeasure is set to KiloVA and moves the container into
            // the Watts group; ImbalanceLoadMeasuredValue gets the same switch, so the limit and
            // the calculated load share one group.
            MaxImbalanceLoadMeasuredValue.SwitchGroup(UnitOfMeasureGroup.Watts);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.MaxImbalanceLoad, MaxImbalanceLoadMeasuredValue);

            MaxEffectivePowerRatioMeasuredValue = new PercentageValueContainer(false);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.MaxEffectivePowerRatio, MaxEffectivePowerRatioMeasuredValue);

            // The container's UnitOfMeasure is set to KiloWatt; unlike YearlyEnergyYield and
            // SpecEnergyYield, it is registered without a third unit argument.
            EnergyConsumptionMeasuredValue = new EnergyValueContainer(isReadonly: false) { UnitOfMeasure = UnitOfMeasure.KiloWatt };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.EnergyConsumption, EnergyConsumptionMeasuredValue);

            // Registers InternalGridVoltage, whose container text is what GridVoltageFullString
            // places after the 1~ or 3~ prefix.
            InternalGridVoltageMeasuredValue = new AdjustedVoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.InternalGridVoltage, InternalGridVoltageMeasuredValue);

            ImbalanceLoadMeasuredValue = new AdjustedPowerValueContainer(true);
            ImbalanceLoadMeasuredValue.SwitchGroup(UnitOfMeasureGroup.Watts);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ImbalanceLoad, ImbalanceLoadMeasuredValue);
            // Phase powers
            ACPhase1PowerMeasuredValue = new AdjustedPowerValueContainer(true);
            // The three phase power containers are identical read-only containers with no unit or
            // group set, unlike ImbalanceLoad just above.
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ACPhase1Power, ACPhase1PowerMeasuredValue);

            ACPhase2PowerMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ACPhase2Power, ACPhase2PowerMeasuredValue);

            ACPhase3PowerMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ACPhase3Power, ACPhase3PowerMeasuredValue);

            EffectivePowerRatioMeasuredValue = new PercentageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.EffectivePowerRatio, EffectivePowerRatioMeasuredValue);

            ModulesTotalConnectedMeasuredValue = new NumberValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ModulesTotalConnected, ModulesTotalConnectedMeasuredValue);

            // The "p" suffix follows the unit text for peak power; this is the only adjusted power
            // container given a suffix.
            ConnectedPeakPowerMeasuredValue = new AdjustedPowerValueContainer(true) { UnitOfMeasureSuffix = "p" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ConnectedPeakPower, ConnectedPeakPowerMeasuredValue);

            InverterCountMeasuredValue = new NumberValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.InverterCount, InverterCountMeasuredValue);

            NominalACPowerMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.NominalACPower, NominalACPowerMeasuredValue);

            EffectiveACPowerMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.EffectiveACPower, EffectiveACPowerMeasuredValue);
            
            YearlyEnergyYieldMeasuredValue = new AdjustedEnergyValueContainer(true);
            // YearlyEnergyYield and SpecEnergyYield are the only registrations that pass a third
            // argument, UnitOfMeasure.KiloWatt.
            MeasuredValuesManager.RegisterMeasuredValue(x => x.YearlyEnergyYield, YearlyEnergyYieldMeasuredValue, UnitOfMeasure.KiloWatt);

            // FormatString "#0" shows the value as a whole number with at least one digit, so
            // 1034.6 is shown as 1035 and 0.4 as 0, followed by the h/kWp suffix.
            SpecEnergyYieldMeasuredValue = new PowerValueContainer(true) { UnitOfMeasure = UnitOfMeasure.KiloWatt, UnitOfMeasureSuffix = "h/kWp", FormatString="#0" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.SpecEnergyYield, SpecEnergyYieldMeasuredValue, UnitOfMeasure.KiloWatt);

            InvEffectivenessMeasuredValue = new PercentageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.InvEffectiveness, InvEffectivenessMeasuredValue);

            EnergyUsabilityMeasuredValue = new PercentageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.EnergyUsability, EnergyUsabilityMeasuredValue);

            PerformanceRatioMeasuredValue = new PercentageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.PerformanceRatio, PerformanceRatioMeasuredValue);

            SelfConsumptionMeasuredValue = new AdjustedEnergyValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.SelfConsumption, SelfConsumptionMeasuredValue);

            NetworkSupplyMeasuredValue = new AdjustedEnergyValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.NetworkSupply, NetworkSupplyMeasuredValue);

            ConsumptionRatioMeasuredValue = new PercentageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ConsumptionRatio, ConsumptionRatioMeasuredValue);

            NetworkSupplyRatioMeasuredValue = new PercentageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.NetworkSupplyRatio, NetworkSupplyRatioMeasuredValue);

            GridConsumptionMeasuredValue = new AdjustedEnergyValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.GridConsumption, GridConsumptionMeasuredValue);

            GridConsumptionRatioMeasuredValue = new PercentageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.GridConsumptionRatio, GridConsumptionRatioMeasuredValue);

            // Not model related properties
            ResultViewEvaluationMessages = new NotifyingArrayList<string>();

        }

        /// <summary>
        /// The base handler runs first, so the incoming notification is processed as usual before
        /// the derived string is announced.
        /// </summary>
        protected override void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            // GridVoltageFullString has no setter and reads UsesTriPhaseLayout, PowerGrid and
            // InternalGridVoltage, so its change is raised here whenever any input changes. A new input to that string
            // must be added to this check.
            if (e.PropertyName == "UsesTriPhaseLayout" || e.PropertyName == "PowerGrid" || e.PropertyName == "InternalGridVoltage")
            {
                OnPropertyChanged(() => GridVoltageFullString);
            }
        }

        #region Methods


        /// <summary>
        /// True when at least one non-virtual subproject has a non-empty Subinstallations
        /// collection; with no subprojects, or only virtual ones, the result is false. Virtual
        /// subprojects are skipped here the same way as in the message totals.
        /// </summary>
        public bool HasAnySubinstallation()
        {
            return Subprojects.Where(x => !x.IsVirtual).Any(x => x.Subinstallations.Count != 0);
        }



        /// <summary>
        /// The base translation runs first, then the result-view messages are rebuilt in the
        /// current language, since that list holds translated strings rather than keys.
        /// </summary>
        public override void Translate()
        {
            base.Translate();
            RefreshResultViewEvaluationMessages();
        }

        /// <summary>
        /// Rebuilds ResultViewEvaluationMessages from scratch. The list is cleared, then each
        /// EvaluationMessage whose Display contains DisplayType.ResultView is translated and
        /// appended, keeping the source order. For example, four messages of which two are flagged
        /// for the result view leave exactly two strings. Both lists must be non-null here.
        /// </summary>
        private void RefreshResultViewEvaluationMessages()
        {
            // Clearing first means a repeated call, such as from Translate after the
            // EvaluationMessages setter, does not duplicate entries.
            ResultViewEvaluationMessages.Clear();
            // The query is deferred and runs only in the foreach below, so it reads
            // EvaluationMessages as it stands at that moment.
            IEnumerable<EvaluationMessage> myenum = from x in EvaluationMessages where x.Display.Contains(DisplayType.ResultView) select x;

            foreach (EvaluationMessage erg in myenum)
            {
                // The message key and its values are passed together, so the formatted text can
                // include the values carried by the message.
                var trString = TranslationManager.TranslateFormatted(erg.Key, erg.Values);
                ResultViewEvaluationMessages.Add(trString);
            }
        }
        #endregion
    }
}

/*
 * Exposes one subinstallation of a project to the user interface as a set of change-notifying
 * properties. It also keeps display containers and translated label strings in step with those
 * properties. AdditionalInitialization links each managed-id property to its adapter property,
 * builds the MPP tracker collection, subscribes the two change handlers and registers most numeric
 * properties with a display container through MeasuredValuesManager. Later, changes to the
 * inverter, power factor, electrical state, voltage source or tracker collection flow through
 * OnPropertyChanged and OnCollectionChanged, which rebuild the name, phase flags, inverter power
 * containers and checklist labels. Translate rebuilds every translated string for the current
 * language, and setting EvaluationMessages refreshes the result-view list and notifies a parent
 * subproject adapter.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;


namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    /// <summary>
    /// Most public properties follow one pattern: a setter that stores the value and raises a
    /// change notification without comparing it to the old value, and often a matching
    /// XMeasuredValue container for display. Derived text such as Name, the state message and the
    /// checklist labels is rebuilt from other properties rather than set directly.
    /// </summary>
    [Serializable]
    public class SubinstallationPresentationAdapter : AbstractSingleEntityPresentationAdapter<SubinstallationPresentationAdapter>
    {
		/// <summary>
		/// Snapshot of the IndexLetter of every tracker in MPPTrackers, refreshed on each
		/// collection change; BuildChecklistLabels joins it into the multi-string current labels.
		/// </summary>
		private char[] usedMPPTrackerIndices;
		/// <summary>
		/// Returned and set through ParentManagedId; the field and property names differ.
		/// </summary>
		private long? subprojectManagedId;
		/// <summary>
		/// Each managed id here is paired with the adapter field on the next line;
		/// AdditionalInitialization connects the two pairs through
		/// ConnectManagedIdToPresentationAdapter.
		/// </summary>
		private long? inverterManagedId;
		private InverterTypePresentationAdapter inverterType;
		private long? cableAC1ManagedId;
		private CablePresentationAdapter cableAC1;
		private long? cableLossesAc1ManagedId;
		private CableLossesPresentationAdapter cableLossesAc1;
		private long? cableStatisticsAc1ManagedId;
		private CableStatisticsPresentationAdapter cableStatisticsAc1;
		private long? cableLossesDcManagedId;
		private CableLossesPresentationAdapter cableLossesDc;
		private long? cableStatisticsDcManagedId;
		private CableStatisticsPresentationAdapter cableStatisticsDc;
		private long? cableLossesFromYieldManagedId;
		private CableLossesPresentationAdapter cableLossesFromYield;
		private string name;
		private int? inverterCount;
		/// <summary>
		/// Backing store for PGen.
		/// </summary>
		private double? pTotalDC;
		private double? pInvAcEffective;
		private double? pInvDcEffective;
		private bool? isCableAC1Connectable;
		private double? nomPowerRatioMin;
		private double? nomPowerRatioMax;
		private double? invEffectiveness;
		private double? performanceRatio;
		private double? energyUsability;
		private double? effectivePowerRatio;
		private double? specEnergyYield;
		private double? yearlyEnergyYield;
		private double? nomPowerRatio;
		private double acPowerCutoff;
		private double customPowerFactor;
		private double? minMPPVoltage;
		private double? phase1Power;
		private double? phase2Power;
		private double? phase3Power;
		private int? numberOfUsedPhases;
		private double? powerFactor;
		private int? phase1;
		private int? phase2;
		private int? phase3;
		private SDSubinstallationState electricalState;
		private IProjectItemStateContainer subinstallationState;
		private string subInstString;
		private bool isTriPower;
		private bool hasShortCircuitCurrent;
		private double? uSysMax;
		private USysMaxSource uSysMaxSource;
		private string uSysMaxSourceName;
		private double imbalanceLoad;
		private bool hasTooManyInvertersOnAcPhases;
		/// <summary>
		/// Full evaluation result; ResultViewEvaluationMessages holds the translated subset marked
		/// for the result view.
		/// </summary>
		private NotifyingArrayList<EvaluationMessage> evaluationMessages;
		private string maxDcPowerLabel;
		private string maxAcPowerLabel;
		private string mdccurrentlbl;
		private string iInvDcScMaxWithTrackersLabel;
		private bool? isInverterCertifiedForCurrentCountry;
		/// <summary>
		/// Stored and announced by the Violations property; nothing else in this class reads it.
		/// </summary>
		private IList<string> violations;

	
        /// <summary>
        /// Unlike most containers here, the three inverter power containers are not registered with
        /// MeasuredValuesManager; OnPropertyChanged fills them from the Inverter whenever that
        /// property changes.
        /// </summary>
        public AdjustedPowerValueContainer PInvDCmaxMeasuredValue { get; private set;}

        public AdjustedPowerValueContainer PInvACmaxMeasuredValue { get; private set;}

        public AdjustedPowerValueContainer PInvACnomMeasuredValue { get; private set;}
		
		
        
        // Constructors

        public SubinstallationPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
            : base(managedId, releaseCallback, factory)
        {
        }
        
        /// <summary>
        /// Wires the adapter up once after base construction. The order matters: MPPTrackers must
        /// exist before its indices are read and before OnCollectionChanged is subscribed, and
        /// ResultViewEvaluationMessages must exist before EvaluationMessages is set or Translate
        /// runs, because RefreshResultViewEvaluationMessages calls Clear on it.
        /// </summary>
        protected override void AdditionalInitialization()
        {
            // Each call pairs a managed-id property with the adapter property of the same item,
            // passing true as the third argument in all seven calls.
            ConnectManagedIdToPresentationAdapter(x => x.InverterManagedId, x => x.Inverter, true);
			ConnectManagedIdToPresentationAdapter(x => x.CableAC1ManagedId, x => x.CableAC1, true);
			ConnectManagedIdToPresentationAdapter(x => x.CableLossesAc1ManagedId, x => x.CableLossesAc1, true);
			ConnectManagedIdToPresentationAdapter(x => x.CableStatisticsAc1ManagedId, x => x.CableStatisticsAc1, true);
			ConnectManagedIdToPresentationAdapter(x => x.CableLossesDcManagedId, x => x.CableLossesDc, true);
			ConnectManagedIdToPresentationAdapter(x => x.CableStatisticsDcManagedId, x => x.CableStatisticsDc, true);
			ConnectManagedIdToPresentationAdapter(x => x.CableLossesFromYieldManagedId, x => x.CableLossesFromYield, true);

			// Tracker adapters are built from the MPPTrackers member of the Subinstallation
			// entity.
			MPPTrackers = CreateCollection<MPPTrackerPresentationAdapter, Subinstallation>(x => x.MPPTrackers);

            // Seeds the index snapshot before the change handler is attached, so trackers already
            // present are covered as well.
            UsedMPPTrackerIndices = MPPTrackers.Select(x => x.IndexLetter).ToArray();
            MPPTrackers.CollectionChanged += OnCollectionChanged;
            // Routes this adapter's own change notifications into the override below, which reacts
            // by property name.
            PropertyChanged += OnPropertyChanged;
			
            PInvACnomMeasuredValue = new AdjustedPowerValueContainer();
            PInvACmaxMeasuredValue = new AdjustedPowerValueContainer();
            PInvDCmaxMeasuredValue = new AdjustedPowerValueContainer();

            // The imbalance load is shown in the volt-ampere unit group rather than in the group
            // the container starts with.
            ImbalanceLoadMeasuredValue = new AdjustedPowerValueContainer(true);
            ImbalanceLoadMeasuredValue.SwitchGroup(UnitOfMeasureGroup.VoltAmperes);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ImbalanceLoad, ImbalanceLoadMeasuredValue);

            PAcNomMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.PAcNom, PAcNomMeasuredValue);

            PSystemDCMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.PSystemDC, PSystemDCMeasuredValue);

            PSystemACMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.PSystemAC, PSystemACMeasuredValue);

            PInvAcEffectiveMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.PInvAcEffective, PInvAcEffectiveMeasuredValue);

            PInvDcEffectiveMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.PInvDcEffective, PInvDcEffectiveMeasuredValue);

            MinMPPVoltageMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.MinMPPVoltage, MinMPPVoltageMeasuredValue);

            USysMaxMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.USysMax, USysMaxMeasuredValue);

            ACPhase1PowerMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ACPhase1Power, ACPhase1PowerMeasuredValue);

            ACPhase2PowerMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ACPhase2Power, ACPhase2PowerMeasuredValue);

            ACPhase3PowerMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ACPhase3Power, ACPhase3PowerMeasuredValue);

            // Power factor is a plain number with up to two decimals: 0.9 shows as "0.9", 0.956 as
            // "0.96" and 1 as "1".
            PowerFactorMeasuredValue = new NumberValueContainer(false) { FormatString = "0.##" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.PowerFactor, PowerFactorMeasuredValue);

            ModulesTotalConnectedMeasuredValue = new NumberValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ModulesTotalConnected, ModulesTotalConnectedMeasuredValue);

            // The "p" suffix is appended to the power unit shown for PGen.
            PGenMeasuredValue = new AdjustedPowerValueContainer(true) { UnitOfMeasureSuffix = "p" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.PGen, PGenMeasuredValue);

            InverterCountMeasuredValue = new NumberValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.InverterCount, InverterCountMeasuredValue);

            YearlyEnergyYieldMeasuredValue = new AdjustedEnergyValueContainer(true);
            // Some registrations pass a third unit argument, here KiloWatt, and the percentage
            // ones below pass Integer; registrations without it use the two-argument form.
            MeasuredValuesManager.RegisterMeasuredValue(x => x.YearlyEnergyYield, YearlyEnergyYieldMeasuredValue, UnitOfMeasure.KiloWatt);

            // Specific yield uses kilowatt with the suffix "h/kWp" and the format "#0", so 1034.6
            // shows as "1035".
            SpecEnergyYieldMeasuredValue = new PowerValueContainer(true) { UnitOfMeasure = UnitOfMeasure.KiloWatt, UnitOfMeasureSuffix = "h/kWp", FormatString = "#0" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.SpecEnergyYield, SpecEnergyYieldMeasuredValue, UnitOfMeasure.KiloWatt);

            InvEffectivenessMeasuredValue = new PercentageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.InvEffectiveness, InvEffectivenessMeasuredValue, UnitOfMeasure.Integer);

            EnergyUsabilityMeasuredValue = new PercentageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.EnergyUsability, EnergyUsabilityMeasuredValue, UnitOfMeasure.Integer);

            NomPowerRatioMeasuredValue = new PercentageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.NomPowerRatio, NomPowerRatioMeasuredValue, UnitOfMeasure.Integer);

            // ACPowerCutoff is a non-nullable double, and its container is created with false like
            // PowerFactor, unlike the nullable values above.
            ACPowerCutoffMeasuredValue = new PowerValueContainer(false) { UnitOfMeasure = UnitOfMeasure.KiloWatt };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ACPowerCutoff, ACPowerCutoffMeasuredValue);

            EffectivePowerRatioMeasuredValue = new PercentageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.EffectivePowerRatio, EffectivePowerRatioMeasuredValue);

            PerformanceRatioMeasuredValue = new PercentageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.PerformanceRatio, PerformanceRatioMeasuredValue, UnitOfMeasure.Integer);

            // Created last and empty; RefreshResultViewEvaluationMessages fills it.
            ResultViewEvaluationMessages = new NotifyingArrayList<string>();
        }

        /// <summary>
        /// Dispatches on property name strings after the base handling, so renaming any of the
        /// matched properties silently disables its branch. One change can trigger several
        /// branches: an Inverter change updates Name, the phase and short-circuit flags, the three
        /// inverter containers and the checklist labels.
        /// </summary>
        protected override void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            
			if (e.PropertyName == "USysMaxSource")
            {
                BuildUSysMaxSourceString();
            }
			
			// The state message is rebuilt here and in Translate only; a change to
			// ModulesTotalConnected alone does not rebuild it.
			if (e.PropertyName == "ElectricalState")
            {
                BuildStateString();
            }

            if (e.PropertyName.Equals("InverterCount") || e.PropertyName.Equals("Inverter"))
            {
                // For example InverterCount 3 and an inverter named "X" give "3 x X"; a null count
                // gives "0 x X", and no inverter gives "No inverters" whatever the count.
                Name = Inverter != null ? String.Format("{0} x {1}", InverterCount ?? 0, Inverter.Name) : "No inverters";
            }

			if (e.PropertyName == "Inverter")
            {
                if (Inverter != null)
                {
					HasThreeAcPhases = Inverter.PhasesCount == 3;
					// True only when IInvSCMax exists and holds at least one non-null entry; an
					// array of only nulls counts as no short-circuit current.
					HasShortCircuitCurrent = Inverter.IInvSCMax != null && Inverter.IInvSCMax.Where(x => x != null).Count() > 0;
					
                    // Values come from the inverter in the base unit; each container converts them
                    // for display.
                    PInvACmaxMeasuredValue.SetValueFromBaseUnit(Inverter.PInvACmax);
                    PInvDCmaxMeasuredValue.SetValueFromBaseUnit(Inverter.PInvDCmax);
                    PInvACnomMeasuredValue.SetValueFromBaseUnit(Inverter.PInvACnom);

                    // A null IsUtilizingReacPower is treated like false, so only an explicit true
                    // switches the maximum AC power to volt-amperes.
                    if (Inverter.IsUtilizingReacPower == true)
                    {
                        PInvACmaxMeasuredValue.SwitchGroup(UnitOfMeasureGroup.VoltAmperes);
                    }
                    else
                    {
                        PInvACmaxMeasuredValue.SwitchGroup(UnitOfMeasureGroup.Watts);
                    }
                }
                else
                {
                    // Without an inverter all derived inverter values are cleared and the AC
                    // maximum goes back to watts, so a stale unit group is not left behind.
                    HasShortCircuitCurrent = false;
                    HasThreeAcPhases = false;
                    PInvACmaxMeasuredValue.Value = null;
                    PInvDCmaxMeasuredValue.Value = null;
                    PInvACnomMeasuredValue.Value = null;

                    PInvACmaxMeasuredValue.SwitchGroup(UnitOfMeasureGroup.Watts);
                }

                // The labels depend on the inverter's reactive-power and multi-string flags, so
                // they are rebuilt after every inverter change.
                BuildChecklistLabels();
            }

			if (e.PropertyName == "PowerFactor")
			{
				// The reactive-power label text embeds the current power factor, so it must be
				// rebuilt when that value changes.
				BuildChecklistLabels();
			}
        }

        /// <summary>
        /// Recomputes the whole index snapshot on every change kind (add, remove, replace, reset)
        /// rather than patching it; the checklist labels are not rebuilt here.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (sender == MPPTrackers)
            {
                this.UsedMPPTrackerIndices = MPPTrackers.Select(x => x.IndexLetter).ToArray();
            }
        }
		
		/// <summary>
		/// Replacing the array raises a notification; editing its elements in place would not.
		/// </summary>
		public char[] UsedMPPTrackerIndices
		{
			get
			{
				return usedMPPTrackerIndices;
			}
			set
			{
				usedMPPTrackerIndices = value;
			    OnPropertyChanged(() => UsedMPPTrackerIndices);
			}
		}
		public long? ParentManagedId
		{
			get
			{
				return subprojectManagedId;
			}
			set
			{
				subprojectManagedId = value;
			    OnPropertyChanged(() => ParentManagedId);
			}
		}
		public long? InverterManagedId
		{
			get
			{
				return inverterManagedId;
			}
			set
			{
				inverterManagedId = value;
			    OnPropertyChanged(() => InverterManagedId);
			}
		}
		/// <summary>
		/// Setting this property drives the "Inverter" branches of OnPropertyChanged; a null
		/// inverter is valid and clears the derived values.
		/// </summary>
		public InverterTypePresentationAdapter Inverter
		{
			get
			{
				return inverterType;
			}
			set
			{
				inverterType = value;
			    OnPropertyChanged(() => Inverter);
			}
		}
		public long? CableAC1ManagedId
		{
			get
			{
				return cableAC1ManagedId;
			}
			set
			{
				cableAC1ManagedId = value;
			    OnPropertyChanged(() => CableAC1ManagedId);
			}
		}
		public CablePresentationAdapter CableAC1
		{
			get
			{
				return cableAC1;
			}
			set
			{
				cableAC1 = value;
			    OnPropertyChanged(() => CableAC1);
			}
		}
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
		
		// MPPTrackers
		public ManagedPresentationAdapterCollection<MPPTrackerPresentationAdapter> MPPTrackers { get; private set; }
		
		/// <summary>
		/// Normally written by OnPropertyChanged from InverterCount and Inverter, so a value set
		/// directly is overwritten on the next change of either.
		/// </summary>
		public string Name 
		{ 
			get
			{
				return name;
			}
			
			set
			{
				name = value;
				OnPropertyChanged(() => Name);
			}
		}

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

		/// <summary>
		/// Stored in the pTotalDC field.
		/// </summary>
		public double? PGen 
		{ 
			get
			{
				return pTotalDC;
			}
			
			set
			{
				pTotalDC = value;
				OnPropertyChanged(() => PGen);
			}
		}

        public AdjustedPowerValueContainer PGenMeasuredValue { get; private set; }

		/// <summary>
		/// Private auto-property used as the backing store for PSystemDC; the same pattern backs
		/// PSystemAC, PAcNom, ModulesTotalConnected and Area.
		/// </summary>
		private double? pSystemDC { get; set; }
		public double? PSystemDC 
		{ 
			get
			{
				return pSystemDC;
			}
			
			set
			{
				pSystemDC = value;
				OnPropertyChanged(() => PSystemDC);
			}
		}

        public AdjustedPowerValueContainer PSystemDCMeasuredValue { get; private set; }

		private double? pSystemAC { get; set; }
		public double? PSystemAC 
		{ 
			get
			{
				return pSystemAC;
			}
			
			set
			{
				pSystemAC = value;
				OnPropertyChanged(() => PSystemAC);
			}
		}

        public AdjustedPowerValueContainer PSystemACMeasuredValue { get; private set; }

        public double? PInvAcEffective 
        { 
            get
			{
                return pInvAcEffective;
            }
			
            set
			{
                pInvAcEffective = value;
                OnPropertyChanged(() => PInvAcEffective);
            }
        }

        public AdjustedPowerValueContainer PInvAcEffectiveMeasuredValue { get; private set; }

        public double? PInvDcEffective 
        { 
            get
			{
                return pInvDcEffective;
            }
			
            set
			{
                pInvDcEffective = value;
                OnPropertyChanged(() => PInvDcEffective);
            }
        }

        public AdjustedPowerValueContainer PInvDcEffectiveMeasuredValue { get; private set; }

		private double? pSystemACNom { get; set; }
		public double? PAcNom 
		{ 
			get
			{
				return pSystemACNom;
			}
			
			set
			{
				pSystemACNom = value;
				OnPropertyChanged(() => PAcNom);
			}
		}

        public AdjustedPowerValueContainer PAcNomMeasuredValue { get; private set; }

		private int? connectedModulesTotal { get; set; }
		/// <summary>
		/// BuildStateString treats null and 0 alike as nothing connected and then shows its default
		/// message regardless of ElectricalState.
		/// </summary>
		public int? ModulesTotalConnected 
		{ 
			get
			{
				return connectedModulesTotal;
			}
			
			set
			{
				connectedModulesTotal = value;
				OnPropertyChanged(() => ModulesTotalConnected);
			}
		}

        public NumberValueContainer ModulesTotalConnectedMeasuredValue { get; private set; }

		
		public bool? IsCableAC1Connectable
		{
			get
			{
				return isCableAC1Connectable;
			}
			set
			{
				isCableAC1Connectable = value;
				OnPropertyChanged(() => IsCableAC1Connectable);
			}
		}

		public double? NomPowerRatioMin 
		{ 
			get
			{
				return nomPowerRatioMin;
			}
			
			set
			{
				nomPowerRatioMin = value;
				OnPropertyChanged(() => NomPowerRatioMin);
			}
		}

		public double? NomPowerRatioMax 
		{ 
			get
			{
				return nomPowerRatioMax;
			}
			
			set
			{
				nomPowerRatioMax = value;
				OnPropertyChanged(() => NomPowerRatioMax);
			}
		}

		private double? area { get; set; }
		public double? Area 
		{ 
			get
			{
				return area;
			}
			
			set
			{
				area = value;
				OnPropertyChanged(() => Area);
			}
		}

		public double? InvEffectiveness 
		{ 
			get
			{
				return invEffectiveness;
			}
			
			set
			{
				invEffectiveness = value;
				OnPropertyChanged(() => InvEffectiveness);
			}
		}

        public PercentageValueContainer InvEffectivenessMeasuredValue { get; private set; }

		public double? PerformanceRatio 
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

		public double? EnergyUsability 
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

		public double? EffectivePowerRatio 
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

		public double? SpecEnergyYield 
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

		public double? YearlyEnergyYield 
		{ 
			get
			{
				return yearlyEnergyYield;
			}
			
			set
			{
				yearlyEnergyYield = value;
				OnPropertyChanged(() => YearlyEnergyYield);
			}
		}

        public AdjustedEnergyValueContainer YearlyEnergyYieldMeasuredValue { get; private set; }

		public double? NomPowerRatio 
		{ 
			get
			{
				return nomPowerRatio;
			}
			
			set
			{
				nomPowerRatio = value;
				OnPropertyChanged(() => NomPowerRatio);
			}
		}

        public PercentageValueContainer NomPowerRatioMeasuredValue { get; private set; }

		/// <summary>
		/// Non-nullable, so an unset value reads as 0 rather than null.
		/// </summary>
		public double ACPowerCutoff 
		{ 
			get
			{
				return acPowerCutoff;
			}
			
			set
			{
				acPowerCutoff = value;
				OnPropertyChanged(() => ACPowerCutoff);
			}
		}

        public PowerValueContainer ACPowerCutoffMeasuredValue { get; private set; }

		public double CustomPowerFactor 
		{ 
			get
			{
				return customPowerFactor;
			}
			
			set
			{
				customPowerFactor = value;
				OnPropertyChanged(() => CustomPowerFactor);
			}
		}

		public double? MinMPPVoltage 
		{ 
			get
			{
				return minMPPVoltage;
			}
			
			set
			{
				minMPPVoltage = value;
				OnPropertyChanged(() => MinMPPVoltage);
			}
		}

        public VoltageValueContainer MinMPPVoltageMeasuredValue { get; private set; }

		public double? ACPhase1Power 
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

		public double? ACPhase2Power 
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

		public double? ACPhase3Power 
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

		/// <summary>
		/// A null value still formats into the reactive-power label as an empty slot: " (cos φ =
		/// )".
		/// </summary>
		public double? PowerFactor 
		{ 
			get
			{
				return powerFactor;
			}
			
			set
			{
				powerFactor = value;
				OnPropertyChanged(() => PowerFactor);
			}
		}

        public NumberValueContainer PowerFactorMeasuredValue { get; private set; }

		public int? ACPhase1InverterCount 
		{ 
			get
			{
				return phase1;
			}
			
			set
			{
				phase1 = value;
				OnPropertyChanged(() => ACPhase1InverterCount);
			}
		}

		public int? ACPhase2InverterCount 
		{ 
			get
			{
				return phase2;
			}
			
			set
			{
				phase2 = value;
				OnPropertyChanged(() => ACPhase2InverterCount);
			}
		}

		public int? ACPhase3InverterCount 
		{ 
			get
			{
				return phase3;
			}
			
			set
			{
				phase3 = value;
				OnPropertyChanged(() => ACPhase3InverterCount);
			}
		}

        /// <summary>
        /// Changing this property rebuilds SubinstallationStateMessage through OnPropertyChanged.
        /// </summary>
        public SDSubinstallationState ElectricalState
        {
			get
			{
				return electricalState;
			}
			set
			{
				electricalState = value;
				OnPropertyChanged(() => ElectricalState);
			}
        }

        public IProjectItemStateContainer SubinstallationState
        {
			get
			{
				return subinstallationState;
			}
			set
			{
				subinstallationState = value;
				OnPropertyChanged(() => SubinstallationState);
			}
        }

		/// <summary>
		/// Written by BuildStateString with a translated text; it is the display form of
		/// ElectricalState.
		/// </summary>
		public string SubinstallationStateMessage
        {
			get
			{
				return subInstString;
			}
			set
			{
				subInstString = value;
				OnPropertyChanged(() => SubinstallationStateMessage);
			}
        }
		
        /// <summary>
        /// Set from the inverter's PhasesCount equal to 3 on each inverter change, and false
        /// without an inverter.
        /// </summary>
        public bool HasThreeAcPhases
        {
			get
			{
				return isTriPower;
			}
			
			set
			{
				isTriPower = value;
				OnPropertyChanged(() => HasThreeAcPhases);
			}
        }
		
		public bool HasShortCircuitCurrent
        {
			get
			{
				return hasShortCircuitCurrent;
			}
			
			set
			{
				hasShortCircuitCurrent = value;
				OnPropertyChanged(() => HasShortCircuitCurrent);
			}
        }

		public double? USysMax
        {
			get
			{
				return uSysMax;
			}
			
			set
			{
				uSysMax = value;
				OnPropertyChanged(() => USysMax);
			}
        }

        public VoltageValueContainer USysMaxMeasuredValue { get; private set; }

		/// <summary>
		/// Changing this property rebuilds USysMaxSourceName through OnPropertyChanged.
		/// </summary>
		public USysMaxSource USysMaxSource
        {
			get
			{
				return uSysMaxSource;
			}
			set
			{
				uSysMaxSource = value;
				OnPropertyChanged(() => USysMaxSource);
			}
        }
		
		/// <summary>
		/// Either empty or a translated source name wrapped as " (name)" with a leading space, so
		/// it can be appended directly after a voltage value.
		/// </summary>
		public string USysMaxSourceName
        {
			get
			{
				return uSysMaxSourceName;
			}
			
			set
			{
				uSysMaxSourceName = value;
				OnPropertyChanged(() => USysMaxSourceName);
			}
        }

        public double ImbalanceLoad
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

        public bool HasTooManyInvertersOnAcPhases
        {
			get
			{
				return hasTooManyInvertersOnAcPhases;
			}
			
			set
			{
				hasTooManyInvertersOnAcPhases = value;
				OnPropertyChanged(() => HasTooManyInvertersOnAcPhases);
			}
        }

		/// <summary>
		/// The value must not be null, since RefreshResultViewEvaluationMessages enumerates it
		/// immediately.
		/// </summary>
		public NotifyingArrayList<EvaluationMessage> EvaluationMessages
        {
			get
			{
				return evaluationMessages;
			}
			
			set
			{
				evaluationMessages = value;
				// The result-view list is refreshed before the parent is told, so a parent
				// subproject that checks it sees the new messages.
				RefreshResultViewEvaluationMessages();

                // Only a SubprojectPresentationAdapter parent is informed; the is test is already
                // false for a null Parent.
                if (Parent != null && Parent is SubprojectPresentationAdapter)
                {
                    (Parent as SubprojectPresentationAdapter).CheckResultViewEvaluationMessages();
                }

				OnPropertyChanged(() => EvaluationMessages);
                // ResultViewEvaluationMessages is modified in place, so this extra notification is
                // what tells bindings that its content changed.
                OnPropertyChanged(() => ResultViewEvaluationMessages);
			}
        }

		public NotifyingArrayList<string> ResultViewEvaluationMessages { get; set; }

		/// <summary>
		/// Built by BuildChecklistLabels as translated text ending in ":", or empty when there is
		/// no inverter; the next three labels follow the same rule.
		/// </summary>
		public string MaxDcPowerForChecklistLabel
        {
			get
			{
				return maxDcPowerLabel;
			}
			
			set
			{
				maxDcPowerLabel = value;
				OnPropertyChanged(() => MaxDcPowerForChecklistLabel);
			}
        }
		
		public string MaxAcPowerEffectiveLabel
        {
			get
			{
				return maxAcPowerLabel;
			}
			
			set
			{
				maxAcPowerLabel = value;
				OnPropertyChanged(() => MaxAcPowerEffectiveLabel);
			}
        }
		
		public string IInvDcMaxWithTrackersLabel
        {
			get
			{
				return mdccurrentlbl;
			}
			
			set
			{
				mdccurrentlbl = value;
				OnPropertyChanged(() => IInvDcMaxWithTrackersLabel);
			}
        }

		public string IInvDcScMaxWithTrackersLabel
        {
			get
			{
				return iInvDcScMaxWithTrackersLabel;
			}
			
			set
			{
				iInvDcScMaxWithTrackersLabel = value;
				OnPropertyChanged(() => IInvDcScMaxWithTrackersLabel);
			}
        }

		public bool? IsInverterCertifiedForCurrentCountry
        {
			get
			{
				return isInverterCertifiedForCurrentCountry;
			}
			
			set
			{
				isInverterCertifiedForCurrentCountry = value;
				OnPropertyChanged(() => IsInverterCertifiedForCurrentCountry);
			}
        }

		public IList<string> Violations
        {
			get
			{
				return violations;
			}
			
			set
			{
				violations = value;
				OnPropertyChanged(() => Violations);
			}
        }


        #region Translation

        /// <summary>
        /// Called for a language switch: after the base translation, every string this class
        /// derives from translation keys is rebuilt from current property values.
        /// </summary>
        public override void Translate()
        {
            base.Translate();

            BuildUSysMaxSourceString();
            BuildStateString();
            BuildChecklistLabels();
            RefreshResultViewEvaluationMessages();
        }

        /// <summary>
        /// Clears and refills the list in place, keeping the same list instance for existing
        /// bindings. Only messages whose Display includes ResultView are kept, each translated from
        /// its Key with its Values as format arguments, in the original order.
        /// </summary>
        private void RefreshResultViewEvaluationMessages()
        {
            ResultViewEvaluationMessages.Clear();
            var resultViewMessages = EvaluationMessages.Where(x => x.Display.Contains(DisplayType.ResultView));

            foreach (var message in resultViewMessages)
            {
                var message_string = TranslationManager.TranslateFormatted(message.Key, message.Values);
                ResultViewEvaluationMessages.Add(message_string);
            }
        }

        /// <summary>
        /// Starts from a default key that stays when ModulesTotalConnected is null or 0, or when
        /// the state matches none of the five groups. The checks are not exclusive: each later
        /// match overwrites the key, so a state in both the Warning and ErrorPV groups shows the
        /// ErrorPV message.
        /// </summary>
        private void BuildStateString()
        {
            string messageStr = "strEingangNichtVerbunden";

            if (this.ModulesTotalConnected.HasValue && this.ModulesTotalConnected != 0)
            {
                if (SDSubinstallationState.OK.Contains(this.ElectricalState))
                    messageStr = "hilfeStatus001";

                if (SDSubinstallationState.OKcond.Contains(this.ElectricalState))
                    messageStr = "hilfeStatus002";

                if (SDSubinstallationState.Warning.Contains(this.ElectricalState))
                    messageStr = "hilfeStatus003";

                if (SDSubinstallationState.ErrorInv.Contains(this.ElectricalState))
                    messageStr = "hilfeStatus004";

                if (SDSubinstallationState.ErrorPV.Contains(this.ElectricalState))
                    messageStr = "hilfeStatus005";
            }

            // Translate message string
            SubinstallationStateMessage = TranslationManager.TranslateString(messageStr);
        }

        /// <summary>
        /// Runs on USysMaxSource changes and in Translate.
        /// </summary>
        private void BuildUSysMaxSourceString()
        {
            if (this.USysMaxSource == USysMaxSource.Unknown)
            {
                // This branch writes the field directly, so no change notification is raised for
                // the emptied name, unlike the else branch, which goes through the property.
                this.uSysMaxSourceName = string.Empty;
            }
            else
            {
                var usMaxSourceString = TranslationManager.TranslateObject(this.USysMaxSource);
                // For example a translated source "Module" gives " (Module)".
                this.USysMaxSourceName = " (" + usMaxSourceString + ")";
            }
        }

        /// <summary>
        /// Rebuilds the four checklist labels from the inverter's flags, the power factor and the
        /// tracker indices; without an inverter all four become empty.
        /// </summary>
        private void BuildChecklistLabels()
        {
            if (Inverter != null)
            {
                if (Inverter.IsUtilizingReacPower == true)
                {
                    // For example PowerFactor 0.95 gives " (cos φ = 0.95)", which is passed as the
                    // argument to the translated template; the trailing ":" is appended after
                    // translation.
                    var powerFactor = string.Format(" (cos φ = {0})", PowerFactor);
                    MaxDcPowerForChecklistLabel = TranslationManager.TranslateFormatted("systemTxt9", powerFactor) + ":";
                    MaxAcPowerEffectiveLabel = TranslationManager.TranslateFormatted("CheckList4Text", powerFactor) + ":";
                }
                else
                {
                    MaxDcPowerForChecklistLabel = TranslationManager.TranslateFormatted("systemTxt9", String.Empty) + ":";
                    MaxAcPowerEffectiveLabel = TranslationManager.TranslateFormatted("CheckList4Text", String.Empty) + ":";
                }

                if (Inverter.IsMultiString == true)
                {
                    // Tracker letters are joined with "/", for example A and B give "A/B".
                    var mppTrackers = String.Join("/", UsedMPPTrackerIndices.Select(x => x.ToString()).ToArray());

                    // Only " (A/B" is passed into the translated template, and the closing ")"
                    // plus ":" are appended after it, so the parenthesis always ends up at the end
                    // of the translated text.
                    IInvDcMaxWithTrackersLabel = TranslationManager.TranslateFormatted("CheckList17Text", " (" + mppTrackers) + "):";
                    IInvDcScMaxWithTrackersLabel = TranslationManager.TranslateFormatted("CheckList26Text", " (" + mppTrackers) + "):";
                }
                else
                {
                    IInvDcMaxWithTrackersLabel = TranslationManager.TranslateFormatted("CheckList17Text", String.Empty) + ":";
                    IInvDcScMaxWithTrackersLabel = TranslationManager.TranslateFormatted("CheckList26Text", String.Empty) + ":";
                }
            }
            else
            {
                MaxDcPowerForChecklistLabel = string.Empty;
                MaxAcPowerEffectiveLabel = string.Empty;
                IInvDcMaxWithTrackersLabel = string.Empty;
                IInvDcScMaxWithTrackersLabel = string.Empty;
            }
        }

        #endregion
        
        /// <summary>
        /// Adds no cleanup of its own to the base disposal.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
    }
}

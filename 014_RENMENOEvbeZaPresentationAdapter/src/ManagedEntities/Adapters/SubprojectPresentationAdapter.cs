/*
 * Presents one subproject to bindable views: each value property stores its field and raises a
 * change notification, and most numeric ones get a unit-aware container registered with
 * MeasuredValuesManager. AdditionalInitialization sets things up in order: it marks Name as
 * non-auto-commit, picks the first view state, links the cable-losses id to its adapter, builds
 * the generator and subinstallation collections, merges them into Children and registers the
 * containers. The EvaluationMessages setter filters and translates the result-view messages.
 * CheckResultViewEvaluationMessages then re-announces the child-wide counts and passes the check
 * up to a parent project adapter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
    /// Subproject presentation adapter.
    /// </summary>
    [Serializable]
    public class SubprojectPresentationAdapter : AbstractSingleEntityPresentationAdapter<SubprojectPresentationAdapter>
    {
        /// <summary>
        /// Parent project managed id
        /// </summary>
        private Nullable<long> projectManagedId;

        private string name;

        private bool isVirtual;

        /// <summary>
        /// Raw evaluation results; only those whose Display includes ResultView become the
        /// translated strings in ResultViewEvaluationMessages.
        /// </summary>
        private NotifyingArrayList<EvaluationMessage> evaluationMessages;

        private Nullable<double> phase1Power;

        private Nullable<double> phase2Power;

        private Nullable<double> phase3Power;

        private Nullable<int> modulesTotalConnected;

        private Nullable<double> pvPeakPower;

        private Nullable<int> inverterCount;

        private Nullable<double> nominalACPower;

        private Nullable<double> effectiveACPower;

        private Nullable<double> effectivePowerRatio;

        private Nullable<double> energyYield;

        private Nullable<double> specEnergyYield;

        private Nullable<double> invEffectivness;

        private Nullable<double> energyUsability;

        private Nullable<double> performanceRatio;

        /// <summary>
        /// This id and the adapter field below are paired in AdditionalInitialization through
        /// ConnectManagedIdToPresentationAdapter.
        /// </summary>
        private Nullable<long> cableLossesFromYieldManagedId;

        private CableLossesPresentationAdapter cableLossesFromYield;

        private IProjectItemStateContainer subprojectState;

        private SubprojectViewState subprojectViewState;

        /// <summary>
        /// Gets or sets the parent project ManagedId.
        /// </summary>
        /// <value>
        /// The parent project ManagedId.
        /// </value>
        public Nullable<long> ParentManagedId
        {
            get
            {
                return this.projectManagedId;
            }

            set
            {
                this.projectManagedId = value;
                this.OnPropertyChanged(() => this.ParentManagedId);
            }
        }

        /// <summary>
        /// Gets the total collection of subproject children presentation adapters.
        /// The colletion consists of generators and subinstallations.
        /// </summary>
        /// <value>
        /// The total collection of subproject children presentation adapters.
        /// </value>
        public ObservableCollection<IManagedEntityPresentationAdapter> Children { get; private set; }

        /// <summary>
        /// Gets the collection of generator presentation adapters.
        /// </summary>
        /// <value>
        /// The collection of generator presentation adapters.
        /// </value>
        public ManagedPresentationAdapterCollection<GeneratorPresentationAdapter> Generators { get; private set; }

        /// <summary>
        /// Gets the collection of subinstallation presentation adapters.
        /// </summary>
        /// <value>
        /// The collection of subinstallation presentation adapters.
        /// </value>
        public ManagedPresentationAdapterCollection<SubinstallationPresentationAdapter> Subinstallations { get; private set; }

        /// <summary>
        /// Gets or sets the name of the subproject.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.OnPropertyChanged(() => this.Name);
            }
        }

        /// <summary>
        /// When set, AnyChildHasResultViewEvaluationMessages reports false whatever the message
        /// count is.
        /// </summary>
        public bool IsVirtual
        {
            get { return this.isVirtual; }
            set
            {
                this.isVirtual = value;
                this.OnPropertyChanged(() => IsVirtual);
            }
        }

        /// <summary>
        /// Assigning this needs AdditionalInitialization to have finished, because the refresh
        /// clears ResultViewEvaluationMessages, which is created only at its end. It also needs a
        /// non-null list, since the refresh calls Where on it.
        /// </summary>
        public NotifyingArrayList<EvaluationMessage> EvaluationMessages
        {
            get { return this.evaluationMessages; }
            set
            {
                this.evaluationMessages = value;
                // The refresh runs before the check, so the counts that
                // CheckResultViewEvaluationMessages announces already reflect the new list.
                RefreshResultViewEvaluationMessages();
                CheckResultViewEvaluationMessages();
                this.OnPropertyChanged(() => this.EvaluationMessages);
                // ResultViewEvaluationMessages keeps the same instance, only cleared and refilled,
                // but its change is still announced so listeners re-read it.
                this.OnPropertyChanged(() => this.ResultViewEvaluationMessages);
            }
        }

        /// <summary>
        /// Holds the translated result-view strings. The refresh clears and refills whatever
        /// instance this holds, so replacing it changes the list that later refreshes write into.
        /// </summary>
        public NotifyingArrayList<string> ResultViewEvaluationMessages { get; set; }

        public bool AnyChildHasResultViewEvaluationMessages
        { 
            get 
            {
                // False whenever IsVirtual is set; otherwise true once the total below is above
                // zero.
                return !this.IsVirtual && this.CountForAllResultViewEvaluationMessages > 0; 
            }
        }

        public int CountForAllResultViewEvaluationMessages
        {
            get
            {
                // Sums this subproject's strings with those of every generator and
                // subinstallation. For example, 2 here, generators holding 1 and 0, and one
                // subinstallation holding 3 give 6. Each child's ResultViewEvaluationMessages must
                // be non-null for the Sum to succeed.
                return this.ResultViewEvaluationMessages.Count +
                       this.Generators.Sum(x => x.ResultViewEvaluationMessages.Count) +
                       this.Subinstallations.Sum(x => x.ResultViewEvaluationMessages.Count);
            }
        }

        /// <summary>
        /// Only raises notifications and rebuilds no list. After announcing both derived
        /// properties, it asks a ProjectPresentationAdapter parent to do the same, so the totals
        /// further up get re-read. With any other parent, or none, the chain stops here.
        /// </summary>
        public void CheckResultViewEvaluationMessages()
        {
            this.OnPropertyChanged(() => this.AnyChildHasResultViewEvaluationMessages);
            this.OnPropertyChanged(() => this.CountForAllResultViewEvaluationMessages);
            if (this.Parent != null && this.Parent is ProjectPresentationAdapter)
            {
                ((this.Parent as ProjectPresentationAdapter)).CheckResultViewEvaluationMessages();
            }
        }
        
        /// <summary>
        /// Unlike the other values this is a plain double, so it reads 0 until set rather than
        /// null. It is backed by the private auto-property below, not by a field.
        /// </summary>
        public double ImbalanceLoad
        {
            get { return this.imbalanceLoad; }
            set
            {
                this.imbalanceLoad = value;
                this.OnPropertyChanged(() => this.ImbalanceLoad);
            }
        }

        private double imbalanceLoad { get; set; }

        public AdjustedPowerValueContainer ImbalanceLoadMeasuredValue { get; private set; }

        /// <summary>
        /// Each value property from here on has the same shape: the setter stores into its field
        /// and announces itself, and the paired MeasuredValue container is created and registered
        /// in AdditionalInitialization.
        /// </summary>
        public Nullable<double> ACPhase1Power
        {
            get { return this.phase1Power; }
            set
            {
                this.phase1Power = value;
                this.OnPropertyChanged(() => this.ACPhase1Power);
            }
        }

        public AdjustedPowerValueContainer ACPhase1PowerMeasuredValue { get; private set; }

        public Nullable<double> ACPhase2Power
        {
            get { return this.phase2Power; }
            set
            {
                this.phase2Power = value;
                this.OnPropertyChanged(() => this.ACPhase2Power);
            }
        }

        public AdjustedPowerValueContainer ACPhase2PowerMeasuredValue { get; private set; }

        public Nullable<double> ACPhase3Power
        {
            get { return this.phase3Power; }
            set
            {
                this.phase3Power = value;
                this.OnPropertyChanged(() => this.ACPhase3Power);
            }
        }

        public AdjustedPowerValueContainer ACPhase3PowerMeasuredValue { get; private set; }

        public Nullable<int> ModulesTotalConnected
        {
            get { return this.modulesTotalConnected; }
            set
            {
                this.modulesTotalConnected = value;
                this.OnPropertyChanged(() => this.ModulesTotalConnected);
            }
        }

        public NumberValueContainer ModulesTotalConnectedMeasuredValue { get; private set; }

        public Nullable<double> PGen
        {
            // PGen reads and writes the pvPeakPower field.
            get { return this.pvPeakPower; }
            set
            {
                this.pvPeakPower = value;
                this.OnPropertyChanged(() => this.PGen);
            }
        }

        public AdjustedPowerValueContainer PGenMeasuredValue { get; private set; }

        public Nullable<int> InverterCount
        {
            get { return this.inverterCount; }
            set
            {
                this.inverterCount = value;
                this.OnPropertyChanged(() => this.InverterCount);
            }
        }

        public NumberValueContainer InverterCountMeasuredValue { get; private set; }

        public Nullable<double> NominalACPower
        {
            get { return this.nominalACPower; }
            set
            {
                this.nominalACPower = value;
                this.OnPropertyChanged(() => this.NominalACPower);
            }
        }

        public AdjustedPowerValueContainer NominalACPowerMeasuredValue { get; private set; }

        public Nullable<double> EffectiveACPower
        {
            get { return this.effectiveACPower; }
            set
            {
                this.effectiveACPower = value;
                this.OnPropertyChanged(() => this.EffectiveACPower);
            }
        }

        public AdjustedPowerValueContainer EffectiveACPowerMeasuredValue { get; private set; }

        public Nullable<double> EffectivePowerRatio
        {
            get { return this.effectivePowerRatio; }
            set
            {
                this.effectivePowerRatio = value;
                this.OnPropertyChanged(() => this.EffectivePowerRatio);
            }
        }

        public PercentageValueContainer EffectivePowerRatioMeasuredValue { get; private set; }

        public Nullable<double> YearlyEnergyYield
        {
            get { return this.energyYield; }
            set
            {
                this.energyYield = value;
                this.OnPropertyChanged(() => this.YearlyEnergyYield);
            }
        }

        public AdjustedEnergyValueContainer YearlyEnergyYieldMeasuredValue { get; private set; }

        public Nullable<double> SpecEnergyYield
        {
            get { return this.specEnergyYield; }
            set
            {
                this.specEnergyYield = value;
                this.OnPropertyChanged(() => this.SpecEnergyYield);
            }
        }

        public PowerValueContainer SpecEnergyYieldMeasuredValue { get; private set; }

        public Nullable<double> InvEffectiveness
        {
            get { return this.invEffectivness; }
            set
            {
                this.invEffectivness = value;
                this.OnPropertyChanged(() => this.InvEffectiveness);
            }
        }

        public PercentageValueContainer InvEffectivenessMeasuredValue { get; private set; }

        public Nullable<double> EnergyUsability
        {
            get { return this.energyUsability; }
            set
            {
                this.energyUsability = value;
                this.OnPropertyChanged(() => this.EnergyUsability);
            }
        }

        public PercentageValueContainer EnergyUsabilityMeasuredValue { get; private set; }

        public Nullable<double> PerformanceRatio
        {
            get { return this.performanceRatio; }
            set
            {
                this.performanceRatio = value;
                this.OnPropertyChanged(() => this.PerformanceRatio);
            }
        }

        public PercentageValueContainer PerformanceRatioMeasuredValue { get; private set; }

        public Nullable<long> CableLossesFromYieldManagedId
        {
            get { return this.cableLossesFromYieldManagedId; }
            set
            {
                this.cableLossesFromYieldManagedId = value;
                this.OnPropertyChanged(() => this.CableLossesFromYieldManagedId);
            }
        }

        public CableLossesPresentationAdapter CableLossesFromYield
        {
            get { return this.cableLossesFromYield; }
            set
            {
                this.cableLossesFromYield = value;
                this.OnPropertyChanged(() => this.CableLossesFromYield);
            }
        }

        /// <summary>
        /// Links to subproject state in project items state container.
        /// </summary>
        public IProjectItemStateContainer SubprojectState
        {
            get
            {
                return this.subprojectState;
            }

            set
            {
                this.subprojectState = value;
                this.OnPropertyChanged(() => this.SubprojectState);
            }
        }

        public SubprojectViewState SubprojectViewState
        {
            get
            {
                return this.subprojectViewState;
            }

            set
            {
                this.subprojectViewState = value;
                this.OnPropertyChanged(() => this.SubprojectViewState);
            }
        }

        /// <summary>
        /// Only hands the arguments to the base. The collections, Children, the containers and
        /// ResultViewEvaluationMessages stay unset until AdditionalInitialization runs.
        /// </summary>
        public SubprojectPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
            : base(managedId, releaseCallback, factory)
        {
        }
        
        /// <summary>
        /// Order matters here. Children is built from Generators and Subinstallations, so those
        /// collections are created first. ResultViewEvaluationMessages is created last, so
        /// EvaluationMessages must not be assigned before this method finishes.
        /// </summary>
        protected override void AdditionalInitialization()
        {
            //// required non-auto commit properties
            this.AddNoPostActionRequiringProperty(x => x.Name);
            this.SubprojectViewState = SubprojectViewState.TP1; // select first tabitem

            // Pairs CableLossesFromYieldManagedId with CableLossesFromYield through the base
            // class, with autoPropagateProperty turned on.
            this.ConnectManagedIdToPresentationAdapter<SubprojectPresentationAdapter>(x => x.CableLossesFromYieldManagedId, x => x.CableLossesFromYield, autoPropagateProperty: true);
            
            //// create generator adapters
            this.Generators = this.CreateCollection<GeneratorPresentationAdapter, Subproject>(x => x.Generators);
            this.Subinstallations = this.CreateCollection<SubinstallationPresentationAdapter, Subproject>(x => x.Subinstallations);

            ////connect generator and subinstallations items to children collection
            this.Children = new ObservableCollection<IManagedEntityPresentationAdapter>();
            // Generators come first and subinstallations after, and Children is filled from
            // what the collections hold now and refilled when either collection changes.
            var children = this.Generators.Cast<IManagedEntityPresentationAdapter>().Concat(this.Subinstallations.Cast<IManagedEntityPresentationAdapter>());
            // Initial fill: with 2 generators and 1 subinstallation, Children ends up as generator
            // 1, generator 2, subinstallation 1.
            foreach (IManagedEntityPresentationAdapter item in children)
            {
                this.Children.Add(item);
            }

            // The casts skip subscribing for a collection type that does not implement
            // INotifyCollectionChanged; Children would then keep its initial fill. Both
            // collections share one handler.
            var generatorsNotifier = this.Generators as INotifyCollectionChanged;
            if (generatorsNotifier != null)
            {
                generatorsNotifier.CollectionChanged += this.OnChildCollectionChanged;
            }

            var subinstallationsNotifier = this.Subinstallations as INotifyCollectionChanged;
            if (subinstallationsNotifier != null)
            {
                subinstallationsNotifier.CollectionChanged += this.OnChildCollectionChanged;
            }

            // Each container is created and then registered against its property through an
            // expression naming that property, which is how MeasuredValuesManager pairs the two.
            this.ACPhase1PowerMeasuredValue = new AdjustedPowerValueContainer(true);
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.ACPhase1Power, this.ACPhase1PowerMeasuredValue);

            this.ACPhase2PowerMeasuredValue = new AdjustedPowerValueContainer(true);
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.ACPhase2Power, this.ACPhase2PowerMeasuredValue);

            this.ACPhase3PowerMeasuredValue = new AdjustedPowerValueContainer(true);
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.ACPhase3Power, this.ACPhase3PowerMeasuredValue);

            this.ImbalanceLoadMeasuredValue = new AdjustedPowerValueContainer(true);
            // Imbalance load is the power spread between the highest and lowest AC phase; it is shown in VA like the location's limit.
            this.ImbalanceLoadMeasuredValue.SwitchGroup(UnitOfMeasureGroup.VoltAmperes);
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.ImbalanceLoad, this.ImbalanceLoadMeasuredValue);

            this.ModulesTotalConnectedMeasuredValue = new NumberValueContainer(true);
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.ModulesTotalConnected, this.ModulesTotalConnectedMeasuredValue);

            // The peak power container is given the unit suffix "p".
            this.PGenMeasuredValue = new AdjustedPowerValueContainer(true) { UnitOfMeasureSuffix = "p" };
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.PGen, this.PGenMeasuredValue);

            this.InverterCountMeasuredValue = new NumberValueContainer(true);
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.InverterCount, this.InverterCountMeasuredValue);

            this.NominalACPowerMeasuredValue = new AdjustedPowerValueContainer(true);
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.NominalACPower, this.NominalACPowerMeasuredValue);

            this.EffectiveACPowerMeasuredValue = new AdjustedPowerValueContainer(true);
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.EffectiveACPower, this.EffectiveACPowerMeasuredValue);

            this.EffectivePowerRatioMeasuredValue = new PercentageValueContainer(true);
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.EffectivePowerRatio, this.EffectivePowerRatioMeasuredValue);

            this.YearlyEnergyYieldMeasuredValue = new AdjustedEnergyValueContainer(true);
            // This registration and the SpecEnergyYield one are the only ones given KiloWatt as an
            // extra argument; all the others use the two-argument form.
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.YearlyEnergyYield, this.YearlyEnergyYieldMeasuredValue, UnitOfMeasure.KiloWatt);

            // Set to kilowatts with the suffix "h/kWp". The "#0" format string shows a whole
            // number, so 1043.6 is displayed as 1044.
            this.SpecEnergyYieldMeasuredValue = new PowerValueContainer(true) { UnitOfMeasure = UnitOfMeasure.KiloWatt, UnitOfMeasureSuffix = "h/kWp", FormatString = "#0" };
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.SpecEnergyYield, this.SpecEnergyYieldMeasuredValue, UnitOfMeasure.KiloWatt);

            this.EnergyUsabilityMeasuredValue = new PercentageValueContainer(true);
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.EnergyUsability, this.EnergyUsabilityMeasuredValue);

            this.InvEffectivenessMeasuredValue = new PercentageValueContainer(true);
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.InvEffectiveness, this.InvEffectivenessMeasuredValue);

            this.PerformanceRatioMeasuredValue = new PercentageValueContainer(true);
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.PerformanceRatio, this.PerformanceRatioMeasuredValue);

            // Created last, so anything that refreshes result-view messages before this line would
            // reach a null list.
            this.ResultViewEvaluationMessages = new NotifyingArrayList<string>();
        }

        //// source property change of parent
        protected override void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Passes straight to the base handler with no extra work.
            base.OnPropertyChanged(sender, e);
        }

        public override void Translate()
        {
            // The base translation runs first. The result-view strings are then rebuilt from their
            // keys and values, so they follow the current translation. Their count depends only on
            // the Display filter, so it stays the same and no count notification is raised.
            base.Translate();
            this.RefreshResultViewEvaluationMessages();
        }

        private void OnChildCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Ignores e and rebuilds Children from scratch. Clear raises a Reset and each Add
            // raises its own event, so removing one of 3 children gives a Reset followed by 2
            // Adds. Generators still come before subinstallations, whatever changed.
            this.Children.Clear();
            var children = this.Generators.Cast<IManagedEntityPresentationAdapter>().Concat(this.Subinstallations.Cast<IManagedEntityPresentationAdapter>());
            foreach (IManagedEntityPresentationAdapter child in children)
            {
                this.Children.Add(child);
            }
        }

        private void RefreshResultViewEvaluationMessages()
        {
            this.ResultViewEvaluationMessages.Clear();
            // Keeps only messages whose Display contains ResultView; for example, 3 messages with
            // 2 marked for ResultView give 2 strings. Each is translated with its Key as the
            // format key and its Values as the format arguments, in list order.
            IEnumerable<EvaluationMessage> messages = this.EvaluationMessages.Where(x => x.Display.Contains(DisplayType.ResultView));
            foreach (EvaluationMessage message in messages)
            {
                var msg = TranslationManager.TranslateFormatted(message.Key, message.Values.ToArray());
                this.ResultViewEvaluationMessages.Add(msg);
            }
        }

        public override void Dispose()
        {
            // Defers entirely to the base class disposal.
            base.Dispose();
        }
    }
}

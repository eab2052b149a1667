/*
 * Holds the editable fields of one module type and exposes each as a property that raises a change
 * notification after storing its value, so bound views can follow edits. Most numeric properties
 * get a paired value container, which AdditionalInitialization creates and registers with
 * MeasuredValuesManager along with a display format and, for most, a unit. Until
 * AdditionalInitialization has run, every MeasuredValue property is still null, because nothing
 * else assigns them. GroundingString is derived text that only Translate writes, so it reflects
 * Grounding only as of the last Translate call.
 */
using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;
using RENMENO.EvbeZa.Domain;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    /// <summary>
    /// Passing its own type to the generic base is what lets the x =&gt; x.Property selectors in
    /// AdditionalInitialization name this class's properties directly. Every setter below follows
    /// one pattern: assign the field, then notify with the property's own name, so renaming a
    /// property keeps its notification in step without string edits.
    /// </summary>
    public class ModuleTypePresentationAdapter : AbstractSingleEntityPresentationAdapter<ModuleTypePresentationAdapter>, IGroundable, IModuleType
    {
        private Guid moduleTypeID;
        public Guid ModuleTypeID
        {
            get { return this.moduleTypeID; }
            // The notification fires on every assignment, even when the new value equals the old
            // one, so listeners must tolerate repeated notices for an unchanged value.
            set { this.moduleTypeID = value; this.OnPropertyChanged(() => this.ModuleTypeID); }
        }

        /// <summary>
        /// Nullable, unlike ModuleTypeID, so this integer key can be left without any value at all.
        /// </summary>
        private int? iD;
        public int? ID
        {
            get { return this.iD; }
            set { this.iD = value; this.OnPropertyChanged(() => this.ID); }
        }

        private string name;
        public string Name
        {
            get { return this.name; }
            set { this.name = value; this.OnPropertyChanged(() => this.Name); }
        }

        /// <summary>
        /// Manufacturer text and ModuleManufacturerID are stored separately; setting one never
        /// updates the other, so callers that change one must set both to keep them consistent.
        /// </summary>
        private string manufacturer;
        public string Manufacturer
        {
            get { return this.manufacturer; }
            set { this.manufacturer = value; this.OnPropertyChanged(() => this.Manufacturer); }
        }

        private Guid moduleManufacturerID;
        public Guid ModuleManufacturerID
        {
            get { return this.moduleManufacturerID; }
            set { this.moduleManufacturerID = value; this.OnPropertyChanged(() => this.ModuleManufacturerID); }
        }

        /// <summary>
        /// CellTechnology and CellTechnologyID are also independent fields with no link in this
        /// class; assigning the object does not copy its identifier into CellTechnologyID.
        /// </summary>
        private ICellTechnology cellTechnology;
        public ICellTechnology CellTechnology
        {
            get { return this.cellTechnology; }
            set { this.cellTechnology = value; this.OnPropertyChanged(() => this.CellTechnology); }
        }

        private int cellTechnologyID;
        public int CellTechnologyID
        {
            get { return this.cellTechnologyID; }
            set { this.cellTechnologyID = value; this.OnPropertyChanged(() => this.CellTechnologyID); }
        }

        /// <summary>
        /// Nullable, so a cell count can be left unset, whereas ModuleWidth and ModuleLength are
        /// plain doubles and always hold a number.
        /// </summary>
        private int? cellsCount;
        public int? CellsCount
        {
            get { return this.cellsCount; }
            set { this.cellsCount = value; this.OnPropertyChanged(() => this.CellsCount); }
        }

        private bool isRelevant;
        public bool IsRelevant
        {
            get { return this.isRelevant; }
            set { this.isRelevant = value; this.OnPropertyChanged(() => this.IsRelevant); }
        }

        private string comment;
        public string Comment
        {
            get { return this.comment; }
            set { this.comment = value; this.OnPropertyChanged(() => this.Comment); }
        }

        private double? moduleArea;
        public double? ModuleArea
        {
            get { return this.moduleArea; }
            set { this.moduleArea = value; this.OnPropertyChanged(() => this.ModuleArea); }
        }

        private double moduleWidth;
        public double ModuleWidth
        {
            get { return this.moduleWidth; }
            set { this.moduleWidth = value; this.OnPropertyChanged(() => this.ModuleWidth); }
        }
        /// <summary>
        /// Created and bound to ModuleWidth in AdditionalInitialization; the private setter means
        /// outside code can read the container but never replace it.
        /// </summary>
        public LengthValueContainer ModuleWidthMeasuredValue { get; private set; }

        private double moduleLength;
        public double ModuleLength
        {
            get { return this.moduleLength; }
            set { this.moduleLength = value; this.OnPropertyChanged(() => this.ModuleLength); }
        }
        public LengthValueContainer ModuleLengthMeasuredValue { get; private set; }

        private double? moduleWeight;
        public double? ModuleWeight
        {
            get { return this.moduleWeight; }
            set { this.moduleWeight = value; this.OnPropertyChanged(() => this.ModuleWeight); }
        }
        public MassValueContainer ModuleWeightMeasuredValue { get; private set; }

        /// <summary>
        /// The six properties from PModMPP through UModMax are non-nullable doubles whose
        /// containers are built with true as the constructor argument, while every other container
        /// in this class is built with false.
        /// </summary>
        private double pModMPP;
        public double PModMPP
        {
            get { return this.pModMPP; }
            set { this.pModMPP = value; this.OnPropertyChanged(() => this.PModMPP); }
        }
        public PowerValueContainer PModMPPMeasuredValue { get; private set; }

        private double uModMPP;
        public double UModMPP
        {
            get { return this.uModMPP; }
            set { this.uModMPP = value; this.OnPropertyChanged(() => this.UModMPP); }
        }
        public VoltageValueContainer UModMPPMeasuredValue { get; private set; }

        private double iModMPP;
        public double IModMPP
        {
            get { return this.iModMPP; }
            set { this.iModMPP = value; this.OnPropertyChanged(() => this.IModMPP); }
        }
        public CurrentValueContainer IModMPPMeasuredValue { get; private set; }

        private double uMod0;
        public double UMod0
        {
            get { return this.uMod0; }
            set { this.uMod0 = value; this.OnPropertyChanged(() => this.UMod0); }
        }
        public VoltageValueContainer UMod0MeasuredValue { get; private set; }

        private double iModSC;
        public double IModSC
        {
            get { return this.iModSC; }
            set { this.iModSC = value; this.OnPropertyChanged(() => this.IModSC); }
        }
        public CurrentValueContainer IModSCMeasuredValue { get; private set; }

        private double uModMax;
        public double UModMax
        {
            get { return this.uModMax; }
            set { this.uModMax = value; this.OnPropertyChanged(() => this.UModMax); }
        }
        public VoltageValueContainer UModMaxMeasuredValue { get; private set; }

        /// <summary>
        /// The general flag and the positive and negative flags are three independent booleans; no
        /// setter here derives one from the others or from Grounding.
        /// </summary>
        private bool isGeneratorGroundRequired;
        public bool IsGeneratorGroundRequired
        {
            get { return this.isGeneratorGroundRequired; }
            set { this.isGeneratorGroundRequired = value; this.OnPropertyChanged(() => this.IsGeneratorGroundRequired); }
        }

        private bool isPositiveGeneratorGroundRequired;
        public bool IsPositiveGeneratorGroundRequired
        {
            get { return this.isPositiveGeneratorGroundRequired; }
            set { this.isPositiveGeneratorGroundRequired = value; this.OnPropertyChanged(() => this.IsPositiveGeneratorGroundRequired); }
        }

        private bool isNegativeGeneratorGroundRequired;
        public bool IsNegativeGeneratorGroundRequired
        {
            get { return this.isNegativeGeneratorGroundRequired; }
            set { this.isNegativeGeneratorGroundRequired = value; this.OnPropertyChanged(() => this.IsNegativeGeneratorGroundRequired); }
        }

        /// <summary>
        /// Changing Grounding does not refresh GroundingString; Translate must be called
        /// afterwards, or the displayed text stays at the previous value.
        /// </summary>
        private Grounding grounding;
        public Grounding Grounding
        {
            get { return this.grounding; }
            set { this.grounding = value; this.OnPropertyChanged(() => this.Grounding); }
        }

        /// <summary>
        /// The Temp properties come in absolute and rel pairs for each quantity; the two halves of
        /// a pair are plain separate fields and are not computed from each other here.
        /// </summary>
        private double? tempModUMPP;
        public double? TempModUMPP
        {
            get { return this.tempModUMPP; }
            set { this.tempModUMPP = value; this.OnPropertyChanged(() => this.TempModUMPP); }
        }
        public VoltageValueContainer TempModUMPPMeasuredValue { get; private set; }

        private double? tempModUMPPrel;
        public double? TempModUMPPrel
        {
            get { return this.tempModUMPPrel; }
            set { this.tempModUMPPrel = value; this.OnPropertyChanged(() => this.TempModUMPPrel); }
        }
        public PercentageValueContainer TempModUMPPrelMeasuredValue { get; private set; }

        private double tempModU0;
        public double TempModU0
        {
            get { return this.tempModU0; }
            set { this.tempModU0 = value; this.OnPropertyChanged(() => this.TempModU0); }
        }
        public VoltageValueContainer TempModU0MeasuredValue { get; private set; }

        private double tempModU0rel;
        public double TempModU0rel
        {
            get { return this.tempModU0rel; }
            set { this.tempModU0rel = value; this.OnPropertyChanged(() => this.TempModU0rel); }
        }
        public PercentageValueContainer TempModU0relMeasuredValue { get; private set; }

        private double? tempModIMPP;
        public double? TempModIMPP
        {
            get { return this.tempModIMPP; }
            set { this.tempModIMPP = value; this.OnPropertyChanged(() => this.TempModIMPP); }
        }
        public CurrentValueContainer TempModIMPPMeasuredValue { get; private set; }

        private double? tempModIMPPrel;
        public double? TempModIMPPrel
        {
            get { return this.tempModIMPPrel; }
            set { this.tempModIMPPrel = value; this.OnPropertyChanged(() => this.TempModIMPPrel); }
        }
        public PercentageValueContainer TempModIMPPrelMeasuredValue { get; private set; }

        private double? tempModISCrel;
        public double? TempModISCrel
        {
            get { return this.tempModISCrel; }
            set { this.tempModISCrel = value; this.OnPropertyChanged(() => this.TempModISCrel); }
        }
        public PercentageValueContainer TempModISCrelMeasuredValue { get; private set; }

        private double? tempModISC;
        public double? TempModISC
        {
            get { return this.tempModISC; }
            set { this.tempModISC = value; this.OnPropertyChanged(() => this.TempModISC); }
        }
        public CurrentValueContainer TempModISCMeasuredValue { get; private set; }

        /// <summary>
        /// Each tolerance has a percentage value with a container and an abs companion without one,
        /// so the abs values are never registered with MeasuredValuesManager and get no unit
        /// handling.
        /// </summary>
        private double? toleranceModUMPP;
        public double? ToleranceModUMPP
        {
            get { return this.toleranceModUMPP; }
            set { this.toleranceModUMPP = value; this.OnPropertyChanged(() => this.ToleranceModUMPP); }
        }
        public PercentageValueContainer ToleranceModUMPPMeasuredValue { get; private set; }

        /// <summary>
        /// No MeasuredValue container exists for this or the other abs tolerance properties.
        /// </summary>
        private double? toleranceModUMPPabs;
        public double? ToleranceModUMPPabs
        {
            get { return this.toleranceModUMPPabs; }
            set { this.toleranceModUMPPabs = value; this.OnPropertyChanged(() => this.ToleranceModUMPPabs); }
        }

        private double? toleranceModU0;
        public double? ToleranceModU0
        {
            get { return this.toleranceModU0; }
            set { this.toleranceModU0 = value; this.OnPropertyChanged(() => this.ToleranceModU0); }
        }
        public PercentageValueContainer ToleranceModU0MeasuredValue { get; private set; }

        private double? toleranceModU0abs;
        public double? ToleranceModU0abs
        {
            get { return this.toleranceModU0abs; }
            set { this.toleranceModU0abs = value; this.OnPropertyChanged(() => this.ToleranceModU0abs); }
        }

        private double? toleranceModIMPP;
        public double? ToleranceModIMPP
        {
            get { return this.toleranceModIMPP; }
            set { this.toleranceModIMPP = value; this.OnPropertyChanged(() => this.ToleranceModIMPP); }
        }
        public PercentageValueContainer ToleranceModIMPPMeasuredValue { get; private set; }

        private double? toleranceModIMPPabs;
        public double? ToleranceModIMPPabs
        {
            get { return this.toleranceModIMPPabs; }
            set { this.toleranceModIMPPabs = value; this.OnPropertyChanged(() => this.ToleranceModIMPPabs); }
        }

        private double? toleranceModISC;
        public double? ToleranceModISC
        {
            get { return this.toleranceModISC; }
            set { this.toleranceModISC = value; this.OnPropertyChanged(() => this.ToleranceModISC); }
        }
        public PercentageValueContainer ToleranceModISCMeasuredValue { get; private set; }

        private double? toleranceModISCabs;
        public double? ToleranceModISCabs
        {
            get { return this.toleranceModISCabs; }
            set { this.toleranceModISCabs = value; this.OnPropertyChanged(() => this.ToleranceModISCabs); }
        }

        /// <summary>
        /// EtaMod is a non-nullable double shown as a percentage through EtaModMeasuredValue.
        /// </summary>
        private double etaMod;
        public double EtaMod
        {
            get { return this.etaMod; }
            set { this.etaMod = value; this.OnPropertyChanged(() => this.EtaMod); }
        }
        public PercentageValueContainer EtaModMeasuredValue { get; private set; }

        private bool isUserDefined;
        public bool IsUserDefined
        {
            get { return this.isUserDefined; }
            set { this.isUserDefined = value; this.OnPropertyChanged(() => this.IsUserDefined); }
        }

        /// <summary>
        /// Derived display text: only Translate assigns it, and the private setter still raises a
        /// notification so bindings see each refreshed translation.
        /// </summary>
        private string groundingString;
        public string GroundingString
        {
            get { return groundingString; }
            private set { groundingString = value; OnPropertyChanged(() => GroundingString); }
        }

        /// <summary>
        /// Declared after GroundingString but registered like the other tolerance percentages; it
        /// is the only one of them without a FormatString.
        /// </summary>
        private double? tolerancePModMPP;
        public double? TolerancePModMPP
        {
            get { return this.tolerancePModMPP; }
            set { this.tolerancePModMPP = value; this.OnPropertyChanged(() => this.TolerancePModMPP); }
        }
        public PercentageValueContainer TolerancePModMPPMeasuredValue { get; private set; }

        /// <summary>
        /// Passes its arguments straight to the base and sets no fields, so every property starts
        /// at its type's default and all containers are null until AdditionalInitialization runs.
        /// </summary>
        public ModuleTypePresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
            : base(managedId, releaseCallback, factory)
        { }

        /// <summary>
        /// Returns false for every instance, regardless of any property value.
        /// </summary>
        protected override bool IsAutoCommitOverridable()
        {
            return false;
        }

        /// <summary>
        /// Each block builds one container, sets its format and unit, and immediately registers it
        /// against its property, so the container must exist before its registration call. The
        /// FormatString values are .NET custom numeric formats; for example "#0" turns a width of
        /// 1650.4 into "1650" and "#0.00" turns 8.5 into "8.50".
        /// </summary>
        protected override void AdditionalInitialization()
        {
            ModuleWidthMeasuredValue = new LengthValueContainer(false) { FormatString = "#0", UnitOfMeasure = UnitOfMeasure.MilliMeter };
            // Width and length are the only registrations that pass three units, MilliMeter twice
            // and then Inch, while the other registrations pass one unit or none.
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ModuleWidth, ModuleWidthMeasuredValue,
                UnitOfMeasure.MilliMeter, UnitOfMeasure.MilliMeter, UnitOfMeasure.Inch);

            ModuleLengthMeasuredValue = new LengthValueContainer(false) { FormatString = "#0", UnitOfMeasure = UnitOfMeasure.MilliMeter };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ModuleLength, ModuleLengthMeasuredValue,
                UnitOfMeasure.MilliMeter, UnitOfMeasure.MilliMeter, UnitOfMeasure.Inch);

            // Weight sets a unit but no FormatString, so its text uses whatever format the
            // container has by default.
            ModuleWeightMeasuredValue = new MassValueContainer(false) { UnitOfMeasure = UnitOfMeasure.KiloGramm };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ModuleWeight, ModuleWeightMeasuredValue, UnitOfMeasure.KiloGramm);

            // This registration and the five after it give no UnitOfMeasure, either on the
            // container or in the RegisterMeasuredValue call; this one also sets
            // UnitOfMeasureSuffix to "p".
            PModMPPMeasuredValue = new PowerValueContainer(true) { UnitOfMeasureSuffix = "p" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.PModMPP, PModMPPMeasuredValue);

            UModMPPMeasuredValue = new VoltageValueContainer(true) { FormatString = "#0.00" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.UModMPP, UModMPPMeasuredValue);

            IModMPPMeasuredValue = new CurrentValueContainer(true) { FormatString = "#0.00" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.IModMPP, IModMPPMeasuredValue);

            UMod0MeasuredValue = new VoltageValueContainer(true) { FormatString = "#0.00" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.UMod0, UMod0MeasuredValue);

            IModSCMeasuredValue = new CurrentValueContainer(true) { FormatString = "#0.00" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.IModSC, IModSCMeasuredValue);

            // Unlike the four voltage and current values above it, UModMax sets no FormatString.
            UModMaxMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.UModMax, UModMaxMeasuredValue);

            // Absolute Temp values use milli units with one decimal for voltage and two for
            // current, for example 4.25 with "#0.0" becomes "4.3" on the MilliVolt container.
            TempModUMPPMeasuredValue = new VoltageValueContainer(false) { FormatString = "#0.0", UnitOfMeasure = UnitOfMeasure.MilliVolt };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.TempModUMPP, TempModUMPPMeasuredValue, UnitOfMeasure.MilliVolt);

            // The rel Temp values are percentages with four decimals, so a value of -0.3 is shown
            // as "-0.3000".
            TempModUMPPrelMeasuredValue = new PercentageValueContainer(false) { FormatString = "#0.0000" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.TempModUMPPrel, TempModUMPPrelMeasuredValue, UnitOfMeasure.Percent);

            TempModU0MeasuredValue = new VoltageValueContainer(false) { FormatString = "#0.0", UnitOfMeasure = UnitOfMeasure.MilliVolt };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.TempModU0, TempModU0MeasuredValue, UnitOfMeasure.MilliVolt);

            TempModU0relMeasuredValue = new PercentageValueContainer(false) { FormatString = "#0.0000" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.TempModU0rel, TempModU0relMeasuredValue, UnitOfMeasure.Percent);

            TempModIMPPMeasuredValue = new CurrentValueContainer(false) { FormatString = "#0.00", UnitOfMeasure = UnitOfMeasure.MilliAmpere };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.TempModIMPP, TempModIMPPMeasuredValue, UnitOfMeasure.MilliAmpere);

            TempModIMPPrelMeasuredValue = new PercentageValueContainer(false) { FormatString = "#0.0000" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.TempModIMPPrel, TempModIMPPrelMeasuredValue, UnitOfMeasure.Percent);

            TempModISCMeasuredValue = new CurrentValueContainer(false) { FormatString = "#0.00", UnitOfMeasure = UnitOfMeasure.MilliAmpere };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.TempModISC, TempModISCMeasuredValue, UnitOfMeasure.MilliAmpere);

            TempModISCrelMeasuredValue = new PercentageValueContainer(false) { FormatString = "#0.0000" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.TempModISCrel, TempModISCrelMeasuredValue, UnitOfMeasure.Percent);

            // Voltage tolerances show one decimal and current tolerances two, so 3.14 becomes
            // "3.1" here but "3.14" for ToleranceModIMPP.
            ToleranceModUMPPMeasuredValue = new PercentageValueContainer(false) { FormatString = "#0.0" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ToleranceModUMPP, ToleranceModUMPPMeasuredValue, UnitOfMeasure.Percent);

            ToleranceModU0MeasuredValue = new PercentageValueContainer(false) { FormatString = "#0.0" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ToleranceModU0, ToleranceModU0MeasuredValue, UnitOfMeasure.Percent);

            ToleranceModIMPPMeasuredValue = new PercentageValueContainer(false) { FormatString = "#0.00" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ToleranceModIMPP, ToleranceModIMPPMeasuredValue, UnitOfMeasure.Percent);

            ToleranceModISCMeasuredValue = new PercentageValueContainer(false) { FormatString = "#0.00" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.ToleranceModISC, ToleranceModISCMeasuredValue, UnitOfMeasure.Percent);

            // Registered as a percentage like the others, but with no FormatString set on the
            // container.
            TolerancePModMPPMeasuredValue = new PercentageValueContainer(false);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.TolerancePModMPP, TolerancePModMPPMeasuredValue, UnitOfMeasure.Percent);

            // "0.00" and "#0.00" give the same text for this format, always at least one integer
            // digit and exactly two decimals, so 0.5 is shown as "0.50".
            EtaModMeasuredValue = new PercentageValueContainer(false) { FormatString = "0.00" };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.EtaMod, EtaModMeasuredValue, UnitOfMeasure.Percent);
        }

        /// <summary>
        /// The only writer of GroundingString: it passes the current Grounding to
        /// TranslationManager.TranslateObject and stores the result. Call it again after Grounding
        /// changes, because the Grounding setter does not do so.
        /// </summary>
        public override void Translate()
        {
            this.GroundingString = TranslationManager.TranslateObject(Grounding);
        }
    }
}

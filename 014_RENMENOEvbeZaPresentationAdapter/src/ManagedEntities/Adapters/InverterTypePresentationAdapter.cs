/*
 * Holds one inverter type's data as bindable properties, most of whose setters store a backing
 * field and raise a change notification through the base class. AdditionalInitialization creates
 * unit-aware value containers and registers each with MeasuredValuesManager against the raw
 * numeric property it shows. The OnPropertyChanged override watches specific property names to
 * keep derived values in step. Per-tracker current arrays become container arrays, and the DC one
 * is joined into a display string. The power factor gets its absolute value, and the
 * reactive-power flag switches the AC power unit group and rebuilds a label. Translate recomputes
 * the localized phase text and both composed strings.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    /// <summary>
    /// Single-entity adapter whose generic argument is its own type, so registration lambdas such
    /// as x =&gt; x.PInvDCmax are typed against this class.
    /// </summary>
    public class InverterTypePresentationAdapter : AbstractSingleEntityPresentationAdapter<InverterTypePresentationAdapter>
    {
        #region Fields

        /// <summary>
        /// Backing field for ID; it is not one of the public fields documented below.
        /// </summary>
        private int iD;
        /// <summary>
        /// Inverter name
        /// </summary>
        public string name;
        /// <summary>
        /// Comment
        /// </summary>
        public string comment;
        public string image;
        /// <summary>
        /// Phases count
        /// </summary>
        public int phasesCount;
        /// <summary>
        /// Backing field for GridCode, a contracts type that is stored and notified as a whole.
        /// </summary>
        private GridCode gridCode;
        /// <summary>
        /// Maximum efficiency
        /// </summary>
        public double etaInvMax;
        /// <summary>
        /// European efficiency
        /// </summary>
        public double etaInvEuropean;
        /// <summary>
        /// Minimum power factor
        /// </summary>
        public double powerFactorMin;

        /// <summary>
        /// Absolute value of the minimum power factor
        /// </summary>
        public double powerFactorMinAbs;
        /// <summary>
        /// Lower and upper grid frequency bounds, stored as plain doubles with no value container
        /// registered for them.
        /// </summary>
        private double gridFrequFrom;
        private double gridFrequTo;
        private bool isSunnyBoy;
        private bool isSunnyMiniCentral;
        private bool isSunnyTripower;
        private bool isSunnyCentral;
        private bool isWithTransformer;
        private bool isUtilizingReacPower;
        private bool isIndoor;
        private bool isWithoutTransformer;
        private bool isMultiString;
        private bool isOutdoor;
        private bool isRelevant;
        /// <summary>
        /// Image byte arrays are held as given; their setters raise no change notification, so
        /// bound views are not told when they are replaced.
        /// </summary>
        private byte[] largeImage;
        private byte[] smallImage;
        private double uInvACFrom;
        private double uInvACTo;
        /// <summary>
        /// Per-input parallel string counts, kept as doubles; nothing here derives a display value
        /// from them.
        /// </summary>
        private double[] stringsParallelCount;
        private double pInvDCmax;
        private double pInvACmax;
        private double pInvACnom;
        private double uInvMPPminFrom;
        private double uInvPVmin;
        private double uInvPVmax;
        private double uInvDCmax;
        private double uInvDCnom;
        /// <summary>
        /// Maximum DC input current per tracker in base units, and the source array for
        /// IInvDCMaxMeasuredValues.
        /// </summary>
        private double[] iInvDCMax;
        private string protection;
        /// <summary>
        /// Short-circuit currents per tracker; entries may be null and are passed as they stand to
        /// the containers.
        /// </summary>
        private double?[] iInvSCMax;
        /// <summary>
        /// Slash-separated text built from IInvDCMaxMeasuredValues, one part per tracker.
        /// </summary>
        private string maxIInvDcForTrackersString;
        private double width;
        private double height;
        private double depth;
        private double weight;
        /// <summary>
        /// Localized caption for the maximum DC power, whose text depends on IsUtilizingReacPower.
        /// </summary>
        private string maxDcPowerLabel;

        #endregion

        #region Ctor

        /// <summary>
        /// Every argument goes to the base constructor and no state is set here; the value
        /// containers are created in AdditionalInitialization instead.
        /// </summary>
        public InverterTypePresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
            : base(managedId, releaseCallback, factory)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns false for every instance, so the base class's auto-commit override check is
        /// always negative for inverter types.
        /// </summary>
        protected override bool IsAutoCommitOverridable()
        {
            return false;
        }

        /// <summary>
        /// Builds one container per scalar measured property and registers it with the lambda that
        /// selects the raw value. The two per-tracker current arrays are not registered here,
        /// because their containers are rebuilt element by element whenever the arrays change.
        /// </summary>
        protected override void AdditionalInitialization()
        {
            // The three power values use AdjustedPowerValueContainer with no explicit unit list.
            // PInvACmax's container is the one OnPropertyChanged later moves between the Watts and
            // VoltAmperes groups.
            PInvDCmaxMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.PInvDCmax, PInvDCmaxMeasuredValue);
            PInvACmaxMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.PInvACmax, PInvACmaxMeasuredValue);
            PInvACnomMeasuredValue = new AdjustedPowerValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.PInvACnom, PInvACnomMeasuredValue);

            // The DC-side voltage values each get their own VoltageValueContainer, registered
            // without explicit units.
            UInvMPPminFromMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.UInvMPPminFrom, UInvMPPminFromMeasuredValue);
            UInvPVminMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.UInvPVmin, UInvPVminMeasuredValue);
            UInvPVmaxMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.UInvPVmax, UInvPVmaxMeasuredValue);
            UInvDCmaxMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.UInvDCmax, UInvDCmaxMeasuredValue);
            UInvDCnomMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.UInvDCnom, UInvDCnomMeasuredValue);

            // AC voltage range containers; the upper bound is registered before the lower one,
            // with no dependency between the two.
            UInvACToMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.UInvACTo, UInvACToMeasuredValue);
            UInvACFromMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.UInvACFrom, UInvACFromMeasuredValue);

            // Efficiencies are registered with UnitOfMeasure.Percent as the only unit argument,
            // unlike the power and voltage values.
            EtaInvMaxMeasuredValue = new PercentageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.EtaInvMax, EtaInvMaxMeasuredValue, UnitOfMeasure.Percent);
            EtaInvEuropeanMeasuredValue = new PercentageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.EtaInvEuropean, EtaInvEuropeanMeasuredValue, UnitOfMeasure.Percent);

            // Each dimension's container starts in millimetres and is registered with millimetre
            // twice and then inch. This keeps millimetre and inch available for the length values.
            WidthMeasuredValue = new LengthValueContainer(true) { UnitOfMeasure = UnitOfMeasure.MilliMeter };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.Width, WidthMeasuredValue, UnitOfMeasure.MilliMeter, UnitOfMeasure.MilliMeter, UnitOfMeasure.Inch);
            HeightMeasuredValue = new LengthValueContainer(true) { UnitOfMeasure = UnitOfMeasure.MilliMeter };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.Height, HeightMeasuredValue, UnitOfMeasure.MilliMeter, UnitOfMeasure.MilliMeter, UnitOfMeasure.Inch);
            DepthMeasuredValue = new LengthValueContainer(true) { UnitOfMeasure = UnitOfMeasure.MilliMeter };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.Depth, DepthMeasuredValue, UnitOfMeasure.MilliMeter, UnitOfMeasure.MilliMeter, UnitOfMeasure.Inch);
            // Weight is fixed to kilograms both on the container and in the registration.
            WeightMeasuredValue = new MassValueContainer(true) { UnitOfMeasure = UnitOfMeasure.KiloGramm };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.Weight, WeightMeasuredValue, UnitOfMeasure.KiloGramm);
        }

        /// <summary>
        /// The base handler runs first, then each check is a separate if rather than else-if, so
        /// exactly the branch matching e.PropertyName runs. The compared strings must equal the
        /// property names raised by the setters; renaming a property without updating them silently
        /// stops the matching rebuild.
        /// </summary>
        protected override void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // A new IInvDCMax array replaces the whole container array. That raises
            // "IInvDCMaxMeasuredValues", which the later check in this same method turns into a
            // new joined string.
            if (e.PropertyName == "IInvDCMax")
            {
                BuildIInvMaxDCMeasuredValues();
            }
            // Short-circuit currents get their own container array but no joined string.
            if (e.PropertyName == "IInvSCMax")
            {
                BuildIInvMaxSCMeasuredValues();
            }
            // This is the second step of the chain started by IInvDCMax; it runs whenever the
            // container array is reassigned through BuildIInvMaxDCMeasuredValues.
            if (e.PropertyName == "IInvDCMaxMeasuredValues")
            {
                BuildMaxIInvDcForTrackersString();
            }
            // Keeps the absolute copy in step, so a PowerFactorMin of -0.9 sets PowerFactorMinAbs
            // to 0.9. Setting PowerFactorMinAbs directly does not write back to PowerFactorMin.
            if (e.PropertyName == "PowerFactorMin")
            {
                PowerFactorMinAbs = Math.Abs(PowerFactorMin);
            }
            // Reactive-power use moves the maximum AC power display to volt-amperes, otherwise to
            // watts. The DC power label is rebuilt because its suffix depends on the same flag.
            if (e.PropertyName == "IsUtilizingReacPower")
            {
                if (IsUtilizingReacPower)
                {
                    PInvACmaxMeasuredValue.SwitchGroup(UnitOfMeasureGroup.VoltAmperes);
                }
                else
                {
                    PInvACmaxMeasuredValue.SwitchGroup(UnitOfMeasureGroup.Watts);
                }
                BuildMaxDcPowerLabel();
            }
        }

        #endregion

        #region Properties

        #region Data

        /// <summary>
        /// The ID is stored and notified like the other data properties; no handler here reacts to
        /// its change.
        /// </summary>
        public int ID
        {
            get
            {
                return iD;
            }
            set
            {
                iD = value;
                OnPropertyChanged(() => ID);
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                OnPropertyChanged(()=>Name);
            }
        }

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

        public string Image
        {
            get
            {
                return image;
            }

            set
            {
                image = value;
                OnPropertyChanged(() => Image);
            }
        }

        public int PhasesCount
        {
            get
            {
                return phasesCount;
            }

            set
            {
                phasesCount = value;
                OnPropertyChanged(() => PhasesCount);
            }
        }

        /// <summary>
        /// Set only by Translate, and only for one or three phases; it raises no change
        /// notification. For any other count it keeps its previous value, which is null before the
        /// first matching Translate.
        /// </summary>
        public string PhasesCountText { get; private set; }

        /// <summary>
        /// Notifies on every assignment, even when the same GridCode is assigned again; the other
        /// setters behave the same way.
        /// </summary>
        public GridCode GridCode
        {
            get
            {
                return gridCode;
            }

            set
            {
                gridCode = value;
                OnPropertyChanged(() => GridCode);
            }
        }

        public double EtaInvMax
        {
            get
            {
                return etaInvMax;
            }

            set
            {
                etaInvMax = value;
                OnPropertyChanged(() => EtaInvMax);
            }
        }


        /// <summary>
        /// Display container for EtaInvMax, assigned once in AdditionalInitialization; the private
        /// setter prevents outside replacement.
        /// </summary>
        public PercentageValueContainer EtaInvMaxMeasuredValue { get; private set; }

        public double EtaInvEuropean
        {
            get
            {
                return etaInvEuropean;
            }

            set
            {
                etaInvEuropean = value;
                OnPropertyChanged(() => EtaInvEuropean);
            }
        }

        public PercentageValueContainer EtaInvEuropeanMeasuredValue { get; private set; }

        public double PowerFactorMin
        {
            get
            {
                return powerFactorMin;
            }

            set
            {
                powerFactorMin = value;
                OnPropertyChanged(() => PowerFactorMin);
            }
        }

        /// <summary>
        /// Usually written by the PowerFactorMin handler, but the public setter also allows direct
        /// assignment, which lasts until PowerFactorMin next changes.
        /// </summary>
        public double PowerFactorMinAbs
        {
            get
            {
                return powerFactorMinAbs;
            }

            set
            {
                powerFactorMinAbs = value;
                OnPropertyChanged(() => PowerFactorMinAbs);
            }
        }

        public double GridFrequFrom
        {
            get
            {
                return gridFrequFrom;
            }

            set
            {
                gridFrequFrom = value;
                OnPropertyChanged(() => GridFrequFrom);
            }
        }

        public double GridFrequTo
        {
            get
            {
                return gridFrequTo;
            }

            set
            {
                gridFrequTo = value;
                OnPropertyChanged(()=>GridFrequTo);
            }
        }

        public bool IsSunnyBoy
        {
            get
            {
                return isSunnyBoy;
            }

            set
            {
                isSunnyBoy = value;
                OnPropertyChanged(() => IsSunnyBoy);
            }
        }

        public bool IsSunnyMiniCentral
        {
            get
            {
                return isSunnyMiniCentral;
            }

            set
            {
                isSunnyMiniCentral = value;
                OnPropertyChanged(() => IsSunnyMiniCentral);
            }
        }

        public bool IsSunnyTripower
        {
            get
            {
                return isSunnyTripower;
            }

            set
            {
                isSunnyTripower = value;
                OnPropertyChanged(() => IsSunnyTripower);
            }
        }

        public bool IsSunnyCentral
        {
            get
            {
                return isSunnyCentral;
            }

            set
            {
                isSunnyCentral = value;
                OnPropertyChanged(() => IsSunnyCentral);
            }
        }

        public bool IsWithTransformer
        {
            get
            {
                return isWithTransformer;
            }

            set
            {
                isWithTransformer = value;
                OnPropertyChanged(() => IsWithTransformer);
            }
        }

        /// <summary>
        /// Changing this flag drives both the PInvACmax unit group switch and the MaxDcPowerLabel
        /// rebuild in OnPropertyChanged.
        /// </summary>
        public bool IsUtilizingReacPower
        {
            get
            {
                return isUtilizingReacPower;
            }

            set
            {
                isUtilizingReacPower = value;
                OnPropertyChanged(() => IsUtilizingReacPower);
            }
        }

        public bool IsIndoor
        {
            get
            {
                return isIndoor;
            }

            set
            {
                isIndoor = value;
                OnPropertyChanged(() => IsIndoor);
            }
        }

        public bool IsWithoutTransformer
        {
            get
            {
                return isWithoutTransformer;
            }

            set
            {
                isWithoutTransformer = value;
                OnPropertyChanged(() => IsWithoutTransformer);
            }
        }

        public bool IsMultiString
        {
            get
            {
                return isMultiString;
            }

            set
            {
                isMultiString = value;
                OnPropertyChanged(() => IsMultiString);
            }
        }

        public bool IsOutdoor
        {
            get
            {
                return isOutdoor;
            }

            set
            {
                isOutdoor = value;
                OnPropertyChanged(() => IsOutdoor);
            }
        }

        public bool IsRelevant
        {
            get
            {
                return isRelevant;
            }

            set
            {
                isRelevant = value;
                OnPropertyChanged(() => IsRelevant);
            }
        }

        /// <summary>
        /// Unlike most data properties, this setter only stores the array and raises no
        /// notification; SmallImage behaves the same way.
        /// </summary>
        public byte[] LargeImage
        {
            get
            {
                return largeImage;
            }

            set
            {
                largeImage = value;
            }
        }

        public byte[] SmallImage
        {
            get
            {
                return smallImage;
            }

            set
            {
                smallImage = value;
            }
        }

        public double UInvACFrom
        {
            get
            {
                return uInvACFrom;
            }

            set
            {
                uInvACFrom = value;
                OnPropertyChanged(() => UInvACFrom);
            }
        }

        public VoltageValueContainer UInvACFromMeasuredValue { get;private set; }

        public double UInvACTo
        {
            get
            {
                return uInvACTo;
            }

            set
            {
                uInvACTo = value;
                OnPropertyChanged(() => UInvACTo);
            }
        }

        public VoltageValueContainer UInvACToMeasuredValue { get; private set; }

        /// <summary>
        /// Assigning a new array notifies, but changing elements inside the existing array does
        /// not.
        /// </summary>
        public double[] StringsParallelCount
        {
            get
            {
                return stringsParallelCount;
            }

            set
            {
                stringsParallelCount = value;
                OnPropertyChanged(() => StringsParallelCount);
            }
        }

        public double PInvDCmax
        {
            get
            {
                return pInvDCmax;
            }

            set
            {
                pInvDCmax = value;
                OnPropertyChanged(() => PInvDCmax);
            }
        }


        public AdjustedPowerValueContainer PInvDCmaxMeasuredValue { get; private set; }

        public double PInvACmax
        {
            get
            {
                return pInvACmax;
            }

            set
            {
                pInvACmax = value;
                OnPropertyChanged(() => PInvACmax);
            }
        }

        /// <summary>
        /// Its unit group follows IsUtilizingReacPower: VoltAmperes when the flag is true, Watts
        /// when it is false.
        /// </summary>
        public AdjustedPowerValueContainer PInvACmaxMeasuredValue { get; private set; }

        public double PInvACnom
        {
            get
            {
                return pInvACnom;
            }

            set
            {
                pInvACnom = value;
                OnPropertyChanged(() => PInvACnom);
            }
        }

        public AdjustedPowerValueContainer PInvACnomMeasuredValue { get; private set; }

        public double UInvMPPminFrom
        {
            get
            {
                return uInvMPPminFrom;
            }

            set
            {
                uInvMPPminFrom = value;
                OnPropertyChanged(() => UInvMPPminFrom);
            }
        }

        public VoltageValueContainer UInvMPPminFromMeasuredValue { get; private set; }

        public double UInvPVmin
        {
            get
            {
                return uInvPVmin;
            }

            set
            {
                uInvPVmin = value;
                OnPropertyChanged(() => UInvPVmin);
            }
        }

        public VoltageValueContainer UInvPVminMeasuredValue { get; private set; }

        public double UInvPVmax
        {
            get
            {
                return uInvPVmax;
            }

            set
            {
                uInvPVmax = value;
                OnPropertyChanged(() => UInvPVmax);
            }
        }

        public VoltageValueContainer UInvPVmaxMeasuredValue { get; private set; }

        public double UInvDCmax
        {
            get
            {
                return uInvDCmax;
            }

            set
            {
                uInvDCmax = value;
                OnPropertyChanged(() => UInvDCmax);
            }
        }

        public VoltageValueContainer UInvDCmaxMeasuredValue { get; private set; }

        public double UInvDCnom
        {
            get
            {
                return uInvDCnom;
            }

            set
            {
                uInvDCnom = value;
                OnPropertyChanged(() => UInvDCnom);
            }
        }

        public VoltageValueContainer UInvDCnomMeasuredValue { get; private set; }

        /// <summary>
        /// Must not be set to null, because the rebuild it triggers calls Select on the array, and
        /// LINQ throws ArgumentNullException for a null source. An empty array yields an empty
        /// container array and an empty joined string.
        /// </summary>
        public double[] IInvDCMax
        {
            get
            {
                return iInvDCMax;
            }

            set
            {
                iInvDCMax = value;
                OnPropertyChanged(() => IInvDCMax);
            }
        }        

        /// <summary>
        /// Null until IInvDCMax is first changed; afterwards it holds one container per element, in
        /// the same order as IInvDCMax.
        /// </summary>
        public CurrentValueContainer[] IInvDCMaxMeasuredValues { get; private set; }

        public string Protection
        {
            get
            {
                return protection;
            }

            set
            {
                protection = value;
                OnPropertyChanged(() => Protection);
            }
        }

        /// <summary>
        /// Same rule as IInvDCMax: a null array makes the rebuild's Select throw. Null entries
        /// inside the array are passed to SetValueFromBaseUnit as they are.
        /// </summary>
        public double?[] IInvSCMax
        {
            get
            {
                return iInvSCMax;
            }

            set
            {
                iInvSCMax = value;
                OnPropertyChanged(() => IInvSCMax);
            }
        }

        /// <summary>
        /// Null until IInvSCMax first changes, then one container per short-circuit entry.
        /// </summary>
        public CurrentValueContainer[] IInvSCMaxMeasuredValues { get; private set; }
       
        /// <summary>
        /// Written by BuildMaxIInvDcForTrackersString after a DC current change and on Translate,
        /// but still publicly settable.
        /// </summary>
        public string MaxIInvDcForTrackersString
        {
            get
            {
                return maxIInvDcForTrackersString;
            }

            set
            {
                maxIInvDcForTrackersString = value;
                OnPropertyChanged(() => MaxIInvDcForTrackersString);
            }
        }

        public double Width
        {
            get
            {
                return width;
            }

            set
            {
                width = value;
                OnPropertyChanged(() => Width);
            }
        }

        /// <summary>
        /// Its container was created in millimetres; inches are among the units offered at
        /// registration.
        /// </summary>
        public LengthValueContainer WidthMeasuredValue { get; private set; }

        public double Height
        {
            get
            {
                return height;
            }

            set
            {
                height = value;
                OnPropertyChanged(() => Height);
            }
        }

        public LengthValueContainer HeightMeasuredValue { get; private set; }

        public double Depth
        {
            get
            {
                return depth;
            }

            set
            {
                depth = value;
                OnPropertyChanged(() => Depth);
            }
        }

        public LengthValueContainer DepthMeasuredValue { get; private set; }

        public double Weight
        {
            get
            {
                return weight;
            }

            set
            {
                weight = value;
                OnPropertyChanged(() => Weight);
            }
        }

        public MassValueContainer WeightMeasuredValue { get; private set; }

        /// <summary>
        /// Rebuilt on Translate and whenever IsUtilizingReacPower changes; the text always ends
        /// with a colon.
        /// </summary>
        public string MaxDcPowerLabel
        {
            get
            {
                return maxDcPowerLabel;
            }

            set
            {
                maxDcPowerLabel = value;
                OnPropertyChanged(() => MaxDcPowerLabel);
            }
        }

        #endregion

        #endregion

        #region InvokeMethod

        /// <summary>
        /// Base translation runs first, then the phase text is chosen. The two composed strings are
        /// then rebuilt so that they are recomputed on a language change as well as on data
        /// changes. Example: PhasesCount 3 selects "systemTxt35b", while PhasesCount 2 leaves
        /// PhasesCountText as it was.
        /// </summary>
        public override void Translate()
        {
            base.Translate();

            if (PhasesCount == 1)
            {
                PhasesCountText = TranslationManager.TranslateString("systemTxt35a");
            }
            else if (PhasesCount == 3)
            {
                PhasesCountText = TranslationManager.TranslateString("systemTxt35b");
            }

            // Does nothing while IInvDCMaxMeasuredValues is still null, for example when Translate
            // runs before IInvDCMax was ever set.
            BuildMaxIInvDcForTrackersString();
            BuildMaxDcPowerLabel();
        }

        #endregion

        /// <summary>
        /// Joins each container's FullString with " / ". With three trackers the result is "a / b /
        /// c", where a, b and c are the containers' full strings. An empty array gives an empty
        /// string, and a null array leaves the previous text untouched.
        /// </summary>
        private void BuildMaxIInvDcForTrackersString()
        {
            if (IInvDCMaxMeasuredValues != null)
            {
                string[] maxIInvDcString = IInvDCMaxMeasuredValues
                    .Select(x => x.FullString)
                    .ToArray();
                MaxIInvDcForTrackersString = string.Join(" / ", maxIInvDcString);
            }
        }

        /// <summary>
        /// Creates a fresh CurrentValueContainer per element and loads it with
        /// SetValueFromBaseUnit. Previous containers are discarded rather than updated, so anything
        /// bound to the old array must re-read the property.
        /// </summary>
        private void BuildIInvMaxDCMeasuredValues()
        {
            CurrentValueContainer[] list = IInvDCMax
                .Select(x=> 
                    {
                        var cvc = new CurrentValueContainer(true);
                        cvc.SetValueFromBaseUnit(x);
                        return cvc;
                    }).ToArray();
            IInvDCMaxMeasuredValues = list;
            // This notification is what leads OnPropertyChanged to rebuild
            // MaxIInvDcForTrackersString. Without it, the joined string would only refresh on
            // Translate.
            OnPropertyChanged(() => IInvDCMaxMeasuredValues);
        }

        /// <summary>
        /// Same per-element construction as the DC version, applied to the nullable short-circuit
        /// values; the new array replaces the old one.
        /// </summary>
        private void BuildIInvMaxSCMeasuredValues()
        {
            CurrentValueContainer[] list = IInvSCMax
                .Select(x =>
                {
                    var cvc = new CurrentValueContainer(true);
                    cvc.SetValueFromBaseUnit(x);
                    return cvc;
                }).ToArray();
            IInvSCMaxMeasuredValues = list;
            // No handler here matches "IInvSCMaxMeasuredValues", so this notification only informs
            // bound views.
            OnPropertyChanged(() => IInvSCMaxMeasuredValues);
        }

        /// <summary>
        /// Formats translation key "systemTxt9" with one argument and appends ":". With reactive
        /// power the argument is " (cos φ = 1)"; without it, the argument is an empty string.
        /// </summary>
        private void BuildMaxDcPowerLabel()
        {
            if (IsUtilizingReacPower)
            {
                string additional = " (cos φ = 1)";
                MaxDcPowerLabel = TranslationManager.TranslateFormatted("systemTxt9", additional) + ":";
            }
            else
            {
                MaxDcPowerLabel = TranslationManager.TranslateFormatted("systemTxt9", "") + ":";
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Only delegates to the base class; the value containers created in
        /// AdditionalInitialization are not released separately here.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion
    }
}

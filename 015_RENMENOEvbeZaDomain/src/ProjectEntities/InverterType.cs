/*
 * Describes an inverter model: its electrical limits, efficiency, dimensions, feature flags and
 * image data. Every constructor chains into the four-argument one, which fills any omitted
 * strategy with a default implementation and uses an input count of 1. That constructor also gives
 * both effective-power slots the same strategy instance. The strategies can only be set from
 * outside, because their getters are private. Callers therefore go through the Get* methods, which
 * hand the strategies this entity's own values. Among the members shown, only ID, Name and
 * LastUpdate lack XmlIgnore, so the XML form of the entity carries little more than identity and
 * timestamp.
 */
using System;
using System.Xml.Serialization;
using EvbeZa.Common;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.Strategy;

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public class InverterType : AbstractManagedEntity
    {
        /// <summary>
        /// Backing field for LargeImage; it stays null until assigned.
        /// </summary>
        private byte[] largeImage;
        /// <summary>
        /// Backing field for SmallImage; it stays null until assigned.
        /// </summary>
        private byte[] smallImage;

        /// <summary>
        /// A zero inputCount gives empty per-input arrays, and a negative one makes the array
        /// allocation throw OverflowException. StringsParallelCount is not allocated here and stays
        /// null until set.
        /// </summary>
        public InverterType(IInvMinMPPStrategy minMPPStrategy,
                            IInvEffectivePowerStrategy effectivePowerStrategy,
                            IInvMaxDCPowerTempStrategy maxDCPowerStrategy,
                            int inputCount)
        {
            MinMPPStrategy = minMPPStrategy;
            EffectivePowerDCStrategy = effectivePowerStrategy;
            // The DC and AC paths start with the same strategy object. They only differ when one
            // of the two setters later replaces it.
            EffectivePowerACStrategy = effectivePowerStrategy;
            MaxDCPowerTempStrategy = maxDCPowerStrategy;
            InputCount = inputCount;
            // The per-input arrays are sized once. A later change to InputCount does not resize
            // them.
            IInvSCMax = new double?[inputCount];
            IInvDCMax = new double[inputCount];
        }

        public InverterType(IInvMinMPPStrategy minMPPStrategy,
                            IInvEffectivePowerStrategy effectivePowerStrategy,
                            IInvMaxDCPowerTempStrategy maxDCPowerStrategy)
            : this(minMPPStrategy, effectivePowerStrategy, maxDCPowerStrategy, 1)
        {
        }

        /// <summary>
        /// Falls back to the default max DC power temperature strategy and keeps the given input
        /// count.
        /// </summary>
        public InverterType(IInvMinMPPStrategy minMPPStrategy,
                            IInvEffectivePowerStrategy effectivePowerStrategy,
                            int inputCount)
            : this(minMPPStrategy,
                   effectivePowerStrategy,
                   new DefaultInvMaxDCPowerTempStrategy(),
                   inputCount)
        {
        }

        public InverterType(IInvMinMPPStrategy minMPPStrategy,
                            IInvEffectivePowerStrategy effectivePowerStrategy)
            : this(minMPPStrategy,
                   effectivePowerStrategy,
                   new DefaultInvMaxDCPowerTempStrategy(),
                   1)
        {
        }

        /// <summary>
        /// All three strategies are defaults. Only the number of inputs is configurable.
        /// </summary>
        public InverterType(int inputCount)
            : this(new DefaultMinMPPStrategy(),
                   new DefaultInvEffectivePowerStrategy(),
                   new DefaultInvMaxDCPowerTempStrategy(),
                   inputCount)
        {
        }

        public InverterType()
            : this(new DefaultMinMPPStrategy(),
                   new DefaultInvEffectivePowerStrategy(),
                   new DefaultInvMaxDCPowerTempStrategy(),
                   1)
        {
        }

        /// <summary>
        /// Getter is private, so the strategy is reached only through GetMinMPPvoltage.
        /// </summary>
        [XmlIgnore]
        public IInvMinMPPStrategy MinMPPStrategy { private get; set; }

        [XmlIgnore]
        public IInvEffectivePowerStrategy EffectivePowerDCStrategy { private get; set; }

        [XmlIgnore]
        public IInvEffectivePowerStrategy EffectivePowerACStrategy { private get; set; }

        [XmlIgnore]
        public IInvMaxDCPowerTempStrategy MaxDCPowerTempStrategy { private get; set; }

        public int ID { get; set; }
        public string Name { get; set; }

        [XmlIgnore]
        public double PInvDCmax { get; set; }

        [XmlIgnore]
        public PInvDCCalculationCode PInvDCCalculationCode { get; set; }

        [XmlIgnore]
        public double PInvRecommended { get; set; }

        [XmlIgnore]
        public double UInvDCmax { get; set; }

        [XmlIgnore]
        public double UInvDCnom { get; set; }

        [XmlIgnore]
        public double UInvPVmin { get; set; }

        [XmlIgnore]
        public double UInvPVmax { get; set; }

        [XmlIgnore]
        public double UInvMPPminFrom { get; set; }

        [XmlIgnore]
        public double UInvMPPminTo { get; set; }

        [XmlIgnore]
        public double UInvMPPmax { get; set; }

        [XmlIgnore]
        public double UInvRecommended { get; set; }

        /// <summary>
        /// One entry per input, each 0 until assigned.
        /// </summary>
        [XmlIgnore]
        public double[] IInvDCMax { get; set; }

        /// <summary>
        /// One entry per input, each null until assigned, so a missing value can be told apart from
        /// 0.
        /// </summary>
        [XmlIgnore]
        public double?[] IInvSCMax { get; set; }

        [XmlIgnore]
        public double[] StringsParallelCount { get; set; }

        [XmlIgnore]
        public double PInvACmax { get; set; }

        [XmlIgnore]
        public double PInvACnom { get; set; }

        [XmlIgnore]
        public double PInvCons { get; set; }

        [XmlIgnore]
        public double UInvACFrom { get; set; }

        [XmlIgnore]
        public double UInvACTo { get; set; }

        [XmlIgnore]
        public double GridFrequFrom { get; set; }

        [XmlIgnore]
        public double GridFrequTo { get; set; }

        [XmlIgnore]
        public int PhasesCount
        {
            // Three phases when either the IsSunnyTripower or the IsSunnyCentral flag is set,
            // otherwise one. For example, with only IsSunnyBoy true the result is 1.
            get { return (this.IsSunnyTripower || this.IsSunnyCentral) ? 3 : 1; }
        }

        [XmlIgnore]
        public double PowerFactorMin { get; set; }

        [XmlIgnore]
        public double EtaInvMax { get; set; }

        [XmlIgnore]
        public double EtaInvEuropean { get; set; }

        [XmlIgnore]
        public double EtaInvNominal { get; set; }

        [XmlIgnore]
        public double K0 { get; set; }

        [XmlIgnore]
        public double K1 { get; set; }

        [XmlIgnore]
        public double K2 { get; set; }

        /// <summary>
        /// Set by the constructor to the length of the per-input arrays. It can drift from them if
        /// assigned later.
        /// </summary>
        [XmlIgnore]
        public int InputCount { get; set; }

        [XmlIgnore]
        public int? NomPowerFrom { get; set; }

        [XmlIgnore]
        public int NomPowerDelta { get; set; }

        [XmlIgnore]
        public string Protection { get; set; }

        [XmlIgnore]
        public double Width { get; set; }

        [XmlIgnore]
        public double Height { get; set; }

        [XmlIgnore]
        public double Depth { get; set; }

        [XmlIgnore]
        public double Weight { get; set; }

        [XmlIgnore]
        public double TempSurroundingFrom { get; set; }

        [XmlIgnore]
        public double TempSurroundingTo { get; set; }

        [XmlIgnore]
        public double CrossSectionMaxDC { get; set; }

        [XmlIgnore]
        public double CrossSectionMinAC { get; set; }

        [XmlIgnore]
        public double CrossSectionMaxAC { get; set; }

        [XmlIgnore]
        public string Image { get; set; }

        [XmlIgnore]
        [Obsolete]
        public string Available { get; set; }

        [Obsolete]
        [XmlIgnore]
        public bool IsPreliminaryData { get; set; }

        [XmlIgnore]
        public double? InvestmentRatioMultiplier { get; set; }

        [XmlIgnore]
        public bool IsPowerBalancerCompatible { get; set; }

        [XmlIgnore]
        public bool IsVDEARN4105Compatible { get; set; }

        [XmlIgnore]
        public GridCode GridCode { get; set; }

        [XmlIgnore]
        public int CountryCode { get; set; }

        public DateTime LastUpdate { get; set; }

        [XmlIgnore]
        public int PictureSetID { get; set; }

        [XmlIgnore]
        public bool IsSunnyBoy { get; set; }

        [XmlIgnore]
        public bool IsSunnyMiniCentral { get; set; }

        [XmlIgnore]
        public bool IsSunnyTripower { get; set; }

        [XmlIgnore]
        public bool IsSunnyCentral { get; set; }

        [XmlIgnore]
        public bool IsWithTransformer { get; set; }

        [XmlIgnore]
        public bool IsUtilizingReacPower { get; set; }

        [XmlIgnore]
        public bool IsIndoor { get; set; }

        [XmlIgnore]
        public bool IsWithoutTransformer { get; set; }

        [XmlIgnore]
        public bool IsMultiString { get; set; }

        [XmlIgnore]
        public bool IsOutdoor { get; set; }

        [XmlIgnore]
        public bool IsRelevant { get; set; }

        [XmlIgnore]
        public byte[] LargeImage
        {
            get { return largeImage; }
            set { largeImage = value; }
        }

        [XmlIgnore]
        public byte[] SmallImage
        {
            get { return smallImage; }
            set { smallImage = value; }
        }

        public double GetMinMPPvoltage(double gridVoltage)
        {
            // Uses a power factor of 1. The strategy also receives this instance and can read any
            // of its values.
            return MinMPPStrategy.Calculate(gridVoltage, 1D, this);
        }

        public double GetMinMPPvoltage(double gridVoltage, double powerFactor)
        {
            return MinMPPStrategy.Calculate(gridVoltage, powerFactor, this);
        }

        public double GetEffectivePowerDC(double powerFactor)
        {
            // The strategy scales PInvDCmax by the power factor, so the result follows whatever
            // PInvDCmax holds at call time.
            return this.EffectivePowerDCStrategy.Calculate(this.PInvDCmax, powerFactor);
        }

        public double GetEffectivePowerAC(double powerFactor)
        {
            // Uses PInvACmax through the AC strategy slot, which may be the same object as the DC
            // slot.
            return this.EffectivePowerACStrategy.Calculate(this.PInvACmax, powerFactor);
        }

        public double GetMaximumPowerTempDC(double temperature, double etaInverter)
        {
            // Assumes a power factor of 1, so the AC effective power passed on is computed for
            // that factor.
            return GetMaximumPowerTempDC(temperature, etaInverter, 1D);
        }

        public double GetMaximumPowerTempDC(double temperature, double etaInverter, double powerFactor)
        {
            // Chains two strategies: the AC effective power for the power factor becomes the power
            // input to the temperature strategy. With the same strategy in both slots, a change to
            // PInvACmax changes this result too.
            return this.MaxDCPowerTempStrategy.Calculate(temperature, etaInverter, GetEffectivePowerAC(powerFactor));
        }

        public double GetMaximumPowerTempDCforEEG(double temperature, double etaInverter, double pACcutOff)
        {
            // Skips the AC effective-power step and hands the caller's cut-off power straight to
            // the temperature strategy.
            return this.MaxDCPowerTempStrategy.Calculate(temperature, etaInverter, pACcutOff);
        }

        public override string ToString()
        {
            // Output has the shape "[Name=X;ID=5]". A null Name yields an empty slot.
            return string.Format("[Name={0};ID={1}]", Name, ID);
        }
    }
}

using RENMENO.EvbeZa.Domain.Strategy;
using System;
using System.Xml.Serialization;

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    /// <summary>
    /// Entity class. A module is a pv panel.
    /// </summary>
    public class ModuleType : RENMENO.EvbeZa.Domain.ManagedEntities.AbstractManagedEntity, IGroundable, IModuleType
    {
        /// <summary>
        /// Default strategy object. static for performance reasons.
        /// </summary>
        private static DefaultModOpenCircuitVoltStrategy defaultModOpenCircuitVoltStrategy = new DefaultModOpenCircuitVoltStrategy();

        /// <summary>
        /// Default strategy object. static for performance reasons.
        /// </summary>
        private static DefaultModShortCircuitCurrentStrategy defaultModShortCircuitCurrentStrategy = new DefaultModShortCircuitCurrentStrategy();

        /// <summary>
        /// Default strategy object. static for performance reasons.
        /// </summary>
        private static DefaultModTempCoeffMPPVoltStrategy defaultModTempCoeffMPPVoltStrategy = new DefaultModTempCoeffMPPVoltStrategy();

        /// <summary>
        /// Thinfilm strategy object. static for performance reasons.
        /// </summary>
        private static ThinFilmModOpenCircuitVoltStrategy thinFilmModOpenCircuitVoltStrategy = new ThinFilmModOpenCircuitVoltStrategy();

        /// <summary>
        /// Thinfilm strategy object. static for performance reasons.
        /// </summary>
        private static ThinFilmModShortCircuitCurrentStrategy thinFilmModShortCircuitCurrentStrategy = new ThinFilmModShortCircuitCurrentStrategy();

        /// <summary>
        /// Thinfilm strategy object. static for performance reasons.
        /// </summary>
        private static ThinFilmModTempCoeffMPPVoltStrategy thinFilmModTempCoeffMPPVoltStrategy = new ThinFilmModTempCoeffMPPVoltStrategy();

        /// <summary>
        /// Module efficiency (calculated)
        /// </summary>
        private double etaMod;

        //
		// CONSTRUCTORS
		//
		#region Constructors

        /// <summary>
        /// Constructor with the objects as initial value.
        /// </summary>
        /// <param name="modOpenCircuitVoltStrategy"></param>
        /// <param name="modShortCircuitCurrentStrategy"></param>
        /// <param name="modTempCoeffMPPVoltStrategy"></param>
        public ModuleType(IModOpenCircuitVoltStrategy modOpenCircuitVoltStrategy, IModShortCircuitCurrentStrategy modShortCircuitCurrentStrategy, IModTempCoeffMPPVoltStrategy modTempCoeffMPPVoltStrategy)
        {
            // Null arguments are stored as given. The matching Get method then fails when first
            // called, not here.
            this.ModOpenCircuitVoltStrategy = modOpenCircuitVoltStrategy;
            this.ModShortCircuitCurrentStrategy = modShortCircuitCurrentStrategy;
            this.ModTempCoeffMPPVoltStrategy = modTempCoeffMPPVoltStrategy;
        }


        /// <summary>
        /// Constructor with properties as initial value.
        /// </summary>
        public ModuleType()
        {
            // The parameterless constructor always starts with the standard-panel rules, whatever
            // the cell technology; ChooseStrategies picks the thin-film rules. It is also the
            // constructor XmlSerializer needs, since the strategy properties are marked XmlIgnore
            // and are never restored from XML.
            this.ModOpenCircuitVoltStrategy = ModuleType.defaultModOpenCircuitVoltStrategy;
            this.ModShortCircuitCurrentStrategy = ModuleType.defaultModShortCircuitCurrentStrategy;
            this.ModTempCoeffMPPVoltStrategy = ModuleType.defaultModTempCoeffMPPVoltStrategy;
        }
        #endregion


        /// <summary>
        /// Chooses the strategies for open circuit voltage, short circuit current and temperature coefficient of the MPP voltage
        /// depending on the IsThinFilm property.
        /// </summary>
        public void ChooseStrategies()
        {
            // The strategies are not switched automatically when CellTechnology changes. This must
            // be called after CellTechnology is set, for example after loading or deserializing,
            // or the calculations keep the strategies picked at construction.
            if (IsThinFilm == true)
            {
                // The shared static instances are reused rather than new ones created per module.
                // This only stays correct while the strategies hold no per-module state.
                this.ModOpenCircuitVoltStrategy = ModuleType.thinFilmModOpenCircuitVoltStrategy;
                this.ModShortCircuitCurrentStrategy = ModuleType.thinFilmModShortCircuitCurrentStrategy;
                this.ModTempCoeffMPPVoltStrategy = ModuleType.thinFilmModTempCoeffMPPVoltStrategy;
            }
            else
            {
                this.ModOpenCircuitVoltStrategy = ModuleType.defaultModOpenCircuitVoltStrategy;
                this.ModShortCircuitCurrentStrategy = ModuleType.defaultModShortCircuitCurrentStrategy;
                this.ModTempCoeffMPPVoltStrategy = ModuleType.defaultModTempCoeffMPPVoltStrategy;
            }
        }

        /// <summary>
        /// Strategy object for calcualting the open circuit voltage
        /// </summary>
        [XmlIgnore]
        public IModOpenCircuitVoltStrategy ModOpenCircuitVoltStrategy { get; internal set; }

        /// <summary>
        /// Strategy object for calculating the short circuit current.
        /// </summary>
        [XmlIgnore]
        public IModShortCircuitCurrentStrategy ModShortCircuitCurrentStrategy { get; internal set; }

        /// <summary>
        /// Strategy object for calculating the temperature coefficient of the MPP voltage.
        /// </summary>
        [XmlIgnore]
        public IModTempCoeffMPPVoltStrategy ModTempCoeffMPPVoltStrategy { get; internal set; }

        /// <summary>
        /// Gets the open circuit voltage.
        /// </summary>
        /// <returns></returns>
        public double GetOpenCircuitVoltage()
        {
            // The tolerance is passed through as nullable; how a missing tolerance is treated is
            // up to the strategy.
            return ModOpenCircuitVoltStrategy.Calculate(ToleranceModU0, UMod0, UModMPP);
        }

        /// <summary>
        /// Gets the short circuit current.
        /// </summary>
        /// <returns></returns>
        public double GetShortCircuitCurrent()
        {
            return ModShortCircuitCurrentStrategy.Calculate(IModSC, IModMPP);
        }

        /// <summary>
        /// Gets the short circuit current of the generator.
        /// </summary>
        public double IGenDcSc
        {
            // For a single module, the generator's short-circuit current is the module's own
            // calculated value.
            get { return GetShortCircuitCurrent(); }
        }

        /// <summary>
        /// Temp coeff MPP voltage
        /// </summary>
        /// <returns></returns>
        public double GetTempCoeffMPPVoltage()
        {
            // A stored coefficient is used only when it is present and negative. Null, zero or a
            // positive value falls through to the selected strategy, which derives it from the
            // open-circuit coefficient and the voltages.
            if (TempModUMPPrel.HasValue && TempModUMPPrel.Value < 0)
                return TempModUMPPrel.Value;
            return ModTempCoeffMPPVoltStrategy.Calculate(TempModU0rel, UMod0, UModMPP);
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        public Guid ModuleTypeID { get; set; }

        /// <summary>
        /// Gets the sql id.
        /// </summary>
        public int? ID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the manufacturer.
        /// </summary>
        [XmlIgnore]
        public string Manufacturer { get; set; }

        /// <summary>
        /// Gets or sets the manufacturer id.
        /// </summary>
        [XmlIgnore]
        public Guid ModuleManufacturerID { get; set; }

        /// <summary>
        /// Gets the cell technology id.
        /// </summary>
        public int CellTechnologyID { get; set; }

        /// <summary>
        /// Gets the cell technology.
        /// </summary>
        [XmlIgnore]
        public ICellTechnology CellTechnology { get; set; }

        /// <summary>
        /// Determines if the module should be handled as a thinfilm module.
        /// </summary>
        public bool IsThinFilm
        {
            // Throws a NullReferenceException when CellTechnology is null. That makes
            // ChooseStrategies and anything else reading IsThinFilm depend on CellTechnology being
            // assigned first.
            get { return CellTechnology.CalculationModell == SDCalculationModell.ThinFilmCell; }
        }

		/// <summary>
		/// Gets or sets the p mod m p p.
		/// </summary>
        public double PModMPP { get; set; }

        /// <summary>
        /// Gets or sets the u mod_ m p p.
        /// </summary>
        public double UModMPP { get; set; }

        /// <summary>
        /// Gets or sets the I mod_ m pp.
        /// </summary>
        public double IModMPP { get; set; }

        /// <summary>
        /// Gets or sets the I mOD_ S c.
        /// </summary>
        public double IModSC { get; set; }

        /// <summary>
        /// Gets or sets the u mod0.
        /// </summary>
        public double UMod0 { get; set; }

        /// <summary>
        /// Gets or sets the eta module.
        /// </summary>
        public double EtaMod
        {
            get
            {
                // Zero counts as "not yet known", so the efficiency is derived lazily on first
                // read once both dimensions (in mm) are positive, and the result is cached in the
                // field. It is in percent at 1000 W/m²: PModMPP 250 with 1650 x 1000 mm gives
                // 250 * 100000 / 1650000 ≈ 15.15. Changing power or size later does not refresh a
                // nonzero cached value; setting EtaMod to 0 forces a fresh derivation on the next read.
                if (etaMod == 0 && ModuleLength > 0 && ModuleWidth > 0)
                    etaMod = PModMPP * 100000 / (ModuleLength * ModuleWidth);
                return etaMod;
            }
            set { this.etaMod = value; }
        }

        /// <summary>
        /// Gets or sets the max voltage.
        /// </summary>
        public double UModMax { get; set; }

        /// <summary>
        /// Gets or sets the temp mod u0 rel.
        /// </summary>
        public double TempModU0rel { get; set; }

        /// <summary>
        /// Gets or sets the temp mod_ I S Crel.
        /// </summary>
        public double? TempModISCrel { get; set; }

        /// <summary>
        /// Gets or sets the temp mod_ U M P prel.
        /// </summary>
        public double? TempModUMPPrel { get; set; }

        /// <summary>
        /// Gets or sets the temp mod I MPP rel.
        /// </summary>
        public double? TempModIMPPrel { get; set; }

        /// <summary>
        /// Gets or sets the temp mod u0.
        /// </summary>
        public double TempModU0 { get; set; }

        /// <summary>
        /// Gets or sets the temp mod_ I sc.
        /// </summary>
        public double? TempModISC { get; set; }

        /// <summary>
        /// Gets or sets the temp mod_ U M PP.
        /// </summary>
        public double? TempModUMPP { get; set; }

        /// <summary>
        /// Gets or sets the temp mod_ I M PP.
        /// </summary>
        public double? TempModIMPP { get; set; }

        /// <summary>
        /// Gets or sets the tolerance p mod MPP.
        /// </summary>
        public double? TolerancePModMPP { get; set; }

        /// <summary>
        /// Gets or sets the tolerance mod UMPP.
        /// </summary>
        public double? ToleranceModUMPP { get; set; }

        /// <summary>
        /// Gets or sets the tolerance mod IMPP.
        /// </summary>
        public double? ToleranceModIMPP { get; set; }

        /// <summary>
        /// Gets or sets the Tolerance mod ISC.
        /// </summary>
        public double? ToleranceModISC { get; set; }

        /// <summary>
        /// Gets or sets the tolerance mod_U0.
        /// </summary>
        public double? ToleranceModU0 { get; set; }

        /// <summary>
        /// Gets or sets the cells count.
        /// </summary>
        public int? CellsCount { get; set; }

        /// <summary>
        /// Gets or sets the module length.
        /// </summary>
        public double ModuleLength { get; set; }

        /// <summary>
        /// Gets or sets the module width.
        /// </summary>
        public double ModuleWidth { get; set; }

        /// <summary>
        /// Gets or sets the module area.
        /// </summary>
        public double? ModuleArea { get; set; }

        /// <summary>
        /// Gets or sets the module weight.
        /// </summary>
        public double? ModuleWeight { get; set; }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is (still) relevant.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is relevant; otherwise, <c>false</c>.
        /// </value>
        public bool IsRelevant { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is generator ground required.
		/// </summary>
        [XmlIgnore]
        public bool IsGeneratorGroundRequired { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is negative generator ground required.
		/// </summary>
        [XmlIgnore]
        public bool IsNegativeGeneratorGroundRequired { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is positive generator ground required.
		/// </summary>
        [XmlIgnore]
        public bool IsPositiveGeneratorGroundRequired { get; set; }

		/// <summary>
		/// Gets or sets the grounding flags.
		/// </summary>
		/// <value>The grounding.</value>
        public Grounding Grounding
        {
            get
            {
                // Grounding is not stored. It is rebuilt from the three booleans on every read and
                // written back into them on every set, so XML round-trips this value while the
                // booleans themselves are XmlIgnore.
                return ModuleType.TransformGroundingFlags(this);
            }
            set
            {
                ModuleType.SetGroundingFlags(this, value);
            }
        }

		/// <summary>
		/// Gets a value indicating whether this instance is user defined.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is user defined; otherwise, <c>false</c>.
		/// </value>
        [XmlIgnore]
        public bool IsUserDefined
        {
            // A module without a database id counts as user defined, so assigning ID changes this
            // result.
            get { return ID == null; }
        }

		/// <summary>
		/// Gets or sets the last update.
		/// </summary>
		/// <value>The last update.</value>
        public DateTime LastUpdate { get; set; }

		/// <summary>
		/// Transforms the grounding flags.
		/// </summary>
		/// <param name="groundable">The groundable.</param>
		/// <returns></returns>
        public static Grounding TransformGroundingFlags(IGroundable groundable)
        {
            // The general flag gates everything: with it false, pole flags are ignored and the
            // result is None.
            var grounding = Grounding.None;
            if (groundable.IsGeneratorGroundRequired == true)
            {
                // The general flag alone means both poles. A pole-specific flag narrows it, and
                // positive wins if both pole flags are set.
                grounding = Grounding.Grounding;
                if (groundable.IsPositiveGeneratorGroundRequired == true)
                    grounding = Grounding.PositiveGrounding;
                else if (groundable.IsNegativeGeneratorGroundRequired == true)
                    grounding = Grounding.NegativeGrounding;
            }
            return grounding;
        }

        /// <summary>
        /// Sets the grounding flags.
        /// </summary>
        /// <param name="groundable">The groundable.</param>
        /// <param name="grounding">The grounding.</param>
        public static void SetGroundingFlags(IGroundable groundable, Grounding grounding)
        {
            // Each branch writes all three flags, so the state set here reads back as the same
            // value through TransformGroundingFlags. A value outside these four cases leaves the
            // flags unchanged.
            if (grounding == Grounding.None)
            {
                groundable.IsGeneratorGroundRequired = false;
                groundable.IsNegativeGeneratorGroundRequired = false;
                groundable.IsPositiveGeneratorGroundRequired = false;
            }
            else if (grounding == Grounding.Grounding)
            {
                groundable.IsGeneratorGroundRequired = true;
                groundable.IsNegativeGeneratorGroundRequired = false;
                groundable.IsPositiveGeneratorGroundRequired = false;
            }
            else if (grounding == Grounding.PositiveGrounding)
            {
                groundable.IsGeneratorGroundRequired = true;
                groundable.IsNegativeGeneratorGroundRequired = false;
                groundable.IsPositiveGeneratorGroundRequired = true;
            }
            else if (grounding == Grounding.NegativeGrounding)
            {
                groundable.IsGeneratorGroundRequired = true;
                groundable.IsNegativeGeneratorGroundRequired = true;
                groundable.IsPositiveGeneratorGroundRequired = false;
            }
        }
    }
}

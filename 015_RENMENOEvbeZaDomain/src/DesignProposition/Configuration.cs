/*
 * Holds the parameters for inverter choice and for the generator matrix layout, serving as matrix
 * configuration, its readable view and layout configuration in one object. Most members are plain
 * settable properties. The constructor gives defaults for the QYP switches, interval count, power
 * factor, prefilter factor, column search count and the three query delegates. Location, grid,
 * voltage and the nullable limits stay unset. The delegates let callers supply per-phase power,
 * the three-phase flag and the involved generators on demand.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.DesignProposition.AutomaticLayout;
using RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.DesignProposition
{
    public class Configuration : IMatrixConfiguration, IMatrixConfigurationReadable, ILayoutConfiguration
    {
		// === PARAMETERS DEFINING FEASIBLE INVERTER CHOICES
		// einstellbare Parameter
		public Location Location { get; set; }
		public PowerGrid PowerGrid { get; set; }
		public double GridVoltage { get; set; }
		public double PowerFactor { get; set; }
        /// <summary>
        /// Null means no imbalance limit; ValuesProvider turns it into Double.MaxValue.
        /// </summary>
        public double? MaxImbalanceLoad { get; set; }
        /// <summary>
        /// Null means no ratio limit; ValuesProvider turns it into positive infinity.
        /// </summary>
        public double? MaxEffectivePowerRatio { get; set; }
        public IGeneratorWeightedValue DynamicNomPowerMinimum { get; set; }
        public double NomPowerRatioMax { get; set; }
        public double EtaFactorForPreFiltering { get; set; }
        public WeatherData WeatherData { get; set; }

        // Parameter mit Standardwerten
        // bei true Quypwerte, bei false default/Normwerte
        public bool UseQypValuesForPreselection { get; set; }
        public bool UseQypValuesForModuleRangeCalculation { get; set; }
        public bool UseQypValuesForChecklistCalculation { get; set; }
        public bool UseQypValuesInColumnHeaders { get; set; }
        public bool IncludeNomPowerRatioCheck { get; set; }
        public bool IncludeVDECompatibilityCheck { get; set; }


        public int QypIntervals { get; set; }
        public int MaxColumnSearchToRightCount { get; set; }
        /// <summary>
        /// Returns the power on three phases as one tuple.
        /// </summary>
        public Func<Tuple<double, double, double>> FnQueryPowerOnPhases { get; set; }
        public Func<bool> FnQueryProjectUsesThreePhasesLayout { get; set; }
        public Func<IEnumerable<Generator>> FnQueryAllInvolvedGenerators { get; set; }

        // === ADDITIONAL PARAMETERS FOR THE GENERATOR MATRIX
        // Diese Werte werden erst zur Layout-Berechnung benötigt.
        public RecommendationType RecommendationType { get; set; }
        public double InverterInvestmentRatio { get; set; }
        public int MaximumNumberOfProposals { get; set; }
        public int MaximumNumberOfCalculationThreads { get; set; }

		public Configuration()
	    {
			/* matrix configuration defaults */
			this.UseQypValuesForPreselection = false;
			this.UseQypValuesForModuleRangeCalculation = false;
			this.UseQypValuesForChecklistCalculation = true;
			this.UseQypValuesInColumnHeaders = false;
			this.QypIntervals = 100;
			// The inverter prefilter divides its DC power threshold by this value, so 1 leaves the
			// threshold unchanged.
			this.PowerFactor = 1;
			this.IncludeNomPowerRatioCheck = true;
			// With 0 the prefilter's efficiency threshold is 0 times the best efficiency, so every
			// inverter with a positive European efficiency passes.
			this.EtaFactorForPreFiltering = 0d;
			this.MaxColumnSearchToRightCount = 100000;
		    // The neutral defaults let the delegates be invoked without null checks when callers
		    // supply nothing: zero power on each phase, no three-phase layout, no generators.
		    this.FnQueryPowerOnPhases = () => Tuple.Create(0d, 0d, 0d);
			this.FnQueryProjectUsesThreePhasesLayout = () => false;
			this.FnQueryAllInvolvedGenerators = () => new Generator[] { };
	    }	
    }
}

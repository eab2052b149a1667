/*
 * Prepares design proposals for one subproject by building one matrix builder per configured
 * generator and one layout calculator. Both read the inverter list through a closure over the
 * inverters field, which stays null until LoadInverters runs. LoadInverters fills that field with
 * filtered, strategy-configured inverter types and then tells each matrix to reset its inverters.
 * Layout calculation runs either in the background, where the calculator's finished event clears
 * IsCalculating, or through a direct call. Layouts is the calculator's own result list, so new
 * results appear there without reassigning the property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.DesignProposition.AutomaticLayout;
using RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Strategy;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.DesignProposition
{
    public class SubprojectProposition : AbstractChangeNotifying, IDisposable
    {
        private Subproject subproject;
        public Subproject Subproject
        {
            get { return subproject; }
            set
            {
                subproject = value;
                OnPropertyChanged(() => Subproject);
            }
        }

        public IList<MatrixBuilder> Matrices { get; private set; }

        IInverterTypeFilter filter = new InverterTypeFilter();
        LayoutCalculator _layoutCalculator;

        IList<InverterType> inverters;

        INotifyingList<SubprojectLayout> layouts;
        public INotifyingList<SubprojectLayout> Layouts
        {
            get { return this.layouts; }
            private set
            {
                this.layouts = value;
                this.OnPropertyChanged(() => this.Layouts);
            }
        }

        bool isCalculating;
        public bool IsCalculating
        {
            get { return this.isCalculating; }
            set
            {
                this.isCalculating = value;
                this.OnPropertyChanged(() => this.IsCalculating);
            }
        }

        IMatrixConfigurationReadable currentConfig;

        public SubprojectProposition(Subproject subproject, Configuration configuration)
        {
            this.currentConfig = configuration;

            this.Subproject = subproject;

            Matrices = new List<MatrixBuilder>();

            // Only generators with IsConfigured get a builder, and the read-only wrapper stops
            // callers adding or removing builders.
            Matrices = subproject.Generators
                .Where(x => x.IsConfigured)
                .Select(x => new MatrixBuilder(x, 
                    () => inverters, configuration)).ToList().AsReadOnly();

            // The lambda reads the field each time it is called, so inverters loaded later are
            // seen without rebuilding the calculator.
            _layoutCalculator = new LayoutCalculator(subproject, () => inverters, configuration);
            // Dispose removes this handler again.
            _layoutCalculator.CalculationFinished += OnLayoutCalculatorFinished;

            // Taken once: the property keeps pointing at the calculator's Results list.
            Layouts = _layoutCalculator.Results;
        }

        public void LoadInverters(int invCountryCode, IInverterTypeFilterSettings filterSettings, Func<IEnumerable<InverterType>> fnGetInverters)
        {
            IEnumerable<InverterType> inverters = fnGetInverters();
            IEnumerable<InverterType> matching;
            // Settings-based filtering needs both filter settings and a power grid; otherwise
            // every supplied inverter passes this step, though the compatibility filter below
            // still applies.
            if (filterSettings != null && currentConfig.PowerGrid != null)
            {
                matching = filter.Filter(inverters, filterSettings,
                    invCountryCode, currentConfig.PowerGrid.GridCode);
            }
            else
            {
                matching = inverters;
            }

            // Passed by ref so the narrowed query replaces matching here.
            this.FilterInvertersByCompatibility(ref matching);

            InverterTypeStrategiesConfigurator configurator = new InverterTypeStrategiesConfigurator();

            matching.Iter(x => configurator.Configure(x));

            // Fixes the result as a list, which the matrix builders and the layout calculator read
            // through their closures.
            this.inverters = matching.ToList();

            // Runs after the field is replaced, so each builder resets against the new list.
            Matrices.Iter(x => x.ResetInverters());
        }

        private void FilterInvertersByCompatibility(ref IEnumerable<InverterType> inverters)
        {
            // Abs treats -0.95 and 0.95 alike: with 0.95, a type with reactive power and
            // PowerFactorMin 0.9 stays, while one with 0.98 is dropped.
            double powerFactor = Math.Abs(this.currentConfig.PowerFactor);

            if (powerFactor != 1)
            {
                // if power factor is not 1, only show  inverter types that have reactive power
                inverters = inverters.Where(x => x.IsUtilizingReacPower && x.PowerFactorMin <= powerFactor);
            }

            if (this.currentConfig.IncludeVDECompatibilityCheck)
            {
                inverters = inverters.Where(x => x.IsVDEARN4105Compatible);
            }
        }

        public void CalculateSubprojectLayoutsAsync()
        {
            // A running background calculation is cancelled before a new one starts.
            if (IsCalculating)
            {
                _layoutCalculator.CancelAsync();
            }

            IsCalculating = true;
            _layoutCalculator.CalculateAsync();
        }

        /// <summary>
        /// Cancels any background run, then calls GetConfigurations directly; IsCalculating is not
        /// changed here.
        /// </summary>
        public void CalculateSubprojectLayouts()
        {
            if (isCalculating)
            {
                _layoutCalculator.CancelAsync();
            }

            _layoutCalculator.GetConfigurations();
        }

        private void OnLayoutCalculatorFinished(object sender, EventArgs e)
        {
            IsCalculating = false;
        }

        /// <summary>
        /// Cancels a running calculation and detaches the finished handler.
        /// </summary>
        public void Dispose()
        {
            if (this.IsCalculating)
            {
                this._layoutCalculator.CancelAsync();
            }

            this._layoutCalculator.CalculationFinished -= OnLayoutCalculatorFinished;
        }
    }
}

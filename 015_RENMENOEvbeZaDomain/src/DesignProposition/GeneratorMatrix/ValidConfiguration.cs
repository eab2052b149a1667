using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix
{
    /// <summary>
    /// Valid implementation of inverter configuration
    /// </summary>
    internal class ValidConfiguration : IInverterConfiguration
    {
        #region Public Properties

        /// <summary>
        /// Valid only while the wrapped configuration holds at least one inverter; a zero count
        /// makes this element report itself as unusable even though it is a ValidConfiguration.
        /// </summary>
        public bool IsValid
        {
            get { return this.Configuration.InverterCount > 0; }
        }

        public int InverterCount
        {
            get { return this.Configuration.InverterCount; }
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        public SubinstallationConfig Configuration { get; private set; }

        /// <summary>
        /// Gets the type of the inverter.
        /// </summary>
        /// <value>
        /// The type of the inverter.
        /// </value>
        public InverterType InverterType
        {
            get
            {
                return this.Configuration.InverterType;
            }
        }

        /// <summary>
        /// Gets the owning column.
        /// </summary>
        /// <value>
        /// The owning column.
        /// </value>
        public IMatrixColumn OwningColumn { get; private set; }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public GeneratorMatrixElementState State
        {
            get
            {
                // The four checks cover every combination of efficiency and wildcat flags, so each
                // state maps to exactly one pair of booleans.
                if (this.Configuration.IsEfficient && !this.Configuration.IsWildcatConfiguration)
                {
                    return GeneratorMatrixElementState.BestConfig;
                }

                if (this.Configuration.IsEfficient && this.Configuration.IsWildcatConfiguration)
                {
                    return GeneratorMatrixElementState.BestConfigButWildcat;
                }

                if (!this.Configuration.IsEfficient && !this.Configuration.IsWildcatConfiguration)
                {
                    return GeneratorMatrixElementState.NormalConfig;
                }

                if (!this.Configuration.IsEfficient && this.Configuration.IsWildcatConfiguration)
                {
                    return GeneratorMatrixElementState.NormalConfigButWildcat;
                }

                // Not reachable with two booleans; kept so the getter compiles with a return or
                // throw on every path.
                throw new Exception("Invalid ElementState");
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidConfiguration" /> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="column">The column.</param>
        public ValidConfiguration(SubinstallationConfig configuration, IMatrixColumn column)
        {
            // No null check is made; a null configuration surfaces only later, when IsValid,
            // InverterCount, InverterType or State is read.
            this.Configuration = configuration;
            this.OwningColumn = column;
        }
        #endregion
    }
}

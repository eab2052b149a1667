using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix
{
    /// <summary>
    /// Invalid implementation of inverter configuration
    /// </summary>
    internal class InvalidConfiguration : IInverterConfiguration
    {
        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid
        {
            // An invalid element never carries a configuration, so every member except IsValid and
            // OwningColumn throws; callers must test IsValid before reading them.
            get { return false; }
        }

        /// <summary>
        /// Gets the inverter count.
        /// </summary>
        /// <value>
        /// The inverter count.
        /// </value>
        public int InverterCount
        {
            // Throws rather than returning zero so that an invalid cell cannot be mistaken for a
            // configuration with no inverters.
            get { throw new InvalidOperationException("Element is invalid"); }
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        public SubinstallationConfig Configuration
        {
            get { throw new InvalidOperationException("Element is invalid"); }
        }

        /// <summary>
        /// Gets the type of the inverter.
        /// </summary>
        /// <value>
        /// The type of the inverter.
        /// </value>
        public InverterType InverterType
        {
            get { throw new InvalidOperationException("Element is invalid"); }
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public GeneratorMatrixElementState State
        {
            // State is defined only for configurations; an invalid cell has no efficiency or
            // wildcat flags to map.
            get { throw new InvalidOperationException("Element is invalid"); }
        }

        /// <summary>
        /// Gets the owning column.
        /// </summary>
        /// <value>
        /// The owning column.
        /// </value>
        public IMatrixColumn OwningColumn { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidConfiguration" /> class.
        /// </summary>
        /// <param name="column">The column.</param>
        public InvalidConfiguration(IMatrixColumn column)
        {
            // The owning column is the one member still readable, so an invalid cell can still be
            // placed in its column of the matrix.
            OwningColumn = column;
        }
        #endregion

        #region Overridden

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Fixed text, since no configuration data is available for display.
            return "INVALID CONFIGURATION";
        }

        #endregion
    }
}

using System.Collections.Generic;

namespace RENMENO.EvbeZa.Domain.CalculationEngine
{
    public interface ICalculationModule
    {
        /// <summary>
        /// Check if all needed properties for the calculation are available.
        /// </summary>
        bool IsSourceSetValid();

        /// <summary>
        /// Check if any value has changed so that the result set must be
        /// recalculated.
        /// </summary>
        bool IsResultSetInvalid();

        /// <summary>
        /// Perform the calculation and store the result.
        /// </summary>
        void CalculateResultSet();

        /// <summary>
        /// Take the cached results and apply them to the entity. This should never 
        /// cause any further calculation.
        /// </summary>
        void ApplyResultSet();

        /// <summary>
        /// Reset all values in the result set to null, as part of an invaldation cascade.
        /// </summary>
        void InvalidateResultSet();
    }

    /// <summary>
    /// Typed variant of the calculation interface, initialised with the entity that the modules
    /// belong to.
    /// </summary>
    public interface ISunnyCalculations<TCalc> : ISunnyCalculations
    {
        void Init(TCalc forEntity);
    }

    public interface ISunnyCalculations
    {
        /// <summary>
        /// Supplies the modules that may need to be calculated for this entity.
        /// </summary>
        IEnumerable<ICalculationModule> GetCalculationCandidates();
        /// <summary>
        /// Applies the visitor to this calculation set, and possibly to nested sets as well.
        /// </summary>
        void Visit(System.Action<ISunnyCalculations> visitor);
    }
}

/*
 * Describes one generator matrix cell: an inverter type and count, its subinstallation
 * configuration, validity, state and owning column.
 */
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix
{
    public enum GeneratorMatrixElementState
    {
        /// <summary>
        /// Each state pairs best or normal with a wildcat variant.
        /// </summary>
        BestConfig, BestConfigButWildcat, NormalConfig, NormalConfigButWildcat
    }

    public interface IInverterConfiguration
    {
        bool IsValid { get; }

        int InverterCount { get; }

        SubinstallationConfig Configuration { get; }

        InverterType InverterType { get; }

        GeneratorMatrixElementState State { get; }

        IMatrixColumn OwningColumn { get; }
    }
}

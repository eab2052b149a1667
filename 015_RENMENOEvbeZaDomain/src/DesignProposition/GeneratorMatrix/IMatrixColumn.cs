/*
 * Describes one generator matrix column: its module count, its peak power, and inverter
 * configurations indexable by position.
 */
using System.Collections.Generic;

using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix
{
    public enum MatrixColumnGeneratorSizeRelation
    {
        /// <summary>
        /// Relation of the column's module count to the modules left, as reported by
        /// ModulesLeftRelationState.
        /// </summary>
        Fewer, Exact, More
    }

    public interface IMatrixColumn
    {
        IList<IInverterConfiguration> Elements { get; set; }
        bool HasConfigurations { get; }

        int ModuleCount { get; set; }

        double PeakPower { get; set; }
        string PeakPowerString { get; }

        IInverterConfiguration this[int idx] { get; }

        MatrixColumnGeneratorSizeRelation ModulesLeftRelationState { get; }
    }
}

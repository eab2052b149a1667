/*
 * Holds the bounds of a module-count range together with inverter types as row descriptions and a
 * list of columns. The constructor assigns all four values once, and no setter is public.
 */
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix
{
    public class GeneratorMatrix
    {
        public int LowerModuleCount { get; private set; }
        public int UpperModuleCount { get; private set; }
        public IList<InverterType> RowDescriptions { get; private set; }
        public IList<IMatrixColumn> Columns { get; private set; }

        /// <summary>
        /// The lists are stored as passed in, so the caller's later changes to them show through
        /// the properties.
        /// </summary>
        public GeneratorMatrix(int lowerModuleCount, int upperModuleCount, IList<InverterType> rowDescriptions, IList<IMatrixColumn> columns)
        {
            this.LowerModuleCount = lowerModuleCount;
            this.UpperModuleCount = upperModuleCount;
            this.RowDescriptions = rowDescriptions;
            this.Columns = columns;
        }

        /// <summary>
        /// Liefert true wenn weder eine untere noch eine obere Modulanzahl angegeben ist.
        /// </summary>
        public bool IsEmpty 
        {
            // Only the two counts are checked; a matrix with rows or columns still counts as empty
            // when both bounds are 0.
            get { return LowerModuleCount == 0 && UpperModuleCount == 0; }
        }
    }
}

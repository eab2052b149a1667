using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Common;
using System.Linq;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix
{
    public class MatrixBuilder
    {
        public Generator Generator { get; internal set; }

        private MatrixColumnBuilder builder;
        private readonly Dictionary<int, Dictionary<InverterType, IInverterConfiguration>> cachedConfigs = new Dictionary<int, Dictionary<InverterType, IInverterConfiguration>>();
        private IMatrixConfigurationReadable config;

        public MatrixBuilder(Generator generator, Func<IEnumerable<InverterType>> fnGetInverters, IMatrixConfigurationReadable config)
        {
            this.config = config;
            this.Generator = generator;
            this.builder = new MatrixColumnBuilder(this.Generator, fnGetInverters, config);
        }

        public void ResetInverters()
        {
            this.builder.ResetInverters();
        }

        /// <summary>
        /// returns the GeneratorMatrix with an arbitrary number of columns from startModules to endModules
        /// </summary>
        /// <param name="startModules">the starting index of columns</param>
        /// <param name="endModules">the ending index of columns</param>
        /// <returns>the generator matrix</returns>
        public GeneratorMatrix GetMatrix(int startModules, int endModules)
        {
            return this.ExecuteWithCheckForEmptyMatrix(() =>
            {
                IList<IMatrixColumn> columns = builder.GetColumns(startModules, endModules);
                return GetInverterExpandedMatrixData(columns);
            });
        }
        
        /// <summary>
        /// returns the GeneratorMatrix with a subset of all inverter columns 
        /// 2 * padding + 1 columns are returned. The columns start padding elements to the index left of the target module count.
        /// The maximal column count is: 2 * padding + 1  .
        /// If there are not enough elements where we can have padding, we get less columns.
        /// </summary>
        /// <returns>the Matrix</returns>
        public GeneratorMatrix GetMatrixAroundModules(int targetModules, int padding)
        {
            return this.ExecuteWithCheckForEmptyMatrix(() =>
            {
                // For example, padding 2 asks for 5 columns.
                int columnCount = 2 * padding+1;
                // The left part includes the target itself, so it gives at most padding columns
                // ending at targetModules. For example, target 10 with padding 2 gives 9 and 10.
                // The remaining columns come from the right.
                IList<IMatrixColumn> columns = this.FillLeft(targetModules, padding);
                if (columns.Count < columnCount)
                {
                    // The target was already scanned by FillLeft, so the right search starts one
                    // above it to avoid a duplicate column.
                    int startIndex = targetModules + 1;
                    IList<IMatrixColumn> rightPart = FillRight(startIndex, columnCount - columns.Count); 
                    columns = columns.Concat(rightPart).ToList();
                }
                return this.GetInverterExpandedMatrixData(columns);
            });
        }

        /// <summary>
        /// returns the GeneratorMatrix with a subset of all inverter columns 
        /// The columns start leftPadding elements to the index left of the target module count.
        /// The maximal column count is: columns  .
        /// If there are not enough elements where we can have padding, we get less columns.
        /// </summary>
        /// <returns>the Matrix</returns>
        public GeneratorMatrix GetMatrixAroundModules(int targetModules, int leftPadding, int columns)
        {
            return this.ExecuteWithCheckForEmptyMatrix(() =>
            {
                IList<IMatrixColumn> left = this.FillLeft(targetModules, leftPadding);
                if (left.Count < columns)
                {
                    int startIndex = targetModules + 1;
                    IList<IMatrixColumn> right = FillRight(startIndex, columns - left.Count);
                    left = left.Concat(right).ToList();
                }
                return this.GetInverterExpandedMatrixData(left);
            });
        }
        
        
        /// <summary>
        /// returns the generator Matrix with columns that are left of and including the target,
        /// filled up with columns to the right if there are not enough
        /// </summary>
        /// <returns>the matrix</returns>
        public GeneratorMatrix GetMatrixBeforeModules(int upperBound, int columns)
        {
            return this.ExecuteWithCheckForEmptyMatrix(() =>
            {
                IList<IMatrixColumn> left = this.FillLeft(upperBound, columns);
                if (left.Count < columns)
                {
                    // When nothing was found on the left, the right search starts at the bound
                    // itself. Otherwise it continues just above the last column found, which is
                    // the highest, so no column appears twice.
                    int startModules = upperBound;
                    if (left.Count > 0)
                    {
                        startModules = left[left.Count - 1].ModuleCount+1;
                    }
                    IList<IMatrixColumn> right = this.FillRight(startModules, columns - left.Count);
                    left = left.Concat(right).ToList();
                }
                if (left.Count < columns)
                {
                    int endModules = upperBound;
                    if (left.Count > 0)
                    {
                        endModules = left[0].ModuleCount - 1;
                    }
                    IList<IMatrixColumn> fill = this.FillLeft(endModules, columns - left.Count);
                    left = fill.Concat(left).ToList();

                }
                return this.GetInverterExpandedMatrixData(left);
            });
        }


        /// <summary>
        /// returns the generator Matrix with columns that are right of and including the target,
        /// filled up with columns to the left if there are not enough
        /// </summary>
        /// <returns>the matrix</returns>
        public GeneratorMatrix GetMatrixAfterModules(int lowerBound, int columns)
        {
            return this.ExecuteWithCheckForEmptyMatrix(() =>
            {
                IList<IMatrixColumn> right = this.FillRight(lowerBound, columns);
                if (right.Count < columns)
                {
                    // When nothing was found on the right, the left search starts at the bound.
                    // Otherwise it starts one below the first column found, which is the lowest.
                    int endModules = lowerBound;
                    if (right.Count > 0)
                    {
                        endModules = right[0].ModuleCount-1;
                    }
                    IList<IMatrixColumn> left = FillLeft(endModules, columns - right.Count);
                    // Left columns are prepended to keep ascending module order.
                    right = left.Concat(right).ToList();
                }
                if (right.Count < columns)
                {
                    int startModules = lowerBound;
                    if (right.Count > 0)
                    {
                        startModules = right[right.Count - 1].ModuleCount+1;
                    }

                    IList<IMatrixColumn> fill = this.FillRight(startModules, columns - right.Count);
                    right = right.Concat(fill).ToList();
                }
                return this.GetInverterExpandedMatrixData(right);
            }); 
            
        }


        /// <summary>
        /// wraps toCheck and returns the empty matrix instead of letting the exceptions propagate.
        /// </summary>
        /// <returns>the matrix</returns>
        private GeneratorMatrix ExecuteWithCheckForEmptyMatrix(Func<GeneratorMatrix> toCheck)
        {
            // Only the two "nothing found" exceptions become an empty 0..0 matrix. Any other
            // exception still propagates.
            try
            {
                return toCheck();
            }
            catch (NoInvertersFromSourceException)
            {
                return new GeneratorMatrix(0, 0, new List<InverterType>(), new List<IMatrixColumn>());
            }
            catch (NoColumnsFoundException)
            {
                return new GeneratorMatrix(0, 0, new List<InverterType>(), new List<IMatrixColumn>());
            }
        }

        /// <summary>
        /// Scans downward from fromModules and keeps only columns that have configurations, so the
        /// result can be shorter than count. The scan stops at 1, so module count 0 is never asked
        /// for.
        /// </summary>
        private IList<IMatrixColumn> FillLeft(int fromModules, int count)
        {
            if (count <= 0)
            {
                return new List<IMatrixColumn>();
            }
            var result = new List<IMatrixColumn>(count);
            for (int i = fromModules; result.Count < count && i > 0; i--)
            {
                IMatrixColumn col = builder.GetColumn(i);
                if (col.HasConfigurations)
                {
                    result.Add(col);
                }
            }
            // Columns are collected from high to low, and reversing them gives ascending module
            // order. GetInverterExpandedMatrixData depends on that order for the matrix bounds.
            result.Reverse();
            return result;
        }
        
        /// <summary>
        /// Scans upward from fromModules and keeps only columns that have configurations. The limit
        /// is checked after each column is examined, so at most MaxColumnSearchToRightCount + 1
        /// counts are tried. With a limit of 10 and fromModules 5, that is counts 5 to 15. It
        /// either returns exactly count columns or throws.
        /// </summary>
        private IList<IMatrixColumn> FillRight(int fromModules, int count)
        {
            if (count <= 0)
            {
                return new List<IMatrixColumn>();
            }
            var result = new List<IMatrixColumn>(count);
            var current = 0;
            while (result.Count < count)
            {
                IMatrixColumn col = builder.GetColumn(fromModules + current);
                if (col.HasConfigurations)
                {
                    result.Add(col);
                }
                if (current == config.MaxColumnSearchToRightCount)
                {
                    // ExecuteWithCheckForEmptyMatrix catches this, so one failed right search
                    // gives an empty matrix rather than a shorter one.
                    throw new NoColumnsFoundException();
                }
                current++;
            }
            return result;
        }

        /// <summary>
        /// fill columns with InvalidConfigurations so that every column has every InverterConfiguration and return the GeneratorMatrix
        /// </summary>
        /// <param name="columns">the columns to construct the matrix for</param>
        /// <returns>the generator matrix</returns>
        private GeneratorMatrix GetInverterExpandedMatrixData(IList<IMatrixColumn> columns)
        {
            IEnumerable<InverterType> inverters = GetInverterTypeUnion(columns);
            // The columns are changed in place, so the caller's column objects are modified too.
            ExpandColumnsOnInverterTypes(columns, inverters);
            // The bounds are taken from the first and last columns, which is correct only because
            // every caller keeps the columns in ascending module order. An empty list gives the
            // same empty matrix as a failed search.
            return columns.Count > 0 ? new GeneratorMatrix(columns.First().ModuleCount, columns.Last().ModuleCount, inverters.ToList(), columns) : new GeneratorMatrix(0, 0, new List<InverterType>(), new List<IMatrixColumn>());
        }

        /// <summary>
        /// Types from invalid elements are collected as well, so an inverter that is invalid in
        /// every column still gets a row. Rows are ordered by largest PInvACmax first.
        /// </summary>
        private IEnumerable<InverterType> GetInverterTypeUnion(IEnumerable<IMatrixColumn> columns)
        {
            var inverters = new HashSet<InverterType>();
            columns.SelectMany(x => x.Elements).Iter(x => inverters.Add(x.InverterType));
            return inverters.OrderByDescending(x => x.PInvACmax);
        }

        private void ExpandColumnsOnInverterTypes(IList<IMatrixColumn> columns, IEnumerable<InverterType> inverters)
        {
            columns.Iter(x => ExpandColumnOnInverterTypes(x, inverters));
        }

        /// <summary>
        /// Each column is rebuilt to hold exactly one element per inverter, in the shared order, so
        /// every column lines up row by row. Any inverter without a valid configuration gets an
        /// InvalidConfiguration for this column.
        /// </summary>
        private void ExpandColumnOnInverterTypes(IMatrixColumn column, IEnumerable<InverterType> inverters)
        {
            // Invalid elements are dropped here and replaced by fresh InvalidConfiguration
            // objects. ToDictionary throws if one column holds two valid configurations for the
            // same InverterType.
            var presentConfigs = column.Elements.Where(x => x.IsValid).ToDictionary(x => x.InverterType);
            column.Elements = inverters.Select(x => presentConfigs.ContainsKey(x) ? presentConfigs[x] : (IInverterConfiguration)new InvalidConfiguration(column)).ToList().AsReadOnly();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace RENMENO.EvbeZa.Domain.Utilities
{
    /// <summary>
    /// Provides functionalities to interpolate value for three factors
    /// </summary>
    public class TriangularInterpolation : IGeneratorWeightedValue
    {
        /// <summary>
        /// Nearest supporting coordinates below and above a ratio along one axis; both are equal
        /// when the ratio hits a grid point.
        /// </summary>
        private class Boundaries
        {
            public double Left { get; set; }
            
            public double Right { get; set; }

            public override string ToString()
            {
                return string.Format("Left: {0}, Right: {1}", Left, Right);
            }
        }

        /// <summary>
        /// A point of the triangular grid; the three components add up to 1 for every key made by
        /// CreateRelations.
        /// </summary>
        public class Weighting : Tuple<double, double, double>
        {
            public Weighting(double item1, double item2, double item3) : base(item1, item2, item3)
            {

            }
        }
        /// <summary>
        /// Maps each grid point to its value. Tuple equality is by value, so keys compare by their
        /// three ratios.
        /// </summary>
        private Dictionary<Weighting, double> _dues = new Dictionary<Weighting, double>();
        private int _supportingPoints;

        /// <summary>
        /// Initializes a new instance of the <see cref="TriangularInterpolation"/> class.
        /// </summary>
        /// <param name="supportingPoints">The supporting points for interpolation</param>
        /// <param name="createValue">The function to fulfill the supporting points</param>
        public TriangularInterpolation(int supportingPoints, Func<Weighting, double> createValue)
        {
            // supportingPoints must be at least 2; with 1, effectivePoints is 0 and every ratio
            // divides by zero.
            _supportingPoints = supportingPoints;
            foreach (Weighting key in CreateRelations())
            {
                // createValue is called once per grid point,
                // supportingPoints·(supportingPoints+1)/2 times; for 4 points that is 10 calls.
                _dues[key] = createValue(key);
            }
        }

        /// <summary>
        /// Gets the value of the specific triangle.
        /// </summary>
        /// <param name="item1Ratio">The item1 ratio.</param>
        /// <param name="item2Ratio">The item2 ratio.</param>
        /// <param name="item3Ratio">The item3 ratio.</param>
        /// <returns></returns>
        public double GetValue(double item1Ratio, double item2Ratio, double item3Ratio)
        {
            Boundaries item1Boundaries = GetBoundaries(x => x.Item1, item1Ratio);
            Boundaries item2Boundaries = GetBoundaries(x => x.Item2, item2Ratio);
            Boundaries item3Boundaries = GetBoundaries(x => x.Item3, item3Ratio);

            // Single throws if no grid point or more than one matches, so ratios are expected to
            // land on combinations present in the grid.
            KeyValuePair<Weighting, double> left = _dues.Single(x => x.Key.Item1 == item1Boundaries.Left && x.Key.Item2 == item2Boundaries.Right);
            KeyValuePair<Weighting, double> right = _dues.Single(x => x.Key.Item1 == item1Boundaries.Right && x.Key.Item3 == item3Boundaries.Left);
            KeyValuePair<Weighting, double> top = _dues.Single(x => x.Key.Item2 == item2Boundaries.Left && x.Key.Item3 == item3Boundaries.Right);

            // With three cells along item1, quad/3 is the cell's start times 3. For example,
            // item1Ratio 0.5 gives quad 3 and position 0.5.
            double quad = item1Ratio > (2d / 3d) ? 6d : item1Ratio > (1d / 3d) ? 3d : 0d;
            double position = ((3d * item1Ratio) - (quad / 3d));

            double rightSide = Interpolate(left.Value, right.Value, position);
            double leftSide = Interpolate(left.Value, top.Value, position);
            // When item2 and item3 are both zero the split between them is undefined, so the left
            // side is returned directly.
            if (item2Ratio > 0d || item3Ratio > 0d)
            {
                // Normalizes item2 against item3. For example, 0.2 and 0.3 give a horizontal
                // weight of 0.4.
                double s = 1d / ((item2Ratio) + (item3Ratio));
                double horizontalItem = item2Ratio * s;
                return Interpolate(leftSide, rightSide, horizontalItem);
            }
            return leftSide;
        }

        /// <summary>
        /// Gets the value
        /// </summary>
        /// <param name="item1Ratio">The item1 ratio.</param>
        /// <param name="item2Ratio">The item2 ratio.</param>
        /// <returns></returns>
        public double GetValue(double item1Ratio, double item2Ratio)
        {
            return GetValue(item1Ratio, item2Ratio, 0d);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="item1Ratio">The item1 ratio.</param>
        /// <returns></returns>
        public double GetValue(double item1Ratio)
        {
            return GetValue(item1Ratio, 0d);
        }

        /// <summary>
        /// Creates the relations.
        /// </summary>
        /// <returns></returns>
        private List<Weighting> CreateRelations()
        {
            List<Weighting> list = new List<Weighting>();
            // Rows walk item3 upward and columns walk item2 across, giving one key per lattice
            // point of the triangle.
            for (int row = 0, effectivePoints = _supportingPoints - 1; row < _supportingPoints; row++)
            {
                for (int column = row; column < _supportingPoints; column++)
                {
                    //determine the classes c1, c2, c3 for the triangle (x,y,z) for the three angles
                    var key = new Weighting(
                        ((double)(effectivePoints - column) / (double)effectivePoints),
                        ((double)(column - row) / (double)effectivePoints),
                        ((double)row / (double)effectivePoints));
                    list.Add(key);
                }
            }

            return list;
        }

        /// <summary>
        /// Gets the boundaries for the specific value
        /// </summary>
        /// <param name="getItem">The get item.</param>
        /// <param name="itemRatio">The item ratio.</param>
        /// <returns></returns>
        private Boundaries GetBoundaries(Func <Weighting, double> getItem, double itemRatio )
        {
            var distinctItems = _dues.Select(x => getItem(x.Key)).OrderBy(x => x).Distinct();
            // Left is the largest grid value not above the ratio and Right the smallest not below
            // it; a ratio outside 0..1 finds no value and throws.
            return new Boundaries { Left = distinctItems.Last(i => i <= itemRatio), Right = distinctItems.First(i => i >= itemRatio) };
        }

        /// <summary>
        /// Creates the value for the specific position
        /// </summary>
        /// <param name="leftValue">The leftValue.</param>
        /// <param name="rightValue">The rightValue.</param>
        /// <param name="proportionalQuota">The proportional quota.</param>
        /// <returns></returns>
        private double Interpolate(double leftValue, double rightValue, double proportionalQuota)
        {
            double span = rightValue - leftValue;
            // A quota of 0 returns leftValue and 1 returns rightValue; values outside 0..1
            // extrapolate.
            return leftValue + (span * proportionalQuota);
        }

    }
}

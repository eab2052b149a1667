using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.QuickYieldPrognosis
{
    /// <summary>
    /// A single histogram bin. Value is the sum of the added values, not their mean, and Samples
    /// counts how many were added.
    /// </summary>
    public class DistributionClass
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public double Value { get; private set; }

        /// <summary>
        /// Gets the midpoint x.
        /// </summary>
        /// <value>The x.</value>
        public double X { get; private set; }

        /// <summary>
        /// Gets the count of records.
        /// </summary>
        /// <value>The samples.</value>
        public int Samples
        {
          get { return n; }
        }

        /// <summary>
        /// Gets the area.
        /// </summary>
        /// <value>The area.</value>
        public double Area { get { return Length * Value; } }
        
        /// <summary>
        /// Gets the lower limit.
        /// </summary>
        /// <value>The lower limit.</value>
        public double LowerLimit { get; private set; }

        /// <summary>
        /// Gets the upper limit.
        /// </summary>
        /// <value>The upper limit.</value>
        public double UpperLimit { get; private set; }

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>The length.</value>
        public double Length { get; private set; }

        public DistributionClass(double lowerLimit, double upperLimit)
        {
          LowerLimit = lowerLimit;
          UpperLimit = upperLimit;
          Length = upperLimit - lowerLimit;
          // The midpoint, e.g. bounds 100 and 200 give 150.
          X = LowerLimit + (UpperLimit - LowerLimit) / 2;
          n = 0;
        }

        /// <summary>
        /// Adds the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void Add(double value)
        {
          Value += value;
          ++n;
        }

        /// <summary>
        /// Scales the specified scaling factor.
        /// </summary>
        /// <param name="scalingFactor">The scaling factor.</param>
        public void Scale(double scalingFactor)
        {
          // Only Value is scaled. The sample count stays as it is, so Value divided by Samples is
          // no longer a raw mean after scaling.
          Value *= scalingFactor;
        }

        int n;
    }
}

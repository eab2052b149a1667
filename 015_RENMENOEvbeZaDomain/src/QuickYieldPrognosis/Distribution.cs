using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using System.Linq;

namespace RENMENO.EvbeZa.Domain.QuickYieldPrognosis
{
    /// <summary>
    /// Equal-width histogram bins over [LowerLimit, UpperLimit); each bin keeps a running sum of
    /// the values added at positions inside it.
    /// </summary>
    public class Distribution : IEnumerable<DistributionClass>
    {
        private double lowerLimit;

        public double LowerLimit
        {
          get { return lowerLimit; }
        }

        private double upperLimit;

        public double UpperLimit
        {
          get { return upperLimit; }
        }

        private double intervalLength;

        
        /// <summary>
        /// Gets the length of a interval.
        /// </summary>
        /// <value>The length of the interval.</value>
        public double IntervalLength
        {
          get { return intervalLength; }
        }

        /// <summary>
        /// Gets the distributions.
        /// </summary>
        /// <value>The distributions.</value>
        private List<DistributionClass> distributions;

        public IList<DistributionClass> Distributions
        {
          get { return distributions.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the intervals.
        /// </summary>
        /// <value>The intervals.</value>
        public int Intervals
        {
          get { return distributions.Count; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Distribution"/> class.
        /// </summary>
        /// <param name="lowerLimit">The lower limit.</param>
        /// <param name="upperLimit">The upper limit.</param>
        /// <param name="intervals">The intervals.</param>
        public Distribution(double lowerLimit, double upperLimit, int intervals)
        {
          this.lowerLimit = lowerLimit;
          this.upperLimit = upperLimit;
          // Bin width, e.g. limits 0 and 1000 with 10 intervals give 100. Zero intervals divide by
          // zero here.
          this.intervalLength = (upperLimit - lowerLimit) / intervals;
          this.distributions = new List<DistributionClass>(intervals);
          for (int i = 0; i < intervals; i++)
          {
            // Bounds come from the index times the width, not by adding widths up, so rounding
            // error does not build up from bin to bin.
            double low = lowerLimit + i * intervalLength;
            double high = lowerLimit + (i + 1) * intervalLength;
            distributions.Add(new DistributionClass(low, high));
          }
        }

        /// <summary>
        /// Distributes the specified x.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        public void Distribute(double[] x, double[] y)
        {
          for (int i = 0; i < x.Length; i++)
          {
            double elem = x[i];
            // The upper limit is excluded, because GetIndexOf would map it to index Intervals, one
            // past the last bin. y must be at least as long as x.
            if (elem >= lowerLimit && elem < upperLimit)
            Add(elem, y[i]);
          }
        }

        /// <summary>
        /// Adds the specified pos.
        /// </summary>
        /// <param name="pos">The pos.</param>
        /// <param name="value">The value.</param>
        public void Add(double pos, double value)
        {
          // Positions outside the limits give an index outside the list, and the list indexer
          // throws.
          int idx = this.GetIndexOf(pos);
          distributions[idx].Add(value);
        }

        /// <summary>
        /// Appends the interval.
        /// </summary>
        public void AppendInterval()
        {
          // Widens the range by one bin of the same width, so the GetIndexOf formula stays valid
          // for every bin.
          double max = upperLimit + intervalLength;
          distributions.Add(new DistributionClass(upperLimit, max));
          upperLimit = max;
        }

        /// <summary>
        /// Normalizes this instance.
        /// </summary>
        public void Normalize()
        {
          // Divides by the total area (width times value, summed over the bins), so the areas then
          // sum to 1. If the total area is zero, the factor is infinite.
          double sum = distributions.Sum(x => x.Area);
          double scalingFactor = 1 / sum;
          Scale(scalingFactor);
        }

        /// <summary>
        /// Scales the specified scaling factor.
        /// </summary>
        /// <param name="scalingFactor">The scaling factor.</param>
        public void Scale(double scalingFactor)
        {
          foreach (var distrib in distributions)
          {
            distrib.Scale(scalingFactor);
          }
        }

        /// <summary>
        /// Splits at the value and splits the current instance into two unconnect distributions.
        /// </summary>
        /// <param name="atValue">At value.</param>
        /// <returns></returns>
        public Tuple<List<DistributionClass>, List<DistributionClass>> Split(double atValue)
        {
          // The bin that contains atValue goes to the high list. For example, a split at 250 with
          // width 100 from 0 puts bins 0 and 1 in low and bins 2 and up in high.
          int division = GetIndexOf(atValue);
          // Both lists hold the same DistributionClass objects as this instance, so scaling a bin
          // through either list changes it here too.
          List<DistributionClass> low = new List<DistributionClass>(division + 1);
          List<DistributionClass> high = new List<DistributionClass>(Intervals - division);
          for (int i = 0; i < division; i++)
          {
            low.Add(distributions[i]);
          }
          for (int i = division; i < Intervals; i++)
          {
            high.Add(distributions[i]);
          }
          return Tuple.Create(low, high);
        }

        /// <summary>
        /// Gets the index of.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private int GetIndexOf(double value)
        {
          // Floor rounds negative offsets down to -1, not toward zero to 0, so values below the
          // lower limit do not fall into bin 0.
          int idx = (int) Math.Floor((value - lowerLimit)/intervalLength);

          return idx;
        }

        /// <summary>
        /// Gets the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public DistributionClass Get(double value)
        {
          return distributions[GetIndexOf(value)];
        }

        public double CalculateArea()
        {
          // Unlike Normalize, these sums read through the read-only wrapper. The result is the
          // same.
          return Distributions.Sum(x => x.Area);
        }

        public int Samples()
        {
          return Distributions.Sum(x => x.Samples);
        }

        public double Sum()
        {
          return Distributions.Sum(x => x.Value);
        }

        public IEnumerator<DistributionClass> GetEnumerator()
        {
          return distributions.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
          return GetEnumerator();
        }

        public DistributionClass this[double x]
        {
          get
          {
            return Get(x);
          }
        }
    }
}

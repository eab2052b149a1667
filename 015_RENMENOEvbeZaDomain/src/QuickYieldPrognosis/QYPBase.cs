namespace RENMENO.EvbeZa.Domain.QuickYieldPrognosis
{
    /// <summary>
    /// Base for yield prognosis classes, which split x/y data into intervals.
    /// </summary>
    public class QYPBase
    {
        /// <summary>
        /// Generate distribution form data array
        /// </summary>
        /// <param name="x">x-axis value</param>
        /// <param name="y">y-axis value</param>
        /// <param name="intervals">number of intervals</param>
        /// <param name="start">start value</param>
        /// <param name="end">end value</param>
        /// <returns>Distribution</returns>
        protected Distribution Distribute(double[] x, double[] y, int intervals, double start, double end)
        {
            // The distribution is built with one interval fewer and then gets one appended, so it
            // ends with the requested number of intervals.
            Distribution distribution = new Distribution(start, end, intervals - 1);
            distribution.AppendInterval();
            distribution.Distribute(x, y);
            return distribution;
        }
    }
}

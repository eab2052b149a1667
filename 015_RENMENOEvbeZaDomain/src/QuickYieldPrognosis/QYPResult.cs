namespace RENMENO.EvbeZa.Domain.QuickYieldPrognosis
{
    /// <summary>
    /// Contains the results of a qyp calculation.
    /// </summary>
    public class QYPResult
    {
        /// <summary>
        /// Gets the yearly yield.
        /// </summary>
        /// <value>
        /// The yearly yield.
        /// </value>
        public double YearlyYield { get; private set; }
        /// <summary>
        /// Gets the yearly yield spec.
        /// </summary>
        /// <value>
        /// The yearly yield spec.
        /// </value>
        public double YearlyYieldSpec { get; private set; }
        /// <summary>
        /// Gets the Enf.
        /// </summary>
        /// <value>
        /// The Enf.
        /// </value>
        public double Enf { get; private set; }
        /// <summary>
        /// Gets the enf eta.
        /// </summary>
        /// <value>
        /// The enf eta.
        /// </value>
        public double EnfEta { get; private set; }
        /// <summary>
        /// Gets the efficiency.
        /// </summary>
        public double Efficiency { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="QYPResult"/> class.
        /// </summary>
        /// <param name="yearlyYield">The yearly yield.</param>
        /// <param name="yearlyYieldSpec">The yearly yield spec.</param>
        /// <param name="enf">The enf.</param>
        /// <param name="enfEta">The enf eta.</param>
        /// <param name="efficiency">The ef.</param>
        public QYPResult(double yearlyYield, double yearlyYieldSpec, double enf, double enfEta, double efficiency)
        {
            // All five results are set only here and have private setters, so a result never
            // changes after construction; a new calculation needs a new instance.
            this.YearlyYield = yearlyYield;
            this.YearlyYieldSpec = yearlyYieldSpec;
            this.Enf = enf;
            this.EnfEta = enfEta;
            this.Efficiency = efficiency;
        }
    }
}

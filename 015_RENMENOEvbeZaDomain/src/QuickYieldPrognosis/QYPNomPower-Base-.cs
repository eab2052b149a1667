namespace RENMENO.EvbeZa.Domain.QuickYieldPrognosis
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    using RENMENO.EvbeZa.Contracts.Types;
    using RENMENO.EvbeZa.Domain.ManagedEntities;

    /// <summary>
    /// Represents determination of nominal power ratio.
    /// </summary>   
	[Serializable]
    public partial class QYPNomPower : QYPBase
	{
        /// <summary>
        /// array with 1/n
        /// </summary>
        private double[] inv;

        /// <summary>
        /// number of samples used in prediction of minimal ratio.
        /// </summary>
        private int nSamples;

        /// <summary>
        /// Gets or sets the time delta between two power measurements.
        /// </summary>
        /// <value>The delta T.</value>
        public double DeltaT { get; private set; }

        /// <summary>
        /// Gets or sets the array describing the DC generator power.
        /// </summary>
        /// <value>The array describing Pmpp.</value>
        public Double[] Pmpp { get; private set; }

        /// <summary>
        /// Gets or sets power per PV module in MPP conditions.
        /// </summary>
        /// <value>Pmpp per module.</value>
        public Double PmodMpp { get; private set; }

        /// <summary>
        /// Gets or sets the distribution of the power over the DC generator power.
        /// </summary>
        /// <value>The distribution P over Pmpp.</value>
        public Distribution DistPOnPmpp { get; private set; } 

        /// <summary>
        /// Gets or sets the maximum PV power.
        /// </summary>
        /// <value>The maximum PV power value in kW.</value>
        public double Pmpp_max { get; private set; }

        /// <summary>
        /// Gets the generated energy for all samples.
        /// </summary>
        /// <value>The generated energy.</value>
        public double Eges { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QYPNomPower" /> class.
        /// </summary>
        /// <param name="pmpp">The pmpp.</param>
        /// <param name="pmodMpp">The pmod MPP.</param>
        /// <param name="deltaT">The delta T.</param>
        public QYPNomPower(double[] pmpp, double pmodMpp, double deltaT) :this(100)
        {
            // Pmpp must be non-empty, because Max() throws on an empty sequence. Pmpp_max becomes
            // the upper bound of the distribution over nSamples (100) bins.
            this.DeltaT = deltaT;
            this.PmodMpp = pmodMpp;
            this.Pmpp = pmpp;
            this.Pmpp_max = pmpp.Max();
            this.DistPOnPmpp = this.Distribute(this.Pmpp, this.Pmpp, this.nSamples, 0, this.Pmpp_max);
            // Scaling by DeltaT turns the binned power into energy, so it is in the same units as
            // Eges.
            this.DistPOnPmpp.Scale(this.DeltaT);

            // Calculate yearly energy yield
            Eges = deltaT * pmpp.Sum();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QYPNomPower"/> class.
        /// </summary>
        /// <param name="nSamples">The n samples.</param>
        private QYPNomPower(int nSamples)
        {
            // inv[i] is 1/(i+1). For example, inv[0] = 1 and inv[3] = 0.25.
            this.inv = Enumerable.Range(1, nSamples).Select(i => 1 / (double)i).ToArray();
            this.nSamples = nSamples;
        }

        /// <summary>
        /// Gets the minimal nominal power ratio for the given energy usage.
        /// </summary>
        /// <param name="minEnergyUsage">The minimal energy usage.</param>
        /// <returns>The minimal nominal power ratio.</returns>
        public int GetMinimumRatio(double minEnergyUsage)
        {
            // Two-pass search. A coarse pass steps by 10, then a fine pass steps by 1 starting 10
            // below the coarse hit. For example, if the coarse pass hits at 40, the fine pass
            // scans from 30 upward.
            int ratio = this.MatchRatioIterative(0, minEnergyUsage, 10);
            ratio = this.MatchRatioIterative(ratio - 10, minEnergyUsage, 1);
            // Turns the bin index into a ratio relative to one module's MPP power. For example,
            // with Pmpp_max = 5, PmodMpp = 0.25 and ratio = 37, the result is 740.
            return (int)Math.Round(this.Pmpp_max / this.PmodMpp * ratio);
        }

        /// <summary>
        /// Steps through the ratios until the energy usage is reached.
        /// </summary>
        /// <param name="start">The start index.</param>
        /// <param name="minEnergyUsage">The minimal energy usage.</param>
        /// <param name="stepSize">The step size.</param>
        /// <returns>The first index reaching the energy usage.</returns>
        private int MatchRatioIterative(int start, double minEnergyUsage, int stepSize)
        {
            // Returns start unchanged if it already reaches the target. Throws once the index
            // passes 1000, which stops the loop when the target can't be reached.
            int index = start;
            while (this.GetEnergyUsage(index) < minEnergyUsage)
            {
                index += stepSize;
                if (index > 1000)
                {
                    throw new ApplicationException("Minimal nominal power ratio could not be calculated");
                }
            }

            return index;
        }

        /// <summary>
        /// Gets the share of the generated energy that is used at the given index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The energy usage.</returns>
        private double GetEnergyUsage(int index)
        {
            // Caps each bin at index. For bin i, the weight limits[i]/(i+1) equals min(1,
            // index/(i+1)), which is the share of that bin's energy kept under the cap.
            int[] limits = Enumerable.Range(1, this.nSamples).Select(i => i < index ? i : index).ToArray();
            // The sum is divided by Eges. If Eges is 0, the result is not a finite number.
            return 1 / this.Eges * Enumerable.Range(0, this.nSamples).Sum(i => this.DistPOnPmpp.Distributions[i].Value * this.inv[i] * limits[i]);
        }

    }
}

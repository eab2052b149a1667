using System;

using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ProjectEntities;


namespace RENMENO.EvbeZa.Domain.QuickYieldPrognosis
{
    /// <summary>
    /// Prepares generator data for a quick yield prognosis from per-step series of MPP voltage, MPP
    /// current, surrounding temperature and open-circuit voltage. CalculatePmpp resets the
    /// statistics and derives power per step. It zeroes steps at or below a cutoff relative to the
    /// module's rated MPP power, and gathers minima, maxima and an energy total over the kept
    /// steps. CalculatePrerequisites then builds distributions over voltage, power and current, and
    /// it calls CalculatePmpp first only while Pmpp is null. All series are indexed up to the
    /// voltage array's length, so each must be at least that long.
    /// </summary>
    public class QYPGenerator : QYPBase
    {
        #region Fields

        #region Private Members

        /// <summary>
        /// Taken from the length of Umpp; it drives both the loop and DeltaT.
        /// </summary>
        private Int32 dataCount;

        #endregion

        #endregion


        #region Properties

        public Double DeltaT { get; private set; }

        public Double[] Umpp { get; private set; }

        public Double[] Impp { get; private set; }

        public Double[] Tsur { get; private set; }

        public Double[] U0dt { get; private set; }

        public Double[] Pmpp { get; private set; }

        public Double Emodul { get; private set; }

        public Double Tmin_sur { get; private set; }

        public Double Tmax_sur { get; private set; }

        public Double Tmin_modul { get; private set; }

        public Double Tmax_modul { get; private set; }

        public Double Umpp_min { get; private set; }

        public Double Umpp_max { get; private set; }

        public Double Impp_min { get; private set; }

        public Double Impp_max { get; private set; }

        public Double Uoc_max { get; private set; }

        public Double Pmpp_max { get; private set; }

        public Distribution DistPOnUmpp { get; private set; }

        public Distribution DistPOnPmpp { get; private set; }

        public Distribution DistPOnImpp { get; private set; }

        public ModuleType PvModule { get; private set; }

        public Double PowerCutOffRelative { get; private set; }

        #endregion


        #region Constructors

        /// <summary>
        /// The default cutoff of 0.01 keeps only steps above 1% of the module's rated MPP power.
        /// </summary>
        public QYPGenerator(Double[] uMpp, Double[] iMpp, Double[] tSur, Double[] u0dt, ModuleType pvModule)
            : this(uMpp, iMpp, tSur, u0dt, pvModule, 0.01)
        {
        }

        public QYPGenerator(Double[] uMpp, Double[] iMpp, Double[] tSur, Double[] u0dt, ModuleType pvModule, Double powerCutOffRelative)
        {
            this.Umpp = uMpp;
            this.Impp = iMpp;
            this.Tsur = tSur;
            this.U0dt = u0dt;

            dataCount = Umpp.Length;
            // 31536000 is the number of seconds in a 365-day year, so 8760 values give a DeltaT of
            // 3600. An empty Umpp gives infinity rather than an exception.
            DeltaT = 31536000.0 / dataCount;

            PvModule = pvModule;
            PowerCutOffRelative = powerCutOffRelative;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Calculates all values needed to initialize other modules. Expects the user to check if all required fields are filled before calling this method.
        /// </summary>
        /// <param name="intervals">Number of intervals that are to be created.</param>
        public void CalculatePrerequisites(Int32 intervals)
        {
            // A Pmpp array that already exists is reused, so changes to the cutoff or the inputs
            // take effect only after CalculatePmpp is called again.
            if (this.Pmpp == null)
            {
                CalculatePmpp();
            }
            // Voltage uses the observed Umpp range, while power and current start at zero and run
            // up to their maxima.
            DistPOnUmpp = Distribute(Umpp, Pmpp, intervals, Umpp_min, Umpp_max);
            DistPOnPmpp = Distribute(Pmpp, Pmpp, intervals, 0.0, Pmpp_max);
            // Only the power distribution is scaled by the step length, and it stays unnormalized;
            // the voltage and current distributions are normalized.
            DistPOnPmpp.Scale(DeltaT);
            DistPOnImpp = Distribute(Impp, Pmpp, intervals, 0.0, Impp_max);

            // Normalize
            DistPOnImpp.Normalize();
            DistPOnUmpp.Normalize();
        }

        /// <summary>
        /// The minima start at Double.MaxValue and the maxima at Double.MinValue, so the first kept
        /// step replaces them. If no step passes the cutoff, they keep these extreme values.
        /// </summary>
        private void Init()
        {
            Pmpp = null;
            Emodul = 0;
            Tmin_modul = Double.MaxValue;
            Tmax_modul = Double.MinValue;
            Tmin_sur = Double.MaxValue;
            Tmax_sur = Double.MinValue;
            Umpp_min = Double.MaxValue;
            Umpp_max = Double.MinValue;
            Impp_min = Double.MaxValue;
            Impp_max = Double.MinValue;
            Uoc_max = Double.MinValue;
            Pmpp_max = Double.MinValue;
        }

        public void CalculatePmpp()
        {
            Init();
            Pmpp = new Double[dataCount];
            Double yield = 0;
            // Example: PModMPP 250 with a cutoff of 0.01 gives 2.5. A step at 30 V and 0.08 A
            // yields 2.4 and is zeroed, because the comparison is strictly greater.
            Double minimumOutputRelative = PvModule.PModMPP * PowerCutOffRelative;
            for (Int32 i = 0; i < dataCount; ++i)
            {
                Double pmpp = Umpp[i] * Impp[i];
                if (pmpp > minimumOutputRelative)
                {
                    Pmpp[i] = pmpp;
                    yield += Pmpp[i];

                    // Temperatures
                    if (Tmin_sur > Tsur[i])
                    {
                        Tmin_sur = Tsur[i];
                    }
                    if (Tmax_sur < Tsur[i])
                    {
                        Tmax_sur = Tsur[i];
                    }
                    // The module temperature bounds are also read from Tsur, so they end up equal
                    // to the surrounding temperature bounds.
                    if (Tmin_modul > Tsur[i])
                    {
                        Tmin_modul = Tsur[i];
                    }
                    if (Tmax_modul < Tsur[i])
                    {
                        Tmax_modul = Tsur[i];
                    }

                    // Umpp min and max
                    if (Umpp_min > Umpp[i])
                    {
                        Umpp_min = Umpp[i];
                    }
                    if (Umpp_max < Umpp[i])
                    {
                        Umpp_max = Umpp[i];
                    }

                    // Impp min and max
                    if (Impp_min > Impp[i])
                    {
                        Impp_min = Impp[i];
                    }
                    if (Impp_max < Impp[i])
                    {
                        Impp_max = Impp[i];
                    }

                    // Uoc
                    if (Uoc_max < U0dt[i])
                    {
                        Uoc_max = U0dt[i];
                    }

                    // Pmpp
                    if (Pmpp_max < Pmpp[i])
                    {
                        Pmpp_max = Pmpp[i];
                    }
                }
                else
                {
                    Pmpp[i] = 0;
                }
            }
            // Energy is the sum of kept power multiplied by the step length; for example, a sum of
            // 1000 with a DeltaT of 3600 gives 3,600,000.
            Emodul = yield * DeltaT;
        }
        #endregion
    }
}

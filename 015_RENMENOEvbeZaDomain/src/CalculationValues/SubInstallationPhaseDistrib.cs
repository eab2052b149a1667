/*
 * Holds an AC current value, a total inverter count and per-phase inverter counts for one
 * sub-installation.
 */
namespace RENMENO.EvbeZa.Domain.CalculationValues
{
    public class SubInstallationPhaseDistrib
    {
        public double IAC1 { get; set; }
        public int InverterCount { get; set; }
        public int ACPhase1InverterCount { get; set; }
        public int ACPhase2InverterCount { get; set; }
        public int ACPhase3InverterCount { get; set; }

        /// <summary>
        /// True only when all three per-phase counts equal InverterCount: 4 inverters with counts
        /// 4, 4, 4 give true, while 4, 4, 0 give false; all zeros also give true.
        /// </summary>
        public bool IsThreePhase
        {
            get
            {
                return 
                    InverterCount == ACPhase1InverterCount &&
                    InverterCount == ACPhase2InverterCount &&
                    InverterCount == ACPhase3InverterCount;
            }
        }
    }
}

using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.Infrastructure;

namespace RENMENO.EvbeZa.Domain.Strategy {
    /// <summary>
    /// Calculates the MPP voltage temperature coefficient for the THIN FILM TECHNOLOGY.
    /// </summary>
    public class ThinFilmModTempCoeffMPPVoltStrategy : IModTempCoeffMPPVoltStrategy
    {
        #region IModTempCoeffMPPVoltStrategy Members

        /// <summary>
        /// Calculates the relative module temperature coefficient, if the
        /// module is based on Thin Film Technology
        /// </summary>
        /// <param name="tempModU0rel">The temperature coefficient relative to UMod0</param>
        /// <param name="UMod0">The U mod0.</param>
        /// <param name="UModMPP">The U mod MPP.</param>
        /// <returns></returns>
        public double Calculate(double tempModU0rel, double UMod0, double UModMPP)
        {
            // For thin film the coefficient relative to UMod0 is used unchanged; both voltages are
            // ignored.
            return tempModU0rel;
        }

        #endregion
    }

    /// <summary>
    /// Calculates the MPP voltage temperature coefficient of the given module instance.
    /// </summary>
    public class DefaultModTempCoeffMPPVoltStrategy : IModTempCoeffMPPVoltStrategy
    {
        #region IModTempCoeffMPPVoltStrategy Members

        /// <summary>
        /// Calculates the relative module temperature coefficient. The
        /// normal case and base for this calculation is a crystalline
        /// module.  
        /// </summary>
        /// <param name="tempModU0rel">The temperature coefficient relative to UMod0</param>
        /// <param name="UMod0">The U mod0.</param>
        /// <param name="UModMPP">The U mod MPP.</param>
        /// <returns></returns>
        public double Calculate(double tempModU0rel, double UMod0, double UModMPP)
        {
            // Scales the coefficient from the open-circuit voltage basis to the MPP voltage basis,
            // e.g. 0.3 * (40 / 32) = 0.375. A zero UModMPP yields infinity or NaN rather than an
            // exception.
            return tempModU0rel * (UMod0 / UModMPP);
        }

        #endregion
    }

}

/*
 * Narrows a sequence of inverter types by filter settings. Overloads also take a restricting grid
 * code, country inverter flags as an int, or both.
 */
using System.Collections.Generic;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.Utilities {
    public interface IInverterTypeFilter {
        IEnumerable<InverterType> Filter(IEnumerable<InverterType> inverters, IInverterTypeFilterSettings filterSettings);

        IEnumerable<InverterType> Filter(IEnumerable<InverterType> inverters, IInverterTypeFilterSettings filterSettings,
            GridCode restrictingGridCode);

        /// <summary>
        /// countryInvFlags is a plain int, so any bit pattern can be passed. Its meaning is up to
        /// the implementation.
        /// </summary>
        IEnumerable<InverterType> Filter(IEnumerable<InverterType> inverters, IInverterTypeFilterSettings filterSettings,
            int countryInvFlags);

        IEnumerable<InverterType> Filter(IEnumerable<InverterType> inverters, IInverterTypeFilterSettings filterSettings,
            int countryInvFlags, GridCode restrictingGridCode);
    }

}

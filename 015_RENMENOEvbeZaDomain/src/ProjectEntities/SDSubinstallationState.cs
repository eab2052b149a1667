/*
 * Bit flags for a subinstallation's state. Single bits are grouped by masks: OK conditions in bits
 * 10–12, warnings in bits 1–3, errors in bits 4–8, and operating states in bits 13–23. Values are
 * combined with bitwise OR and tested with AND.
 */
namespace RENMENO.EvbeZa.Domain.ProjectEntities {
    using System;

    [Flags]
    public enum SDSubinstallationState {
        /// <summary>
        /// Minus one has every bit set in two's complement, so Init contains every flag and an AND
        /// or HasFlag test against it matches anything.
        /// </summary>
        Init = -1,
        /// <summary>
        /// An alias with the value 1, the same as OK. An enum member may refer to one declared
        /// after it.
        /// </summary>
        State1 = SDSubinstallationState.OK,
        OK = 1,
        State1Upper = 1 << 12, // 4096
        State1Lower = 1 << 11, // 2048
        State12 = 1 << 10, // 1024
        OKcond = SDSubinstallationState.State12 | SDSubinstallationState.State1Upper | SDSubinstallationState.State1Lower, // 7168
        State2 = 1 << 1, // 2
        State3 = 1 << 2, // 4
        State4 = 1 << 3, // 8
        Warning = SDSubinstallationState.State4 | SDSubinstallationState.State3 | SDSubinstallationState.State2, // 14
        State5 = 1 << 4, // 16
        State6 = 1 << 5, // 32
        State7 = 1 << 6, // 64
        State8 = 1 << 7, // 128
        State11 = 1 << 8, // 256
        /// <summary>
        /// Error is the union of ErrorPV and ErrorInv: 192 | 304 = 496, so a test against Error
        /// catches either group.
        /// </summary>
        Error = SDSubinstallationState.State8 | SDSubinstallationState.State7 | SDSubinstallationState.State6 | SDSubinstallationState.State5 | SDSubinstallationState.State11, // 496
        ErrorPV = SDSubinstallationState.State8 | SDSubinstallationState.State7, // 192
        ErrorInv = SDSubinstallationState.State11 | SDSubinstallationState.State6 | SDSubinstallationState.State5, // 304
        // Operating states shown by a state picture in the printed checklist.
        PLowTempLimit = 1 << 13,
        PCutOff = 1 << 14,
        ApplyCosPhi = 1 << 15,
        ApplyOverload = 1 << 16,
        RTG0 = 1 << 17,
        ZfaultMode = 1 << 18,
        MPPToolSupply = 1 << 19,
        SubinstallationLimit = 1 << 20,
        Hyst02QMaxEnable = 1 << 21,
        Hyst02QMaxDisable = 1 << 22,
        POverMax = 1 << 23,
    }
}

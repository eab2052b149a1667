/*
 * Checklist states for a design. The values are plain numbers, not bit flags, since 0x0003 equals
 * 0x0001 | 0x0002.
 */
namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public enum SDChecklistState
    {
        Init = 0,
        UGen0TminCheck = 0x0001,
        UGenMPPdesCheck = 0x0002,
        UGenMPPminCheck = 0x0003,

        UGenMPPminACCheck = 0x0400,
        IGenDCmaxCheck = 0x0401,
        USysMaxCheckInv = 0x0402,
        USysMaxCheckPV = 0x0403,
        IGenDCSCCheck= 0x0404,

        NomPowerRatioCheckLower = 0x0800,
        NomPowerRatioCheckUpper = 0x1000
    }
}

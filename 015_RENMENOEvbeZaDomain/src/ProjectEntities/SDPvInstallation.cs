/*
 * PV installation kinds, each with a fixed, non-consecutive numeric value.
 */
namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public enum SDPvInstallation
    {
        NO = 20,
        ROOF = 30,
        FRONT = 35,
        INTEGRATED = 45
    }
}

/*
 * Flag values AC = 1 and DC = 2; ACDC is 3, both bits set.
 */
namespace RENMENO.EvbeZa.Contracts.Types
{
    [System.Flags]
    public enum CableAvailability
    {
        AC = 1,
        DC = 2,
        ACDC = AC + DC
    }
}

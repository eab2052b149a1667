/*
 * Six members numbered 0 to 5 in order, so reordering them changes the stored ints.
 */
namespace RENMENO.EvbeZa.Contracts.Types
{
    public enum Revision : int
    {
        N,
        E,
        A,
        B,
        R,
        S
    }
}

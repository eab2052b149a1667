/*
 * Grid kinds with explicit values; None, which is 0, is the default.
 */
namespace RENMENO.EvbeZa.Contracts.Types
{
    public enum GridType
    {
        None = 0,
        SplitPhase = 1,
        TriPhase = 2
    }
}

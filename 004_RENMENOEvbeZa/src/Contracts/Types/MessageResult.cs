/*
 * Message answers numbered 0 to 3 in order; None is the default.
 */
namespace RENMENO.EvbeZa.Contracts.Types
{
    public enum MessageResult
    {
        None,
        Yes,
        No,
        Ok
    }
}

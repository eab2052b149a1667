/*
 * Seven message kinds numbered 0 to 6 in order; Error is 0.
 */
namespace RENMENO.EvbeZa.Contracts.Types
{
    public enum MessageType
    {
        Error,
        Warning,
        Info,
        Alert,
        Optimal,
        Hint,
        Violation
    }
}

/*
 * Message audiences with explicit values; Public, which is 0, is the default.
 */
namespace RENMENO.EvbeZa.Contracts.Types
{
    public enum MessageContext
    {
        Public = 0,
        Expert = 1,
        RENMENO = 2
    }
}

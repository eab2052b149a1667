/*
 * Profile kinds; None is 0, and the others are explicitly 1 to 3.
 */
namespace RENMENO.EvbeZa.Contracts.Types
{
    public enum ProfileType
    {
        None = 0,
        Residental = 1,
        Commercial = 2,
        UserDefined = 3
    }
}

/*
 * Whether a quantity is too low, exact or too high.
 */
namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public enum QuantityCheck
    {
        TOO_FEW, EXACT, TOO_MANY
    }
}

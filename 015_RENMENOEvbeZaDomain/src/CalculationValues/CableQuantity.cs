/*
 * Pairs a cable type with a length; both are set once in the constructor and cannot be changed
 * from outside.
 */
namespace RENMENO.EvbeZa.Domain.CalculationValues
{
    using RENMENO.EvbeZa.Domain.Cables;

    public class CableQuantity
    {
        public CableQuantity(RENMENO.EvbeZa.Domain.Cables.CableType cableType, double length)
        {
            this.CableType = cableType;
            this.Length = length;
        }

        public CableType CableType
        {
            get; private set;
        }
        public double Length
        {
            get; private set;
        }
    }
}

/*
 * Shows power-dimension values with the unit suffix "h", otherwise behaving like
 * PowerValueContainer.
 */
using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
    public class EnergyValueContainer : PowerValueContainer
    {
        public EnergyValueContainer() : this(false) { }

        public EnergyValueContainer(bool isReadonly) : base(isReadonly)
        {
            UnitOfMeasureSuffix = "h";
        }
    }
}

/*
 * Voltage container with format "0.#" whose ApplyTransform override passes each non-null value
 * through ConvertValueToMatchMantissa with arguments 1 and 1000.
 */
using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
    public class AdjustedVoltageValueContainer : MeasuredValueContainer<VoltageValue>
    {
        public AdjustedVoltageValueContainer()
            : this(false)
        {
        }

        public AdjustedVoltageValueContainer(bool isReadonly)
            : base(UnitOfMeasureDimension.Voltage, isReadonly)
        {
            FormatString = "0.#";
        }

        protected override VoltageValue ApplyTransform(VoltageValue measuredValue)
        {
            // A null value comes back as null with no conversion. The converted result is cast
            // back to VoltageValue.
            if (measuredValue != null)
            {
                return (VoltageValue)measuredValue.ConvertValueToMatchMantissa(1E0, 1E3);
            }
            else
            {
                return null;
            }
        }
    }
}

/*
 * Voltage container with no value transform and format "0", so values show as whole numbers. The
 * parameterless constructor makes it not read-only.
 */
using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
    public class VoltageValueContainer : MeasuredValueContainer<VoltageValue>
    {

        #region Constructors

        public VoltageValueContainer() : this(false)
        {
        }

        public VoltageValueContainer(bool isReadonly) : base(UnitOfMeasureDimension.Voltage, isReadonly)
        {
            FormatString = "0";
        }

        #endregion
    }
}

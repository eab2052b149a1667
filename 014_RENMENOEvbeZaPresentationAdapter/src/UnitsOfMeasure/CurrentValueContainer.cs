/*
 * Specializes MeasuredValueContainer for current values, editable by default and formatted to one
 * decimal place ("0.0" gives Accuracy 1).
 */
using System;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
    public class CurrentValueContainer : MeasuredValueContainer<CurrentValue>
    {
        public CurrentValueContainer()
            : this(false)
        {
        }

        public CurrentValueContainer(Boolean isReadonly)
            : base(UnitOfMeasureDimension.Current, isReadonly)
        {
            FormatString = "0.0";
        }
    }
}

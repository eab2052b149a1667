/*
 * Containers for showing measured values: mass with two decimals, and angles with no decimals and
 * no separator before the unit. The longitude and latitude containers are read-only angle
 * containers. They show the absolute angle and set a hemisphere suffix from the sign.
 */
using System;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
    public class MassValueContainer : MeasuredValueContainer<MassValue>
    {
        public MassValueContainer()
            : this(false)
        { }

        public MassValueContainer(Boolean isReadonly)
            : base(UnitOfMeasureDimension.Mass, isReadonly)
        {
            this.FormatString = "0.00";
        }
    }

    public class AngleValueContainer : MeasuredValueContainer<AngleValue>
    {
        public AngleValueContainer()
            : this(false)
        { }

        public AngleValueContainer(Boolean isReadonly)
            : base(UnitOfMeasureDimension.Angle, isReadonly)
        {
            this.FormatString = "0";
            seperatorBetweenValueAndUnit = string.Empty;
        }
    }

    public class LongitudeValueContainer : AngleValueContainer
    {
        public LongitudeValueContainer()
            : base(true)
        {
        }

        protected override AngleValue ApplyTransform(AngleValue measuredValue)
        {
            if (measuredValue != null)
            {
                // Sets the suffix as a side effect: positive values get E, while zero and negative
                // values get W. For example, -12.3 is shown as 12.3 with " W".
                UnitOfMeasureSuffix = measuredValue.Value > 0 ? " E" : " W";
                return (AngleValue)measuredValue.ToAbsoluteValue();
            }
            // A null value passes through and leaves the previous suffix in place.
            return null;
        }
    }

    public class LatitudeValueContainer : AngleValueContainer
    {
        public LatitudeValueContainer()
            : base(true)
        {
        }

        protected override AngleValue ApplyTransform(AngleValue measuredValue)
        {
            if (measuredValue != null)
            {
                // Positive values get N, while zero and negative values get S, and the value loses
                // its sign.
                UnitOfMeasureSuffix = measuredValue.Value > 0 ? " N" : " S";
                return (AngleValue)measuredValue.ToAbsoluteValue();
            }
            return null;
        }
    }

}

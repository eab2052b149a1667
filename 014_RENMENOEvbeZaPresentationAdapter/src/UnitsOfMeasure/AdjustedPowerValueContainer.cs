/*
 * Defines three measured-value containers with "0.00" formatting. Each ApplyTransform override
 * passes a non-null value through ConvertValueToMatchMantissa and returns null for null. Two work
 * on power values and one on peak power values; the energy variant reuses the power dimension,
 * adds the suffix "h" and calls the conversion with different arguments from the power variant.
 */
using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
    public class AdjustedPowerValueContainer : MeasuredValueContainer<PowerValue>
    {
        public AdjustedPowerValueContainer() : this(false) { }
        /// <summary>
        /// The flag goes to the base, and the parameterless constructor creates an editable
        /// container.
        /// </summary>
        public AdjustedPowerValueContainer(bool isReadonly) : base(UnitOfMeasureDimension.Power, isReadonly)
        {
            FormatString = "0.00";
        }

        protected override PowerValue ApplyTransform(PowerValue measuredValue)
        {
            if (measuredValue != null)
            {
                // The result is cast back to PowerValue, so a conversion returning any other type
                // would throw InvalidCastException here.
                return (PowerValue)measuredValue.ConvertValueToMatchMantissa(1, 1000);
            }
            else
            {
                return null;
            }
        }
    }

    public class AdjustedPeakPowerValueContainer : MeasuredValueContainer<PeakPowerValue>
    {
        public AdjustedPeakPowerValueContainer() : this(false) { }
        public AdjustedPeakPowerValueContainer(bool isReadonly) : base(UnitOfMeasureDimension.PeakPower, isReadonly)
        {
            FormatString = "0.00";
        }

        protected override PeakPowerValue ApplyTransform(PeakPowerValue measuredValue)
        {
            if (measuredValue != null)
            {
                return (PeakPowerValue)measuredValue.ConvertValueToMatchMantissa(1, 1000);
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Typed on PowerValue and the Power dimension rather than on a separate energy type; only the
    /// suffix and the conversion arguments set it apart as energy.
    /// </summary>
    public class AdjustedEnergyValueContainer : MeasuredValueContainer<PowerValue>
    {
        public AdjustedEnergyValueContainer() : this(false) { }
        public AdjustedEnergyValueContainer(bool isReadonly) : base(UnitOfMeasureDimension.Power, isReadonly)
        {
            FormatString = "0.00";
            UnitOfMeasureSuffix = "h";
        }

        protected override PowerValue ApplyTransform(PowerValue measuredValue)
        {
            if (measuredValue != null)
            {
                return (PowerValue)measuredValue.ConvertValueToMatchMantissa(100, 100000);
            }
            else
            {
                return null;
            }
        }
    }
}

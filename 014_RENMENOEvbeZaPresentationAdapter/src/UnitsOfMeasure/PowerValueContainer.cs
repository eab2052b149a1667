/*
 * Holds a power value formatted "0.00" and mirrors it into a read-only AdjustedPowerValueContainer
 * exposed as ThreeDigitAdjusted. The three change-hook overrides forward the value, the unit of
 * measure and the suffix to that mirror.
 */
using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
    public class PowerValueContainer : MeasuredValueContainer<PowerValue>
    {
        public AdjustedPowerValueContainer ThreeDigitAdjusted { get { return threeDigitAdjusted; } }
        public PowerValueContainer() : this(false) { }

        /// <summary>
        /// Field initializers run before the base constructor, so the mirror already exists if the
        /// base constructor triggers one of the overrides below.
        /// </summary>
        public AdjustedPowerValueContainer threeDigitAdjusted = new AdjustedPowerValueContainer(true);
        public PowerValueContainer(bool isReadonly) : base(UnitOfMeasureDimension.Power, isReadonly)
        {
            FormatString = "0.00";
            // Syncs the mirror once after construction, whether or not a change hook has fired
            // yet.
            threeDigitAdjusted.MeasuredValue = MeasuredValue;
        }

        protected override void OnMeasuredValueChanged()
        {
            base.OnMeasuredValueChanged();
            threeDigitAdjusted.MeasuredValue = MeasuredValue;
        }

        protected override void OnUnitOfMeasureChanged()
        {
            base.OnUnitOfMeasureChanged();
            threeDigitAdjusted.UnitOfMeasure = UnitOfMeasure;
        }

        protected override void OnSuffixChanged()
        {
            base.OnSuffixChanged();
            threeDigitAdjusted.UnitOfMeasureSuffix = UnitOfMeasureSuffix;
        }
    }
}

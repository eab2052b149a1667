/*
 * Number containers shown in percent with the format "0.#", so 12.34 reads as 12.3 and 12 reads as
 * 12; the adjusted variant also passes each value through ConvertValueToMatchMantissa.
 */
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure {
    public class PercentageValueContainer : MeasuredValueContainer<NumberValue> {
        public PercentageValueContainer()
            : this(false) { }

        public PercentageValueContainer(bool isReadonly)
            : base(UnitOfMeasureDimension.Number, isReadonly) {
            FormatString = "0.#";
            UnitOfMeasure = Common.UnitsOfMeasure.UnitOfMeasure.Percent;
        }
    }

    public class AdjustedPercentageValueContainer : PercentageValueContainer {

        public AdjustedPercentageValueContainer(bool isReadonly) : base(isReadonly) {
        }

        public AdjustedPercentageValueContainer()
            : this(false) {
        }

        protected override NumberValue ApplyTransform(NumberValue measuredValue) {
            // A null measured value is returned as null and is not converted.
            if (ReferenceEquals(measuredValue, null)) {
                return null;
            }
            return (NumberValue)measuredValue.ConvertValueToMatchMantissa(1, 10);
        }
    }
}

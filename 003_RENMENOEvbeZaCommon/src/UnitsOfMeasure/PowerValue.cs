using System;
using System.Linq;

namespace RENMENO.EvbeZa.Common.UnitsOfMeasure
{
    /// <summary>
    /// The Class PowerValue represents the value with its unit, much like Console.log('10kW'), but where the 
    /// coupling of value and unit is ensured and guarantueed to be always real and can never be violated.
    /// This is secured by the immutability of this class and therefore, one shold not change the value and
    /// unit of a measured value, but construct a new value in the wanted unit.
    /// </summary>
    public class PowerValue : MeasuredValue
    {
        /// <summary>Construct a powervalue with default unit of measure</summary>
        public PowerValue(double value)
            : base(value, UnitsOfMeasure.UnitOfMeasure.Watt)
        { }

        /// <summary>
        /// Construct a new measured value with a specific UOM.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        public PowerValue(double value, IUnitOfMeasure unitOfMeasure)
            : base(value, unitOfMeasure)
        {
            // The base constructor has already run, so a null unit throws ArgumentNullException
            // before this dimension check.
            if (unitOfMeasure.Dimension != UnitOfMeasureDimension.Power)
                throw new ArgumentException(string.Format("Dimension must be {0}", UnitOfMeasureDimension.Power));
            return;
        }

        /// <summary>
        /// Convert between metric system and non-metric system and back.
        /// </summary>
        /// <param name="targetGroup">target unit of measure group</param>
        /// <returns></returns>
        public PowerValue ChangeGroup(UnitOfMeasureGroup targetGroup)
        {
            // Single throws unless exactly one power unit has the same exponent in the target
            // group.
            IUnitOfMeasure targetUnit = UnitsOfMeasure.UnitOfMeasure.PowerUnits.Single(x =>
                x.PotencyToBaseUnit == this.UnitOfMeasure.PotencyToBaseUnit
                && x.UnitGroup == targetGroup);
            // The number is copied unchanged; only the unit label moves to the other group at the
            // same exponent.
            return new PowerValue(this.Value, targetUnit);
        }

        /// <summary>
        /// Convert a measured value from one unit to another. The two units must be consistent, i.e. use the same units
        /// of measure.
        /// </summary>
        /// <param name="toUnit">the target unit, which is the units of measure and group into which the value is translated</param>
        /// <returns></returns>
        public PowerValue Transform(IUnitOfMeasure toUnit)
        {
            // Safe cast because GetNew below always creates a PowerValue.
            return (PowerValue)base.TransformMeasuredValue(toUnit);
        }

        /// <summary>
        /// Used for creating instances of power values when transforming power values.
        /// Is a factory method.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        /// <returns></returns>
        protected override MeasuredValue GetNew(double value, IUnitOfMeasure unitOfMeasure)
        {
            // Goes through the checking constructor, so a converted value still has to carry a
            // power unit.
            return new PowerValue(value, unitOfMeasure);
        }

        /// <summary>
        /// Conversion operator to create power values from other data types. Tells the compiler how to create 
        /// an power value from a certain type.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static explicit operator PowerValue(double val)
        {
            // Explicit, so a bare double never silently becomes watts.
            return new PowerValue(val);
        }
    }
}

using System;
using System.Linq;

namespace RENMENO.EvbeZa.Common.UnitsOfMeasure
{
    /// <summary>
    /// Immutable current with a checked current unit; the default unit is Ampere.
    /// </summary>
    public class CurrentValue : MeasuredValue
    {
        /// <summary>Construct a CurrentValue with default unit of measure</summary>
        public CurrentValue(double value)
            : base(value, UnitsOfMeasure.UnitOfMeasure.Ampere)
        { }

        /// <summary>
        /// Construct a new measured value with a specific UOM.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        public CurrentValue(double value, IUnitOfMeasure unitOfMeasure)
            : base(value, unitOfMeasure)
        {
            // Runs after the base null check; rejects units of any other dimension.
            if (unitOfMeasure.Dimension != UnitOfMeasureDimension.Current)
                throw new ArgumentException(string.Format("Dimension must be {0}", UnitOfMeasureDimension.Current));
            return;
        }

        /// <summary>
        /// Convert a measured value from one unit to another. The two units must be consistent, i.e. use the same units
        /// of measure.
        /// </summary>
        /// <param name="toUnit">the target unit, which is the units of measure and group into which the value is translated</param>
        /// <returns></returns>
        public CurrentValue Transform(IUnitOfMeasure toUnit)
        {
            // The cast holds because GetNew below creates a CurrentValue.
            return (CurrentValue)base.TransformMeasuredValue(toUnit);
        }

        /// <summary>
        /// Used for creating instances of currentvalues when transforming currentvalues.
        /// Is a factory method.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        /// <returns></returns>
        protected override MeasuredValue GetNew(double value, IUnitOfMeasure unitOfMeasure)
        {
            // Keeps conversions typed as CurrentValue and runs the dimension check again.
            return new CurrentValue(value, unitOfMeasure);
        }

        /// <summary>
        /// Conversion operator to create CurrentValues from other data types. Tells the compiler how to create 
        /// an CurrentValue from a certain type.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static explicit operator CurrentValue(double val)
        {
            // Explicit only, so a plain number is never taken as amperes silently.
            return new CurrentValue(val);
        }
    }
}

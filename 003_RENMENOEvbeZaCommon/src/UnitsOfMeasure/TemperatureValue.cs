using System;
using System.Linq;

namespace RENMENO.EvbeZa.Common.UnitsOfMeasure
{
    /// <summary>
    /// Immutable temperature with a checked temperature unit; the default unit is
    /// DegreesCentigrades.
    /// </summary>
    public class TemperatureValue : MeasuredValue
    {
        /// <summary>Construct a TemperatureValue with default unit of measure</summary>
        public TemperatureValue(double value)
            : base(value, UnitsOfMeasure.UnitOfMeasure.DegreesCentigrades)
        { }

        /// <summary>
        /// Construct a new measured value with a specific UOM.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        public TemperatureValue(double value, IUnitOfMeasure unitOfMeasure)
            : base(value, unitOfMeasure)
        {
            // Runs after the base null check; rejects units of any other dimension.
            if (unitOfMeasure.Dimension != UnitOfMeasureDimension.Temperature)
                throw new ArgumentException(string.Format("Dimension must be {0}", UnitOfMeasureDimension.Temperature));
            return;
        }

        /// <summary>
        /// Convert a measured value from one unit to another. The two units must be consistent, i.e. use the same units
        /// of measure.
        /// </summary>
        /// <param name="toUnit">the target unit, which is the units of measure and group into which the value is translated</param>
        /// <returns></returns>
        public TemperatureValue Transform(IUnitOfMeasure toUnit)
        {
            // The cast holds because GetNew below creates a TemperatureValue.
            return (TemperatureValue)base.TransformMeasuredValue(toUnit);
        }

        /// <summary>
        /// Used for creating instances of temperaturevalues when transforming temperaturevalues.
        /// Is a factory method.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        /// <returns></returns>
        protected override MeasuredValue GetNew(double value, IUnitOfMeasure unitOfMeasure)
        {
            // Keeps the result type of conversions as TemperatureValue, and the dimension check
            // runs again.
            return new TemperatureValue(value, unitOfMeasure);
        }

        /// <summary>
        /// Conversion operator to create TemperatureValues from other data types. Tells the compiler how to create 
        /// a TemperatureValue from a certain type.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static explicit operator TemperatureValue(double val)
        {
            // Explicit only, so a plain number is never taken as a temperature by accident.
            return new TemperatureValue(val);
        }
    }
}

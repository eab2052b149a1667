using System;
using System.Linq;

namespace RENMENO.EvbeZa.Common.UnitsOfMeasure
{
    /// <summary>
    /// Immutable angle with a checked angle unit; the default unit is Degree.
    /// </summary>
    public class AngleValue : MeasuredValue
    {
        /// <summary>Construct a AngleValue with default unit of measure</summary>
        public AngleValue(double value)
            : base(value, UnitsOfMeasure.UnitOfMeasure.Degree)
        { }

        /// <summary>
        /// Construct a new measured value with a specific UOM.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        public AngleValue(double value, IUnitOfMeasure unitOfMeasure)
            : base(value, unitOfMeasure)
        {
            // Runs after the base null check; rejects units of any other dimension.
            if (unitOfMeasure.Dimension != UnitOfMeasureDimension.Angle)
                throw new ArgumentException(string.Format("Dimension must be {0}", UnitOfMeasureDimension.Angle));
            return;
        }

        /// <summary>
        /// Convert a measured value from one unit to another. The two units must be consistent, i.e. use the same units
        /// of measure.
        /// </summary>
        /// <param name="toUnit">the target unit, which is the units of measure and group into which the value is translated</param>
        /// <returns></returns>
        public AngleValue Transform(IUnitOfMeasure toUnit)
        {
            // The cast holds because GetNew below creates an AngleValue.
            return (AngleValue)base.TransformMeasuredValue(toUnit);
        }

        /// <summary>
        /// Used for creating instances of anglevalues when transforming anglevalues.
        /// Is a factory method.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        /// <returns></returns>
        protected override MeasuredValue GetNew(double value, IUnitOfMeasure unitOfMeasure)
        {
            // Keeps conversions typed as AngleValue and runs the dimension check again.
            return new AngleValue(value, unitOfMeasure);
        }

        /// <summary>
        /// Conversion operator to create AngleValues from other data types. Tells the compiler how to create 
        /// an AngleValue from a certain type.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static explicit operator AngleValue(double val)
        {
            // Explicit only, so a plain number is never taken as degrees silently.
            return new AngleValue(val);
        }
    }
}

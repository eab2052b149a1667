using System;
using System.Linq;

namespace RENMENO.EvbeZa.Common.UnitsOfMeasure
{
    /// <summary>
    /// Plain numbers. Can be used for numbering of major orders or current choice numbers.
    /// </summary>
    public class NumberValue : MeasuredValue
    {
        /// <summary>
        /// Construct a number with integer number of measure.
        /// </summary>
        /// <param name="value"></param>
        public NumberValue(double value)
            : base(value, UnitsOfMeasure.UnitOfMeasure.Integer)
        { }

        /// <summary>
        /// Construct a new measured value with a specific number UOM.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        public NumberValue(double value, IUnitOfMeasure unitOfMeasure)
            : base(value, unitOfMeasure)
        {
            // Accepts any unit of the Number dimension, not only Integer; the value itself is not
            // checked to be whole.
            if (unitOfMeasure.Dimension != UnitOfMeasureDimension.Number)
                throw new ArgumentException(string.Format("Dimension must be {0}", UnitOfMeasureDimension.Number));
        }

        /// <summary>
        /// Convert a measured value from one unit to another. The two units must be consistent, i.e. use the same units
        /// of measure.
        /// </summary>
        /// <param name="toUnit">the target unit, which is the units of measure and group into which the value is translated</param>
        /// <returns></returns>
        public NumberValue Transform(IUnitOfMeasure toUnit)
        {
            // The cast holds because GetNew below creates a NumberValue.
            return (NumberValue)base.TransformMeasuredValue(toUnit);
        }

        /// <summary>
        /// Used for creating instances of numbervalues when transforming numbervalues.
        /// Is a factory method.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        /// <returns></returns>
        protected override MeasuredValue GetNew(double value, IUnitOfMeasure unitOfMeasure)
        {
            // Keeps conversions typed as NumberValue and runs the dimension check again.
            return new NumberValue(value, unitOfMeasure);
        }

        /// <summary>
        /// Conversion operator to numbers from other data types. Tells the compiler how to create 
        /// a NumberValue from a certain type.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static explicit operator NumberValue(double val)
        {
            // Explicit only; the result carries the Integer unit.
            return new NumberValue(val);
        }
    }
}

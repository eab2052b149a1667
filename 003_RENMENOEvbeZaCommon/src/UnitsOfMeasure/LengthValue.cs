using System;
using System.Linq;

namespace RENMENO.EvbeZa.Common.UnitsOfMeasure
{
    /// <summary>
    /// A distance of two points in space (one or more dimensions). Usually for length checks in check rules.
    /// </summary>
    public class LengthValue : MeasuredValue
    {
        /// <summary>Construct a LengthValue with default unit of measure</summary>
        public LengthValue(double value)
            : base(value, UnitsOfMeasure.UnitOfMeasure.Meter)
        { }

        /// <summary>
        /// Construct a new measured value with a specific UOM.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        public LengthValue(double value, IUnitOfMeasure unitOfMeasure)
            : base(value, unitOfMeasure)
        {
            // Runs after the base null check; rejects units of any other dimension.
            if (unitOfMeasure.Dimension != UnitOfMeasureDimension.Length)
                throw new ArgumentException(string.Format("Dimension must be {0}", UnitOfMeasureDimension.Length));
            return;
        }

        /// <summary>
        /// Convert a measured value from one unit to another. The two units must be consistent, i.e. use the same units
        /// of measure.
        /// </summary>
        /// <param name="toUnit">the target unit, which is the units of measure and group into which the value is translated</param>
        /// <returns></returns>
        public LengthValue Transform(IUnitOfMeasure toUnit)
        {
            // The cast holds because GetNew below creates a LengthValue.
            return (LengthValue)base.TransformMeasuredValue(toUnit);
        }

        /// <summary>
        /// Used for creating instances of lengthvalues when transforming lengthvalues.
        /// Is a factory method.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        /// <returns></returns>
        protected override MeasuredValue GetNew(double value, IUnitOfMeasure unitOfMeasure)
        {
            // Keeps conversions typed as LengthValue and runs the dimension check again.
            return new LengthValue(value, unitOfMeasure);
        }

        /// <summary>
        /// Conversion operator to create LengthValues from other data types. Tells the compiler how to create 
        /// a LengthValue from a certain type.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static explicit operator LengthValue(double val)
        {
            // Explicit only, so a plain number is never taken as meters silently.
            return new LengthValue(val);
        }
    }
}

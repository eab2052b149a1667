using System;
using System.Linq;

namespace RENMENO.EvbeZa.Common.UnitsOfMeasure
{
    /// <summary>
    /// Immutable mass with a checked mass unit; the default unit is Gramm.
    /// </summary>
    public class MassValue : MeasuredValue
    {
        /// <summary>Construct a MassValue with default unit of measure</summary>
        public MassValue(double value)
            : base(value, UnitsOfMeasure.UnitOfMeasure.Gramm)
        { }

        /// <summary>
        /// Construct a new measured value with a specific UOM.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        public MassValue(double value, IUnitOfMeasure unitOfMeasure)
            : base(value, unitOfMeasure)
        {
            // Runs after the base null check; rejects units of any other dimension.
            if (unitOfMeasure.Dimension != UnitOfMeasureDimension.Mass)
                throw new ArgumentException(string.Format("Dimension must be {0}", UnitOfMeasureDimension.Mass));
            return;
        }

        /// <summary>
        /// Convert a measured value from one unit to another. The two units must be consistent, i.e. use the same units
        /// of measure.
        /// </summary>
        /// <param name="toUnit">the target unit, which is the units of measure and group into which the value is translated</param>
        /// <returns></returns>
        public MassValue Transform(IUnitOfMeasure toUnit)
        {
            // The cast holds because GetNew below creates a MassValue.
            return (MassValue)base.TransformMeasuredValue(toUnit);
        }

        /// <summary>
        /// Used for creating instances of massvalues when transforming massvalues.
        /// Is a factory method.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        /// <returns></returns>
        protected override MeasuredValue GetNew(double value, IUnitOfMeasure unitOfMeasure)
        {
            // Keeps conversions typed as MassValue and runs the dimension check again.
            return new MassValue(value, unitOfMeasure);
        }

        /// <summary>
        /// Conversion operator to create MassValues from other data types. Tells the compiler how to create 
        /// a MassValue from a certain type.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static explicit operator MassValue(double val)
        {
            // Explicit only, so a plain number is never taken as grams silently.
            return new MassValue(val);
        }
    }
}

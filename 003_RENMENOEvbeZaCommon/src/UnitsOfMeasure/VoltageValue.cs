using System;
using System.Linq;

namespace RENMENO.EvbeZa.Common.UnitsOfMeasure
{
    /// <summary>
    /// Immutable voltage with a checked voltage unit; the default unit is Volt.
    /// </summary>
    public class VoltageValue : MeasuredValue
    {
        /// <summary>Construct a VoltageValue with default unit of measure</summary>
        public VoltageValue(double value)
            : base(value, UnitsOfMeasure.UnitOfMeasure.Volt)
        { }

        /// <summary>
        /// Construct a new measured value with a specific UOM.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        public VoltageValue(double value, IUnitOfMeasure unitOfMeasure)
            : base(value, unitOfMeasure)
        {
            // Runs after the base null check; rejects units of any other dimension.
            if (unitOfMeasure.Dimension != UnitOfMeasureDimension.Voltage)
                throw new ArgumentException(string.Format("Dimension must be {0}", UnitOfMeasureDimension.Voltage));
            return;
        }

        /// <summary>
        /// Convert a measured value from one unit to another. The two units must be consistent, i.e. use the same units
        /// of measure.
        /// </summary>
        /// <param name="toUnit">the target unit, which is the units of measure and group into which the value is translated</param>
        /// <returns></returns>
        public VoltageValue Transform(IUnitOfMeasure toUnit)
        {
            // The cast holds because GetNew below creates a VoltageValue.
            return (VoltageValue)base.TransformMeasuredValue(toUnit);
        }

        /// <summary>
        /// Used for creating instances of voltagevalues when transforming voltagevalues.
        /// Is a factory method.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        /// <returns></returns>
        protected override MeasuredValue GetNew(double value, IUnitOfMeasure unitOfMeasure)
        {
            // Keeps conversions typed as VoltageValue and runs the dimension check again.
            return new VoltageValue(value, unitOfMeasure);
        }

        /// <summary>
        /// Conversion operator to create VoltageValues from other data types. Tells the compiler how to create 
        /// a VoltageValue from a certain type.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static explicit operator VoltageValue(double val)
        {
            // Explicit only, so a plain number is never taken as volts silently.
            return new VoltageValue(val);
        }
    }
}

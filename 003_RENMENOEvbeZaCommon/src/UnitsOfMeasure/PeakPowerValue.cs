using System;
using System.Linq;

namespace RENMENO.EvbeZa.Common.UnitsOfMeasure
{
    /// <summary>
    /// MPP power for a specified solar irradiation
    /// </summary>
    public class PeakPowerValue : MeasuredValue
    {
        /// <summary>Construct a PeakPowerValue with default unit of measure</summary>
        public PeakPowerValue(double value)
            : base(value, UnitsOfMeasure.UnitOfMeasure.WattPeak)
        { }

        /// <summary>
        /// Construct a new measured value with a specific UOM.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        public PeakPowerValue(double value, IUnitOfMeasure unitOfMeasure)
            : base(value, unitOfMeasure)
        {
            // PeakPower is a separate dimension, so a plain power unit is rejected here and cannot
            // be converted to this.
            if (unitOfMeasure.Dimension != UnitOfMeasureDimension.PeakPower)
                throw new ArgumentException(string.Format("Dimension must be {0}", UnitOfMeasureDimension.PeakPower));
            return;
        }

        /// <summary>
        /// Convert a measured value from one unit to another. The two units must be consistent, i.e. use the same units
        /// of measure.
        /// </summary>
        /// <param name="toUnit">the target unit, which is the units of measure and group into which the value is translated</param>
        /// <returns></returns>
        public PeakPowerValue Transform(IUnitOfMeasure toUnit)
        {
            // The cast holds because GetNew below creates a PeakPowerValue.
            return (PeakPowerValue)base.TransformMeasuredValue(toUnit);
        }

        /// <summary>
        /// Used for creating instances of peakpowervalues when transforming peakpowervalues.
        /// Is a factory method.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        /// <returns></returns>
        protected override MeasuredValue GetNew(double value, IUnitOfMeasure unitOfMeasure)
        {
            // Keeps conversions typed as PeakPowerValue and runs the dimension check again.
            return new PeakPowerValue(value, unitOfMeasure);
        }

        /// <summary>
        /// Conversion operator to create PeakPowerValues from other data types. Tells the compiler how to create 
        /// a PeakPowerValue from a certain type.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static explicit operator PeakPowerValue(double val)
        {
            // Explicit only, so a plain number is never taken as WattPeak silently.
            return new PeakPowerValue(val);
        }
    }
}

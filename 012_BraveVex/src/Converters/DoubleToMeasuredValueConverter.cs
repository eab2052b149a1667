/*
 * Converts a double into a display value through a measured-value container: the converter
 * parameter names the target unit, that unit's base unit supplies a dimension, and the dimension
 * picks which container type to create. The incoming number goes into the container as a base-unit
 * value, and the container's Value, read with the parameter unit set, is what the binding
 * receives. Conversion is one-way.
 */
using System;
using System.Windows.Data;
using System.Globalization;

using Presentation = RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;
using Business = RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace BraveVex.Converters 
{
    /// <summary>
    /// This converter creates a <see cref="Presentation.IMeasuredValueContainer"/> for the fitting 
    /// unit of measurement.
    /// </summary>
    public class DoubleToMeasuredValueConverter : IValueConverter
    {
        /// <summary>
        /// Creates a Presentation.IMeasuredValueContainer for. 
        /// </summary>
        /// <param name="value">Is the value for the Measured Value Container.</param>
        /// <param name="targetType">Is System.Double.</param>
        /// <param name="parameter">Is the <see cref="Business.IUnitOfMeasure"/> within the container in the same unit of value.</param>
        /// <param name="culture">The Culture.</param>
        /// <returns>Returns the value of the fitting MeasuredValueContainer.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed double; any other type, including null, throws on this
            // unboxing cast.
            double convertedValue = (double) value;

            // The parameter must implement IUnitOfMeasure; only its base unit's Dimension is used
            // to pick the container.
            Business.IUnitOfMeasure valueUnitOfMeasure = (Business.IUnitOfMeasure) parameter;
            Business.IUnitOfMeasure baseUnitOfMeasure = valueUnitOfMeasure.BaseUnit;
            Presentation.IMeasuredValueContainer valueContainer = GetValueContainer(baseUnitOfMeasure.Dimension);

            // The unit is assigned before the value is set, so the container already holds the
            // parameter unit when it takes the base-unit value.
            valueContainer.UnitOfMeasure = valueUnitOfMeasure;
            valueContainer.SetValueFromBaseUnit(convertedValue);
            return valueContainer.Value;
        }

        /// <summary>
        /// Maps each listed dimension to a new container, with Number mapped to the percentage
        /// container; any dimension not listed here throws InvalidOperationException, so a new
        /// dimension needs its own branch.
        /// </summary>
        private Presentation.IMeasuredValueContainer GetValueContainer(Business.UnitOfMeasureDimension dimension)
        {
            if (dimension == Business.UnitOfMeasureDimension.Angle)
            {
                return new Presentation.AngleValueContainer();
            }
            else if (dimension == Business.UnitOfMeasureDimension.Current)
            {
                return new Presentation.CurrentValueContainer();
            }
            else if (dimension == Business.UnitOfMeasureDimension.Length)
            {
                return new Presentation.LengthValueContainer();
            }
            else if (dimension == Business.UnitOfMeasureDimension.Mass)
            {
                return new Presentation.MassValueContainer();
            }
            else if (dimension == Business.UnitOfMeasureDimension.Number)
            {
                return new Presentation.PercentageValueContainer();
            }
            else if (dimension == Business.UnitOfMeasureDimension.PeakPower)
            {
                return new Presentation.PeakPowerValueContainer();
            }
            else if (dimension == Business.UnitOfMeasureDimension.Power)
            {
                return new Presentation.PowerValueContainer();
            }
            else if (dimension == Business.UnitOfMeasureDimension.Temperature)
            {
                return new Presentation.TemperatureValueContainer();
            }
            else if (dimension == Business.UnitOfMeasureDimension.Voltage)
            {
                return new Presentation.VoltageValueContainer();
            }
            else
            {
                throw new InvalidOperationException("Unknown measurement dimension!");
            }
        }

        /// <summary>
        /// Only usable one-way; a two-way binding would throw here when the target changes.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

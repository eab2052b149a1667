using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
  /// <summary>
  /// Specific <see cref="MeasuredValueContainer{T}"/> for a <see cref="TemperatureValue"/>
  /// in the type of dimension.
  /// </summary>
  public class TemperatureValueContainer : MeasuredValueContainer<TemperatureValue>
  {
    /// <summary>Creates a new instance of <see cref="TemperatureValueContainer"/>.</summary>
    public TemperatureValueContainer() : this(false) { }

    /// <summary>Creates a new instance of <see cref="TemperatureValueContainer"/>.</summary>
    /// <param name="isReadonly">Flag whether the managed value should be accepted to be changed.</param>
    public TemperatureValueContainer(bool isReadonly) : base(UnitOfMeasureDimension.Temperature, isReadonly)
    {
      // Temperatures show two decimals, e.g. 25.456 is displayed as "25.46"; the parameterless
      // constructor creates a writable container.
      FormatString = "0.00";
    }
  }
}

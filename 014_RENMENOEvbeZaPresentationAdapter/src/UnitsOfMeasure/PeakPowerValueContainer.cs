using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
  /// <summary>
  /// Specific <see cref="MeasuredValueContainer{T}"/> for a <see cref="PeakPowerValue"/>
  /// in the type of dimension. 
  /// </summary>
  public class PeakPowerValueContainer : MeasuredValueContainer<PeakPowerValue>
  {    
    /// <summary>Creates a new instance of <see cref="PeakPowerValueContainer"/>.</summary>
    public PeakPowerValueContainer() : this(false) { }

    /// <summary>Creates a new instance of <see cref="PeakPowerValueContainer"/>.</summary>
    /// <param name="isReadonly">Flag whether the managed value should be accepted to be changed.</param>
    public PeakPowerValueContainer(bool isReadonly) : base(UnitOfMeasureDimension.PeakPower, isReadonly)
    {
      // Peak power shows two decimals, e.g. 9.876 is displayed as "9.88"; the parameterless
      // constructor creates a writable container.
      FormatString = "0.00";
    }
  }
}

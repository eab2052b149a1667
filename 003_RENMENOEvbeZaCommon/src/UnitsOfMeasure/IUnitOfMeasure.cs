using System;
using System.Linq;

namespace RENMENO.EvbeZa.Common.UnitsOfMeasure
{
    /// <summary>
    /// An interface that represents a unit of measure.
    /// Can be extended by associating a name or an icon for use in the UI.
    /// </summary>
    /// <remarks>It is recommended that all implementations of IUnitOfMeasure register with their form for each defined 
    /// dimension so that values with the form can be converted between units and to and from base units</remarks>
    public interface IUnitOfMeasure
    {
        /// <summary>
        /// The physical dimension this unit represents. Two unit of measures represent the same physical 
        /// dimension if they have the same dimension.
        /// </summary>
        /// <remarks>This will guide unit selection and ensure that all units have a value base for other units that 
        /// measure the same physical dimension</remarks>
        UnitOfMeasureDimension Dimension { get; }

        /// <summary>
        /// The symbol for the unit.
        /// </summary>
        string Symbol { get; }

        /// <summary>
        /// A lambda helper method to quickly convert a number of its units into base.
        /// </summary>
        /// <param name="amount">
        /// The amount of units to be converted.
        /// </param>
        /// <returns>
        /// The base unit value of the amount of units supplied.
        /// </returns>
        Func<double, double> ToBaseUnit { get; }

        /// <summary>
        /// A lambda helper method to quickly convert a base unit value into this unit.
        /// </summary>
        /// <param name="value">
        /// The amount of base units.
        /// </param>
        /// <returns>
        /// The value of the unit measure.
        /// </returns>
        Func<double, double> FromBaseUnit { get; }

        /// <summary>
        /// This is the base unit that this unit of measure works on.  If null is returned then this unit of measure is 
        /// a base unit.
        /// </summary>
        IUnitOfMeasure BaseUnit { get; }

        /// <summary>
        /// The multiplier for the unit to the equivalent unit given BaseUnitPotency e.g. for milliamps the base unit 
        /// would be Amps and the multiplier would be 0.0010. A null return value means there is no concept of base 
        /// unit potency (used for unit's that are already base).
        /// </summary>
        System.Nullable<double> PotencyToBaseUnit { get; }

        /// <summary>
        /// Not all unit of measures sit together with other unit of measures. Groups can divide these type of units, 
        /// a good example being VA and W measurements.
        /// </summary>
        UnitOfMeasureGroup UnitGroup { get; }

        /// <summary>
        /// Units of measure may have an affiliation with a system of measure. Two units of measure in different systems
        /// may coincide without needing a BaseUnit or PotencyToBaseUnit characteristic.  An example would be bytes and 
        /// octets - while the former is defined slightly differently from the latter they coincide sufficiently for
        /// most applications.
        /// </summary>
        /// <remarks>Prefixes by definition are not allocated to any system</remarks>
        UnitOfMeasureSystem System { get; }
    }
}

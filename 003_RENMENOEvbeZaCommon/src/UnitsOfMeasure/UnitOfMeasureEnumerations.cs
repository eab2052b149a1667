namespace RENMENO.EvbeZa.Common.UnitsOfMeasure
{
    /// <summary>
    /// Not all units sit nicely together all the time, they are divided into different groups, 
    /// e.g. Watts and VoltAmperes must be treated differently
    /// </summary>
    /// <remarks>Even though Euros are a dimension of its own they never convert to other monetary currencies and so
    /// needn't be handled in Groups as all units are not BaseUnit capable and have a convertor allocated.</remarks>
    public enum UnitOfMeasureGroup
    {
        /// <summary>
        /// This unit of measure can sit with any others or is a BaseUnit.
        /// </summary>
        None = 0,

        /// <summary>
        /// This unit of measure is related to the Watts convert for other power type measurements. These units of 
        /// measure shouldn't be mixed with VAR units of measure.
        /// </summary>
        Watts = 1,

        /// <summary>
        /// This unit of measure is related to the volt amper \ reactive (VAR) convert for other power type measurements.
        /// These units of measure shouldn't be mixed with Watts units of measure.
        /// </summary>
        VoltAmperes = 2
    }

    /// <summary>
    /// Different systems of measure e.g. SI, AngloAmerican, Mixed etc.
    /// There is no need to have a Mixed option as units simply don't have an association with a system,
    /// but can rather utilise a base unit convert to state that Bytes are the same as Octets.  Thus a
    /// query can be made for all unit's in a system and the client can select a system to make all 
    /// applicable units a certain system together.
    /// </summary>
    /// <remarks>Prefixes by definition are not allocated to any system</remarks>
    public enum UnitOfMeasureSystem
    {
        /// <summary>
        /// This unit of measure is not associated with a system to which it belongs,
        /// but may still use the BaseUnit or PotencyToBaseUnit. An example of this would be bytes \ octets.
        /// </summary>
        None = 0,

        /// <summary>
        /// Units of measure are in SI.
        /// </summary>
        SI = 1,

        /// <summary>
        /// Units of measure units are in the AngloAmerican system.
        /// </summary>
        AngloAmerican = 2
    }

    /// <summary>
    /// The Unit Of Measure Dimension defines the physical dimension that this unit of measure deals with.
    /// </summary>
    public enum UnitOfMeasureDimension
    {
        /// <summary>
        /// The unit of measure has no particular dimensional association, not to be confused with a dimensionless unit
        /// which does not have a physical quantity - but rather a confidence indicator etc..
        /// </summary>
        None = 0,

        /// <summary>
        /// Obviously the mesure of power.
        /// </summary>
        Power = 1,

        /// <summary>
        /// Celcius \ Farenheit etc.
        /// </summary>
        Temperature = 2,

        /// <summary>
        /// Millimeter \ Centimeter \ Inch \ Foot etc.
        /// </summary>
        Length = 3,

        /// <summary>
        /// Volts \ KiloVolts etc.
        /// </summary>
        Voltage = 4,

        /// <summary>
        /// Amps \ MilliAmps etc.
        /// </summary>
        Current = 5,

        /// <summary>
        /// Watts \ MegaWatts etc.
        /// </summary>
        PeakPower = 6,

        /// <summary>
        /// Grams \ Tonnes etc.
        /// </summary>
        Mass = 7,

        /// <summary>
        /// Light angle.
        /// </summary>
        Angle = 8,

        /// <summary>
        /// A plain old fashion number.
        /// </summary>
        Number = 9
    }
}

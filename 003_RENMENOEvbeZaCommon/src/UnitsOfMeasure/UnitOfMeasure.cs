/*
 * Defines a fixed catalogue of units of measure as static singletons, each carrying its dimension,
 * display symbol, a pair of conversion delegates to and from a base unit, and optional
 * power-of-ten and group tags. Field initializers build every unit first; the static constructor
 * then gathers them into read-only per-dimension lists and the combined AllUnits list. GetBaseUnit
 * searches that combined list, so only units placed in a list can be found there.
 * TransformBaseUnit bridges the base units of the SI and Anglo-American systems, and its lookup
 * tables hold length only.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENMENO.EvbeZa.Common.UnitsOfMeasure
{
    /// <summary>
    /// Instances are only created through the private constructors, so the set of units is closed
    /// and units can be compared by reference.
    /// </summary>
    public class UnitOfMeasure : IUnitOfMeasure
    {
        #region static dictionaries with converting boosters

        /// <summary>
        /// Maps a dimension to a delegate turning a value in the SI base unit into the
        /// Anglo-American base unit; for length that is metres to inches, so 1 m becomes
        /// 39.37007874015748 in.
        /// </summary>
        private static readonly Dictionary<UnitOfMeasureDimension, Func<double, double>>
            baseSiToBaseAngloAmerican = new Dictionary
                <UnitOfMeasureDimension, Func<double, double>>
                    {
                        {UnitOfMeasureDimension.Length, x => 39.37007874015748 * x}
                    };

        /// <summary>
        /// Reverse table of inches to metres for length: 12 in times 0.0254 gives 0.3048 m. Only
        /// the Length key exists, so a lookup for any other dimension throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<UnitOfMeasureDimension, Func<double, double>>
            baseAngloAmericanToBaseSi = new Dictionary
                <UnitOfMeasureDimension, Func<double, double>>
                    {
                        {UnitOfMeasureDimension.Length, x => 0.0254 * x}
                    };

        #endregion

        /// <summary>
        /// Uses the constructor without potency or group, so PotencyToBaseUnit is null and
        /// UnitGroup is None; the null base unit makes None its own base.
        /// </summary>
        public static readonly IUnitOfMeasure None = new UnitOfMeasure(UnitOfMeasureDimension.None, string.Empty,
                                                                       x => x, x => x, null, UnitOfMeasureSystem.None);

        /// <summary>
        /// Filled by the static constructor after all unit fields below exist; the lists are
        /// read-only wrappers, so calling Add or Remove through IList throws NotSupportedException.
        /// </summary>
        public static readonly IList<IUnitOfMeasure> AllUnits;
        public static readonly IList<IUnitOfMeasure> PowerUnits;
        public static readonly IList<IUnitOfMeasure> LengthUnits;
        public static readonly IList<IUnitOfMeasure> TemperatureUnits;
        public static readonly IList<IUnitOfMeasure> VoltageUnits;
        public static readonly IList<IUnitOfMeasure> CurrentUnits;
        public static readonly IList<IUnitOfMeasure> PeakPowerUnits;
        public static readonly IList<IUnitOfMeasure> MassUnits;
        public static readonly IList<IUnitOfMeasure> AngleUnits;
        public static readonly IList<IUnitOfMeasure> NumberUnits;
        /// <summary>
        /// Holds the smallest power unit of each group, and PowerUnitsMax the largest, matching the
        /// two ends of the sorted PowerUnits.
        /// </summary>
        public static readonly IList<IUnitOfMeasure> PowerUnitsMin;
        public static readonly IList<IUnitOfMeasure> PowerUnitsMax;

        #region Power

        /// <summary>
        /// Watt is still null while its own initializer runs, so the constructor receives a null
        /// base unit and sets BaseUnit to the new instance itself. Every base unit declared this
        /// way, such as VA, Meter, Inch and Volt, points to itself for the same reason.
        /// </summary>
        public static readonly IUnitOfMeasure Watt = new UnitOfMeasure(UnitOfMeasureDimension.Power, "W", x => x, x => x,
                                                                       Watt, 0.0d, UnitOfMeasureGroup.Watts,
                                                                       UnitOfMeasureSystem.SI);

        /// <summary>
        /// ToBaseUnit scales into watts and FromBaseUnit scales back, so 250 mW becomes 0.25 W; the
        /// -3 potency records the same factor as a power of ten.
        /// </summary>
        public static readonly IUnitOfMeasure MilliWatt = new UnitOfMeasure(UnitOfMeasureDimension.Power, "mW",
                                                                            x => 0.001*x, x => 1000*x, Watt, -3.0d,
                                                                            UnitOfMeasureGroup.Watts,
                                                                            UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure KiloWatt = new UnitOfMeasure(UnitOfMeasureDimension.Power, "kW",
                                                                           x => 1000*x, x => 0.001*x, Watt, 3.0d,
                                                                           UnitOfMeasureGroup.Watts,
                                                                           UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure MegaWatt = new UnitOfMeasure(UnitOfMeasureDimension.Power, "MW",
                                                                           x => 1e6*x, x => 1e-6*x,
                                                                           Watt, 6.0d, UnitOfMeasureGroup.Watts,
                                                                           UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure GigaWatt = new UnitOfMeasure(UnitOfMeasureDimension.Power, "GW",
                                                                           x => 1e9*x, x => 1e-9*x,
                                                                           Watt, 9.0d, UnitOfMeasureGroup.Watts,
                                                                           UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure TeraWatt = new UnitOfMeasure(UnitOfMeasureDimension.Power, "TW",
                                                                           x => 1e12*x, x => 1e-12*x,
                                                                           Watt, 12, UnitOfMeasureGroup.Watts,
                                                                           UnitOfMeasureSystem.SI);

        /// <summary>
        /// VA is a second self-based power unit, separated from watts only by UnitGroup, so code
        /// that must not mix real and apparent power can check the group.
        /// </summary>
        public static readonly IUnitOfMeasure VA = new UnitOfMeasure(UnitOfMeasureDimension.Power, "VA", x => x, x => x,
                                                                     VA, 0.0d, UnitOfMeasureGroup.VoltAmperes,
                                                                     UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure MilliVA = new UnitOfMeasure(UnitOfMeasureDimension.Power, "mVA",
                                                                          x => 0.001*x, x => 1000*x, VA, -3.0d,
                                                                          UnitOfMeasureGroup.VoltAmperes,
                                                                          UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure KiloVA = new UnitOfMeasure(UnitOfMeasureDimension.Power, "kVA",
                                                                         x => 1000*x, x => 0.001*x, VA, 3.0d,
                                                                         UnitOfMeasureGroup.VoltAmperes,
                                                                         UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure MegaVA = new UnitOfMeasure(UnitOfMeasureDimension.Power, "MVA",
                                                                         x => 1e6*x, x => 1e-6*x, VA, 6.0d,
                                                                         UnitOfMeasureGroup.VoltAmperes,
                                                                         UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure GigaVA = new UnitOfMeasure(UnitOfMeasureDimension.Power, "GVA",
                                                                         x => 1e9*x, x => 1e-9*x, VA, 9.0d,
                                                                         UnitOfMeasureGroup.VoltAmperes,
                                                                         UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure TeraVA = new UnitOfMeasure(UnitOfMeasureDimension.Power, "TVA",
                                                                         x => 1e12*x, x => 1e-12*x, VA, 12,
                                                                         UnitOfMeasureGroup.VoltAmperes,
                                                                         UnitOfMeasureSystem.SI);

        #endregion

        #region Length

        /// <summary>
        /// Length units have no group; this call resolves to the constructor taking a potency, so
        /// Meter gets 0 while UnitGroup stays None.
        /// </summary>
        public static readonly IUnitOfMeasure Meter = new UnitOfMeasure(UnitOfMeasureDimension.Length, "m", x => x,
                                                                        x => x, Meter, 0.0d,
                                                                        UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure MilliMeter = new UnitOfMeasure(UnitOfMeasureDimension.Length, "mm",
                                                                             x => 0.001*x, x => 1000*x, Meter, -3.0d,
                                                                             UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure CentiMeter = new UnitOfMeasure(UnitOfMeasureDimension.Length, "cm",
                                                                             x => 0.01*x, x => 100*x, Meter,
                                                                             -2.0, UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure KiloMeter = new UnitOfMeasure(UnitOfMeasureDimension.Length, "km",
                                                                            x => 1000*x, x => 0.001*x, Meter, 3.0d,
                                                                            UnitOfMeasureSystem.SI);

        /// <summary>
        /// Inch is the Anglo-American length base and has no potency; it and the units based on it
        /// are placed in none of the lists built in the static constructor.
        /// </summary>
        public static readonly IUnitOfMeasure Inch = new UnitOfMeasure(UnitOfMeasureDimension.Length, "in.", x => x, x => x,
                                                                       Inch, UnitOfMeasureSystem.AngloAmerican);

        /// <summary>
        /// Feeding one unit's ToBaseUnit into another's FromBaseUnit converts between units sharing
        /// a base: 3 ft gives 36 in, and 36 in through Yard's FromBaseUnit gives 1 yd.
        /// </summary>
        public static readonly IUnitOfMeasure Foot = new UnitOfMeasure(UnitOfMeasureDimension.Length, "ft.", x => 12.0 * x,
                                                                       x => 0.08333333333333333 * x, Inch, UnitOfMeasureSystem.AngloAmerican);

        public static readonly IUnitOfMeasure Yard = new UnitOfMeasure(UnitOfMeasureDimension.Length, "yd.", x => 36.0 * x,
                                                                       x => 0.027777777777777776 * x, Inch, UnitOfMeasureSystem.AngloAmerican);

        /// <summary>
        /// 63360 inches make a mile, and the reverse factor is its reciprocal, so 2 mi yields
        /// 126720 in.
        /// </summary>
        public static readonly IUnitOfMeasure Mile = new UnitOfMeasure(UnitOfMeasureDimension.Length, "mi.", x => 63360.0 * x,
                                                                       x => 1.5782828282828283e-05 * x, Inch, UnitOfMeasureSystem.AngloAmerican);
        
        #endregion

        #region Temperature

        /// <summary>
        /// Temperature uses an offset as well as a factor, so it has no potency and relies on the
        /// delegates alone.
        /// </summary>
        public static readonly IUnitOfMeasure DegreesCentigrades = new UnitOfMeasure(
            UnitOfMeasureDimension.Temperature, "°C", x => x, x => x, DegreesCentigrades,
            UnitOfMeasureSystem.None);

        /// <summary>
        /// ToBaseUnit(212) gives (212 - 32) / 1.8 = 100 °C, and FromBaseUnit(100) gives 100 * 1.8 +
        /// 32 = 212 °F.
        /// </summary>
        public static readonly IUnitOfMeasure DegreesFahrenheit = new UnitOfMeasure(
            UnitOfMeasureDimension.Temperature, "°F", x => (x - 32.0)/1.8, x => x*1.8 + 32.0,
            DegreesCentigrades, UnitOfMeasureSystem.None);

        #endregion

        #region Voltage

        public static readonly IUnitOfMeasure Volt = new UnitOfMeasure(UnitOfMeasureDimension.Voltage, "V", x => x,
                                                                       x => x, Volt, 0.0d, UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure MilliVolt = new UnitOfMeasure(
            UnitOfMeasureDimension.Voltage, "mV", x => 0.001*x, x => 1000*x, Volt, -3.0d, UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure KiloVolt = new UnitOfMeasure(
            UnitOfMeasureDimension.Voltage, "kV", x => 1000*x, x => 0.001*x, Volt, 3.0d, UnitOfMeasureSystem.SI);

        #endregion

        #region Current

        public static readonly IUnitOfMeasure Ampere = new UnitOfMeasure(
            UnitOfMeasureDimension.Current, "A", x => x, x => x, Ampere, 0.0d, UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure MilliAmpere = new UnitOfMeasure(
            UnitOfMeasureDimension.Current, "mA", x => 0.001*x, x => 1000*x, Ampere, -3.0d, UnitOfMeasureSystem.SI);

        #endregion

        #region WP

        public static readonly IUnitOfMeasure WattPeak = new UnitOfMeasure(
            UnitOfMeasureDimension.PeakPower, "Wp", x => x, x => x, WattPeak, 0.0d, UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure KiloWattPeak = new UnitOfMeasure(
            UnitOfMeasureDimension.PeakPower, "kWp", x => 1000*x, x => 0.001*x, WattPeak, 3.0d, UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure MegaWattPeak = new UnitOfMeasure(
            UnitOfMeasureDimension.PeakPower, "MWp", x => 1e6*x, x => 1e-6*x, WattPeak, 6.0d, UnitOfMeasureSystem.SI);

        #endregion

        #region Mass

        /// <summary>
        /// Gramm passes null explicitly and so becomes its own base; KiloGramm then refers to it,
        /// since Gramm is already built when the next initializer runs.
        /// </summary>
        public static readonly IUnitOfMeasure Gramm = new UnitOfMeasure(UnitOfMeasureDimension.Mass, "g", x => x,
                                                                        x => x, null, 0.0d, UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure KiloGramm = new UnitOfMeasure(UnitOfMeasureDimension.Mass, "kg",
                                                                            x => 1000*x, x => 0.001*x, Gramm, 3.0d,
                                                                            UnitOfMeasureSystem.SI);

        #endregion

        #region Angle

        public static readonly IUnitOfMeasure Degree = new UnitOfMeasure(UnitOfMeasureDimension.Angle, "°", x => x,
                                                                         x => x, null, UnitOfMeasureSystem.None);

        #endregion

        #region Number

        /// <summary>
        /// Integer is the self-based unit for plain numbers; Percent and Permille are scaled
        /// against it without a potency, so 50 % has a base value of 0.5.
        /// </summary>
        public static readonly IUnitOfMeasure Integer = new UnitOfMeasure(UnitOfMeasureDimension.Number,
                                                                          string.Empty, x => x, x => x, null,
                                                                          UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure Percent = new UnitOfMeasure(UnitOfMeasureDimension.Number, "%",
                                                                          x => 0.01*x, x => 100*x, Integer,
                                                                          UnitOfMeasureSystem.SI);

        public static readonly IUnitOfMeasure Permille = new UnitOfMeasure(UnitOfMeasureDimension.Number, "‰",
                                                                           x => 0.001*x, x => 1000*x, Integer,
                                                                           UnitOfMeasureSystem.SI);
        #endregion

        #region ctor

        /// <summary>
        /// Full constructor that the other two chain into; a null baseUnit makes the instance its
        /// own base, which is how GetBaseUnit later recognises base units.
        /// </summary>
        private UnitOfMeasure(UnitOfMeasureDimension dimension, string symbol,
                              Func<double, double> toBaseUnit,
                              Func<double, double> fromBaseUnit, IUnitOfMeasure baseUnit,
                              double? potencyToBaseUnit, UnitOfMeasureGroup unitGroup,
                              UnitOfMeasureSystem system)
        {
            if (baseUnit == null)
                BaseUnit = this;
            else BaseUnit = baseUnit;

            this.Dimension = dimension;
            this.Symbol = symbol;
            this.ToBaseUnit = toBaseUnit;
            this.FromBaseUnit = fromBaseUnit;
            this.PotencyToBaseUnit = potencyToBaseUnit;
            this.UnitGroup = unitGroup;
            this.System = system;
        }

        /// <summary>
        /// Overload without potency or group; both become null and UnitGroup.None, which is why
        /// Inch, Fahrenheit, Degree and the number units report no potency.
        /// </summary>
        private UnitOfMeasure(UnitOfMeasureDimension domain, string symbol,
            Func<double, double> toBaseUnit,
            Func<double, double> fromBaseUnit, IUnitOfMeasure baseUnit,
                              UnitOfMeasureSystem system)
            : this(domain, symbol, toBaseUnit, fromBaseUnit, baseUnit, null, UnitOfMeasureGroup.None, system)
        {
        }

        /// <summary>
        /// Overload with a potency but no group, used by every non-power unit that carries a
        /// power-of-ten exponent.
        /// </summary>
        private UnitOfMeasure(UnitOfMeasureDimension domain, string symbol,
            Func<double, double> toBaseUnit,
            Func<double, double> fromBaseUnit, IUnitOfMeasure baseUnit,
                              double? potencyToBaseUnit,
                              UnitOfMeasureSystem system)
            : this(domain, symbol, toBaseUnit, fromBaseUnit, baseUnit, potencyToBaseUnit, UnitOfMeasureGroup.None, system)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns only the symbol, so a unit prints as text such as "kW" and the dimension is not
        /// shown.
        /// </summary>
        public override string ToString()
        {
            return this.Symbol;
        }

        /// <summary>
        /// Runs after all static field initializers, so every unit referenced here is already
        /// constructed; placing a unit only in a list, not in a field, would not be possible in the
        /// same way.
        /// </summary>
        static UnitOfMeasure()
        {
            #region Define some lists

            IUnitOfMeasure[] powerUnits = new[]
                                              {
                                                  MilliWatt, MilliVA,
                                                  Watt, VA,
                                                  KiloWatt, KiloVA,
                                                  MegaWatt, MegaVA,
                                                  GigaWatt, GigaVA,
                                                  TeraWatt, TeraVA
                                              };

        
            // Sorts the two power groups together by exponent; every power unit has a potency, so
            // Value does not throw. OrderBy is stable, so at equal exponents the watt unit stays
            // before its VA twin: mW, mVA, W, VA, up to TW, TVA.
            PowerUnits = powerUnits.OrderBy(x => x.PotencyToBaseUnit.Value).ToList().AsReadOnly();
            LengthUnits = new List<IUnitOfMeasure>()
                              {
                                  MilliMeter,
                                  CentiMeter,
                                  Meter,
                                  KiloMeter
                              }.AsReadOnly();

            TemperatureUnits = new List<IUnitOfMeasure>()
                                   {
                                       DegreesCentigrades, 
                                       DegreesFahrenheit
                                   }.AsReadOnly();

            VoltageUnits = new List<IUnitOfMeasure>()
                               {
                                   MilliVolt,
                                   Volt,
                                   KiloVolt
                               }.AsReadOnly();

            CurrentUnits = new List<IUnitOfMeasure>()
                               {
                                   Ampere
                               }.AsReadOnly();

            PeakPowerUnits = new List<IUnitOfMeasure>()
                                 {
                                     WattPeak,
                                     KiloWattPeak,
                                     MegaWattPeak
                                 }.AsReadOnly();

            MassUnits = new List<IUnitOfMeasure>()
                            {
                                Gramm,
                                KiloGramm
                            }.AsReadOnly();

            AngleUnits = new List<IUnitOfMeasure>()
                             {
                                 Degree
                             }.AsReadOnly();

            NumberUnits = new List<IUnitOfMeasure>()
                              {
                                  Permille,
                                  Percent,
                                  Integer
                              }.AsReadOnly();

            // Union removes duplicates by equality; since instances are unique singletons, each
            // unit appears once and the order of the lists above is kept.
            AllUnits =
                PowerUnits
                    .Union(LengthUnits)
                    .Union(TemperatureUnits)
                    .Union(VoltageUnits)
                    .Union(CurrentUnits)
                    .Union(PeakPowerUnits)
                    .Union(MassUnits)
                    .Union(AngleUnits)
                    .Union(NumberUnits)
                    .ToList()
                    .AsReadOnly();

            // Listed explicitly rather than derived from PowerUnits, so adding a smaller power
            // unit requires updating this list by hand.
            PowerUnitsMin = new List<IUnitOfMeasure>()
                                {
                                    MilliWatt,
                                    MilliVA,
                                }.AsReadOnly();

            PowerUnitsMax = new List<IUnitOfMeasure>()
                                {
                                    TeraWatt,
                                    TeraVA
                                }.AsReadOnly();


            #endregion

        }

        /// <summary>
        /// Returns the first unit of the dimension whose BaseUnit is itself; for Power this is
        /// Watt, because it precedes VA in the sorted list.
        /// </summary>
        public static IUnitOfMeasure GetBaseUnit(UnitOfMeasureDimension dimension)
        {
            // Only AllUnits is searched, so length yields Meter rather than Inch; a dimension with
            // no listed base unit, such as None, makes First throw InvalidOperationException.
            return AllUnits.Where(x => x.Dimension == dimension && x.BaseUnit == x).First();
        }

        #endregion

        public UnitOfMeasureDimension Dimension { get; private set; }
        public string Symbol { get; private set; }
        /// <summary>
        /// The two delegates are inverses for every unit: FromBaseUnit(ToBaseUnit(x)) returns x up
        /// to floating-point rounding.
        /// </summary>
        public Func<double, double> ToBaseUnit { get; private set; }
        public Func<double, double> FromBaseUnit { get; private set; }
        public IUnitOfMeasure BaseUnit { get; private set; }
        /// <summary>
        /// Base-ten exponent relative to the base unit, e.g. 6 for MW meaning 10^6 W; null where
        /// the relation is not a pure power of ten or was not supplied.
        /// </summary>
        public double? PotencyToBaseUnit { get; private set; }
        /// <summary>
        /// Set only for power units, to split Watts from VoltAmperes; all other units carry
        /// UnitOfMeasureGroup.None.
        /// </summary>
        public UnitOfMeasureGroup UnitGroup { get; private set; }
        public UnitOfMeasureSystem System { get; private set; }

        /// <summary>
        /// Converts a value between the base units of the two systems, choosing direction by the
        /// target's system; the source is implied to be the other system's base unit.
        /// </summary>
        public static double TransformBaseUnit(IUnitOfMeasure targetUnit, double value)
        {
            if (targetUnit.System == UnitOfMeasureSystem.SI)
            {
                // An SI target means the input is in the Anglo-American base, so 12 in becomes
                // 0.3048 m; dimensions other than length throw KeyNotFoundException here.
                return baseAngloAmericanToBaseSi[targetUnit.Dimension](value);
            }
            
            if (targetUnit.System == UnitOfMeasureSystem.AngloAmerican)
            {
                // An Anglo-American target means the input is in the SI base, so 2 m becomes about
                // 78.74 in.
                return baseSiToBaseAngloAmerican[targetUnit.Dimension](value);
            }

            if (targetUnit.System == UnitOfMeasureSystem.None)
            {
                // Units without a system, such as temperatures and Degree, have no counterpart, so
                // the value passes through unchanged.
                return value;
            }

            // Reached only for a system value not handled above.
            throw new InvalidOperationException("No conversion");
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Contracts.Types;

namespace RENMENO.EvbeZa.Domain.Cables
{
	/// <summary>
	/// Serves as an enumeration of cable cross sections and provides basic information about the section.
	/// </summary>
	public class CableType
	{
		/// <summary>
		/// Describes the name.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Describes the cross section.
		/// </summary>
		public double CrossSection { get; private set; }

		/// <summary>
		/// Describes the preferred unit of measure system.
		/// </summary>
		public UnitOfMeasureSystem PreferredSystem { get; private set; }
		
		/// <summary>
		/// Describes the availability of the cable power connection type.
		/// </summary>
		/// <value>Indicates availability of the cable power connection type.</value>
		public CableAvailability Availability { get; private set; }

		/// <summary>
		/// Describes the ordinal number.
		/// </summary>
		internal int Ordinal { get; private set; }

        /// <summary>
        /// Trivial constructor for inner classes.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="crossSection">The section size.</param>
        /// <param name="preferredSystem">The preferred system.</param>
		private CableType(string name, double crossSection, UnitOfMeasureSystem preferredSystem)
			: this (name, crossSection, preferredSystem, CableAvailability.ACDC)
		{
		}
		
        /// <summary>
        /// Constructor for outer classes.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="crossSection">The section size.</param>
        /// <param name="preferredSystem">The preferred system.</param>
		/// <param name="availability">The availability.</param>
        private CableType(string name, double crossSection, UnitOfMeasureSystem preferredSystem,
                          CableAvailability availability)
        {
            Name = name;
            CrossSection = crossSection;
            PreferredSystem = preferredSystem;
			Availability = availability;
        }

        /// <summary>
        /// Returns the matching cable type of a specified cross section, unit of measure system, and availability.
        /// </summary>
        /// <param name="crossSection">The cross section size.</param>
        /// <param name="uofSystem">The unit of measure system.</param>
        /// <param name="availability">The availability</param>
        /// <returns>A <c>CableType</c> object which best matches the provided configuration.</returns>
        public static CableType GetMatchingCableType(double crossSection, UnitOfMeasureSystem uofSystem, CableAvailability availability)
        {
            // AllCables is sorted by ascending cross section, so the first match is the smallest
            // cable at least as large as requested.
            var matchingCableType = AllCables.Where(x => x.Availability.Contains(availability))
                .Where(x => x.PreferredSystem == uofSystem)
                .Where(x => x.CrossSection >= crossSection)
                .FirstOrDefault();

        	// When nothing is large enough the largest cable of the system is returned, ignoring
        	// availability. For example, 600 mm² in Si yields Metric500. Last throws if the system
        	// has no cables.
        	return matchingCableType ?? AllCables.Where(x => x.PreferredSystem == uofSystem).Last();
        }

        #region Cable helpers
        #region Si

		// Note that some cables described below may also be referred to using the AWG measuring system.
		// AWG is generally used in the U.S.
        
        /// <summary>
        /// Defines a 1.5 mm² CableType.
        /// </summary>
		public static CableType Metric1_5 = new CableType("1,5 mm²", 1.5, UnitOfMeasureSystem.SI, CableAvailability.ACDC);

		/// <summary>
        /// Defines a 2.5 mm² CableType.
        /// </summary>
		public static CableType Metric2_5 = new CableType("2,5 mm²", 2.5, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 4 mm² CableType.
        /// </summary>
		public static CableType Metric4 = new CableType("4 mm²", 4.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 6 mm² CableType.
        /// </summary>
		public static CableType Metric6 = new CableType("6 mm²", 6.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 10 mm² CableType.
        /// </summary>
		public static CableType Metric10 = new CableType("10 mm²", 10.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 16 mm² CableType.
        /// </summary>
		public static CableType Metric16 = new CableType("16 mm²", 16.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 25 mm² CableType.
        /// </summary>
		public static CableType Metric25 = new CableType("25 mm²", 25.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 35 mm² CableType.
        /// </summary>
		public static CableType Metric35 = new CableType("35 mm²", 35.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 50 mm² CableType.
        /// </summary>
		public static CableType Metric50 = new CableType("50 mm²", 50.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 70 mm² CableType.
        /// </summary>
		public static CableType Metric70 = new CableType("70 mm²", 70.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 95 mm² CableType.
        /// </summary>
		public static CableType Metric95 = new CableType("95 mm²", 95.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 120 mm² CableType.
        /// </summary>
		public static CableType Metric120 = new CableType("120 mm²", 120.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 150 mm² CableType.
        /// </summary>
		public static CableType Metric150 = new CableType("150 mm²", 150.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 185 mm² CableType.
        /// </summary>
		public static CableType Metric185 = new CableType("185 mm²", 185.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 240 mm² CableType.
        /// </summary>
		public static CableType Metric240 = new CableType("240 mm²", 240.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 300 mm² CableType.
        /// </summary>
		public static CableType Metric300 = new CableType("300 mm²", 300.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 400 mm² CableType.
        /// </summary>
		public static CableType Metric400 = new CableType("400 mm²", 400.0, UnitOfMeasureSystem.SI);

		/// <summary>
        /// Defines a 500 mm² CableType.
        /// </summary>
		public static CableType Metric500 = new CableType("500 mm²", 500.0, UnitOfMeasureSystem.SI);

		#endregion

        #region Anglo / American

		/// <summary>
        /// Defines a #16 AWG CabletType.
        /// </summary>
		public static CableType AE16AWG = new CableType("#16 AWG", 1.30865829, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a #14 AWG CabletType.
        /// </summary>
		public static CableType AE14AWG = new CableType("#14 AWG", 2.08066403, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a #12 AWG CabletType.
        /// </summary>
		public static CableType AE12AWG = new CableType("#12 AWG", 3.3089268, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a #10 AWG CabletType.
        /// </summary>
		public static CableType AE10AWG = new CableType("#10 AWG", 5.26144838, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a #8 AWG CabletType.
        /// </summary>
		public static CableType AE8AWG = new CableType("#8 AWG", 8.36687352, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a #6 AWG CabletType.
        /// </summary>
		public static CableType AE6AWG = new CableType("#6 AWG", 13.2980199, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a #4 AWG CabletType.
        /// </summary>
		public static CableType AE4AWG = new CableType("#4 AWG", 21.1491872, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a #2 AWG CabletType.
        /// </summary>
		public static CableType AE2AWG = new CableType("#2 AWG", 33.6239449, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a #1 AWG CabletType.
        /// </summary>
		public static CableType AE1AWG = new CableType("#1 AWG", 42.4085882, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a 1/0 AWG CabletType.
        /// </summary>
		public static CableType AE1_0AWG = new CableType("1/0 AWG", 53.4880014, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a 2/0 AWG CabletType.
        /// </summary>
		public static CableType AE2_0AWG = new CableType("2/0 AWG", 67.4320879, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a 3/0 AWG CabletType.
        /// </summary>
		public static CableType AE3_0AWG = new CableType("3/0 AWG", 85.0113364, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a 4/0 AWG CabletType.
        /// </summary>
		public static CableType AE4_0AWG = new CableType("4/0 AWG", 107.219212, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines the value by which to multiple an mil quantity in order to convert it to a mm² value.
        /// </summary>
        /// <remarks>A mil = one one-thousandth (0.001) of an inch; a kcmil is 1000 mils.
        /// A cmil (circular mil) = the area of a circle whose diameter is one mil.</remarks>
		private static double kcMilToMm2 = 0.5067;

		/// <summary>
        /// Defines a 250 kcmil CabletType.
        /// </summary>
		public static CableType AE250kcmil = new CableType("250 kcmil", 250.0 * kcMilToMm2, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a 300 kcmil CabletType.
        /// </summary>
		public static CableType AE300kcmil = new CableType("300 kcmil", 300.0 * kcMilToMm2, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a 350 kcmil CabletType.
        /// </summary>
		public static CableType AE350kcmil = new CableType("350 kcmil", 350.0 * kcMilToMm2, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a 400 kcmil CabletType.
        /// </summary>
		public static CableType AE400kcmil = new CableType("400 kcmil", 400.0 * kcMilToMm2, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a 500 kcmil CabletType.
        /// </summary>
		public static CableType AE500kcmil = new CableType("500 kcmil", 500.0 * kcMilToMm2, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a 600 kcmil CabletType.
        /// </summary>
		public static CableType AE600kcmil = new CableType("600 kcmil", 600.0 * kcMilToMm2, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a 700 kcmil CabletType.
        /// </summary>
		public static CableType AE700kcmil = new CableType("700 kcmil", 700.0 * kcMilToMm2, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a 750 kcmil CabletType.
        /// </summary>
		public static CableType AE750kcmil = new CableType("750 kcmil", 750.0 * kcMilToMm2, UnitOfMeasureSystem.AngloAmerican);

		/// <summary>
        /// Defines a 1000 kcmil CabletType.
        /// </summary>
		public static CableType AE1000kcmil = new CableType("1000 kcmil", 1000.0 * kcMilToMm2, UnitOfMeasureSystem.AngloAmerican);

		#endregion
        
        /// <summary>
        /// Contains all noted cable cross sections, ordered by cross section.
        /// </summary>
		public static readonly IList<CableType> AllCables = (
			typeof(CableType).GetFields()
				.Where(x => x.FieldType == typeof(CableType))
				.Select(x => x.GetValue(null))
				.Cast<CableType>()
				.OrderBy(x => x.CrossSection)
		).ToList().AsReadOnly();

        /// <summary>
        /// Contains all cables which match the preferred SI unit of measure system.
        /// </summary>
        public static readonly IList<CableType> SiCables = AllCables.Where(x => x.PreferredSystem == UnitOfMeasureSystem.SI).ToList().AsReadOnly();

        /// <summary>
        /// Contains all cables which match the preferred Anglo / American unit of measure system.
        /// </summary>
        public static readonly IList<CableType> AngloAmericanCables = AllCables.Where(x => x.PreferredSystem == UnitOfMeasureSystem.AngloAmerican).ToList().AsReadOnly();

        /// <summary>
        /// Static field initializers run in textual order before this constructor, so every cable
        /// field and the three lists already exist when ordinals are assigned.
        /// </summary>
        static CableType()
        {
            // for example UIComboBoxCableTypeMapper relies on this, otherwise combobox selection will fail
            // please be aware of this when ordering cables further
            SiCables.Iteri((x, i) => x.Ordinal = i);
			// Ordinals restart at zero for each system, so they are only comparable between cables
			// of the same PreferredSystem.
			AngloAmericanCables.Iteri((x, i) => x.Ordinal = i);
        }

		/// <summary>
        /// Sorts <c>CableType</c> objects within specific ranges and orders the result set in ascending order.
        /// </summary>
		public class CableComparer : IComparer<CableType>
		{
		    /// <summary>
		    /// The unit system whose cables are sorted ahead of all others.
		    /// </summary>
		    private readonly UnitOfMeasureSystem sys;
           
            /// <summary>
            /// Initializes a new instance of the <see cref="CableComparer"/> class.
            /// </summary>
            /// <param name="sys">The sys.</param>
		    public CableComparer(UnitOfMeasureSystem sys)
            {
                this.sys = sys;
            }   

            /// <summary>
            /// Compares the specified cables.
            /// </summary>
            /// <param name="x">The x.</param>
            /// <param name="y">The y.</param>
            /// <returns></returns>
            public int Compare(CableType x, CableType y)
			{
                // Within one system the order follows Ordinal, which is the ascending
                // cross-section order.
                if (x.PreferredSystem.Equals(y.PreferredSystem))
                {
					return x.Ordinal.CompareTo(y.Ordinal);
                }

				// Cables of the preferred system come first; two cables both outside it and of
				// different systems compare as 1 either way, so that order is not consistent.
				return x.PreferredSystem.Equals(sys) ? -1 : 1;
            }
        }

		#endregion
    }
}

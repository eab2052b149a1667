/*
 * A closed set of conductor materials. The constructor is private, so the only instances are the
 * two built in the static constructor. Materials lists exactly those two, Copper first.
 */
using System.Collections.Generic;

namespace RENMENO.EvbeZa.Domain.Cables
{
    public class CableMaterial
    {
        public static readonly CableMaterial Copper;
        public static readonly CableMaterial Aluminium;

        public static readonly IList<CableMaterial> Materials;

        #region AttributesProperties

        /// <summary>
        /// Shortname of the cable 
        /// </summary>
        public string Symbol { get; private set; }

        /// <summary>
        /// Fullname of the cable material
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Resistivity of the cable material (DC)
        /// </summary>
        public double Resistivity { get; private set; }

        #endregion

        static CableMaterial()
        {
            // Resistivity is stored as a bare number with no unit, so callers must apply their own
            // unit convention. Copper's value is below Aluminium's, so for equal length and
            // cross-section copper gives the lower resistance.
            Copper = new CableMaterial("Cu", "Copper", 0.0172);
            Aluminium = new CableMaterial("Al", "Aluminium", 0.0278);

            Materials = new List<CableMaterial>()
            {
                Copper, Aluminium
            };
        }

        private CableMaterial(string symbol, string name, double resistivity)
        {
            Symbol = symbol;
            Name = name;
            Resistivity = resistivity;
        }
    }
}

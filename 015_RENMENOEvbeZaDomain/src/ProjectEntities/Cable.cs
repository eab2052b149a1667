/*
 * Represents a cable whose material, type, lengths and resistance raise change notifications when
 * set. Of these, only Length is serialized by XmlSerializer, because all the others carry
 * XmlIgnore. AsCalculationData turns the cable into CableCalculationData.
 * CreateFromCalculationData goes the other way, picking the stored material with the nearest
 * resistivity and a cable type matching the cross section. Static factories supply default cables
 * per unit system.
 */
namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    using System.Linq;
    using System.Xml.Serialization;
    using RENMENO.EvbeZa.Domain.Calculation;
    using RENMENO.EvbeZa.Domain.Cables;
    using RENMENO.EvbeZa.Domain.ManagedEntities;

    /// <summary>
    /// Stellt ein Kabel dar.
    /// </summary>
    public class Cable : AbstractManagedEntity
    {
        #region Fields

        private IManagedEntity parent;
        private CableMaterial material;
        private CableType cableType;
        private double? length;
        private double? totalLength;
        private double? resistance;

        #endregion

        #region Properties

        /// <summary>
        /// Liefert den Parent.
        /// </summary>
        [XmlIgnore]
        public IManagedEntity Parent
        {
            get
            {
                return this.parent;
            }

            set
            {
                this.parent = value;
                // Every setter assigns first and then notifies, so handlers read the new value; no
                // setter compares with the old value before raising.
                this.OnPropertyChanged(() => this.Parent);
            }
        }

        /// <summary>
        /// Liefert das Kabelmaterial.
        /// </summary>
        [XmlIgnore]
        public CableMaterial Material
        {
            get
            {
                return this.material;
            }

            set
            {
                this.material = value;
                this.OnPropertyChanged(() => this.Material);
            }
        }

        /// <summary>
        /// Liefert den Kabeltyp.
        /// </summary>
        [XmlIgnore]
        public CableType CableType
        {
            get
            {
                return this.cableType;
            }

            set
            {
                this.cableType = value;
                this.OnPropertyChanged(() => this.CableType);
            }
        }

        /// <summary>
        /// Liefert die Kabellänge.
        /// </summary>
        public double? Length
        {
            get
            {
                return this.length;
            }

            set
            {
                this.length = value;
                this.OnPropertyChanged(() => this.Length);
            }
        }

        /// <summary>
        /// TotalLength, not Length, feeds CompleteCableLength in AsCalculationData.
        /// </summary>
        [XmlIgnore]
        public double? TotalLength
        {
            get { return this.totalLength; }
            set
            {
                this.totalLength = value;
                this.OnPropertyChanged(() => this.TotalLength);
            }
        }

        /// <summary>
        /// Liefert den Widerstand.
        /// </summary>
        [XmlIgnore]
        public double? Resistance
        {
            get
            {
                return this.resistance;
            }

            set
            {
                this.resistance = value;
                this.OnPropertyChanged(() => this.Resistance);
            }
        }

        #endregion

        #region Public methods

        public CableCalculationData AsCalculationData()
        {
            // Material and CableType must be non-null here or a NullReferenceException follows. A
            // null TotalLength or Resistance becomes 0.
            return new CableCalculationData { 
                Resistivity = Material.Resistivity, 
                CrossSection = CableType.CrossSection,
                CompleteCableLength = this.TotalLength ?? 0,
                CableResistance = this.Resistance ?? 0
            };
        }

        /// <summary>
        /// Only Material, Length and CableType are copied from the temporary cable; TotalLength and
        /// Resistance keep their current values.
        /// </summary>
        public void SetFromCalculationData(CableCalculationData data, RENMENO.EvbeZa.Common.UnitsOfMeasure.UnitOfMeasureSystem system, Contracts.Types.CableAvailability availability)
        {
            Cable temp = CreateFromCalculationData(data, system, availability);
            Material = temp.Material;
            Length = temp.Length;
            CableType = temp.CableType;
        }

        public bool AllValuesValid()
        {
            // TotalLength and Resistance are not part of this check.
            return Material != null && CableType != null && Length != null;
        }

        public static Cable CreateFromCalculationData(CableCalculationData cableData, RENMENO.EvbeZa.Common.UnitsOfMeasure.UnitOfMeasureSystem system, Contracts.Types.CableAvailability availability)
        {
            // Each material is ranked by absolute resistivity difference. For example,
            // resistivities 1.0 and 2.0 with input 1.4 give differences 0.4 and 0.6, so the first
            // is chosen. OrderBy is stable, so on a tie the earlier material in the list wins.
            // First throws if Materials is empty.
            var nearest = CableMaterial.Materials.Select(x => new { CableMat = x, Diff = System.Math.Abs(x.Resistivity - cableData.Resistivity) }).OrderBy(x => x.Diff).First();
            CableMaterial material = nearest.CableMat;
            Cable cable = new Cable
            {
                Material = material,
                Length = cableData.CompleteCableLength,
                CableType = CableType.GetMatchingCableType(cableData.CrossSection, system, availability)
            };

            return cable;
        }

        public static Cable GetDefault()
        {
            // Metric default: length 10, copper, CableType.Metric10.
            return new Cable
            {
                Length = 10,
                Material = CableMaterial.Copper,
                CableType = CableType.Metric10
            };
        }

        public static Cable GetDefaultUS()
        {
            // Default for the AngloAmerican system, with its own length and the AE16AWG cable
            // type.
            return new Cable
            {
                Length = 18.288,
                Material = CableMaterial.Copper,
                CableType = CableType.AE16AWG
            };
        }

        public static Cable GetDefault(Common.UnitsOfMeasure.UnitOfMeasureSystem sys)
        {
            // Only AngloAmerican selects the US default; every other system value gets the metric
            // default.
            if (sys == Common.UnitsOfMeasure.UnitOfMeasureSystem.AngloAmerican)
            {
                return GetDefaultUS();
            }

            return GetDefault
                ();
        }
        #endregion
    }
}

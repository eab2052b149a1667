/*
 * Cable summary entity holding a list of cable quantities and an optional total length, with each
 * setter raising a change notification. MergeQuantities combines two quantity lists into one entry
 * per cable type, and AllValuesValid tells whether both values are set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;
using RENMENO.EvbeZa.Domain.Cables;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Common;

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public class CableStatistics : AbstractManagedEntity
    {
        private IManagedEntity parent;
        /// <summary>
        /// Keeps the parent reference out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public IManagedEntity Parent
        {
            get { return this.parent; }
            set
            {
                this.parent = value;
                this.OnPropertyChanged(() => this.Parent);
            }
        }

        private IList<CableQuantity> cables;
        public IList<CableQuantity> Cables
        {
            get { return cables;}
            set
            {
                this.cables = value;
                this.OnPropertyChanged(() => this.Cables);
            }
        }

        private double? totalLength;
        public double? TotalLength
        {
            get { return totalLength; }
            set
            {
                this.totalLength = value;
                this.OnPropertyChanged(() => this.TotalLength);
            }
        }

        /// <summary>
        /// Types from both lists are made distinct, then each type's lengths are summed and results
        /// sorted by CrossSection: l1 with A 10 and B 5 plus l2 with A 2.5 give A 12.5 and B 5. A
        /// null list throws.
        /// </summary>
        public static List<CableQuantity> MergeQuantities(IList<CableQuantity> l1, IList<CableQuantity> l2)
        {
            List<CableType> distinctTypes = l1.Select(x => x.CableType).Union(l2.Select(x => x.CableType)).ToList();

            return distinctTypes.Select(x =>
            {
                double sum = 0;

                l1.Where(y => y.CableType == x).Iter(y => sum += y.Length);
                l2.Where(y => y.CableType == x).Iter(y => sum += y.Length);

                return new CableQuantity(x, sum);
            }).OrderBy(x => x.CableType.CrossSection).ToList();
        }

        /// <summary>
        /// True only when Cables is not null and TotalLength has a value; an empty Cables list
        /// still counts.
        /// </summary>
        public bool AllValuesValid()
        {
            if (this.Cables != null)
            {
                return this.TotalLength != null;
            }

            return false;
        }
    }
}

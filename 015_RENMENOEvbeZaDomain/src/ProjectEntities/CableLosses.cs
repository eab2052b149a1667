/*
 * Managed entity that holds a cable's loss values as nullables, each of which may be unset. Every
 * setter stores its value and raises a change notification through OnPropertyChanged.
 * AsCalculationData converts the values into a CableCalculationData, and two checks report whether
 * all values, or only those needed for aggregation, are set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.Infrastructure;

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public class CableLosses : AbstractManagedEntity
    {
        IManagedEntity parent;
        double? powerLossAbsolute;
        double? powerLossRelative;
        double? voltageDrop;
        /// <summary>
        /// Backing field for PowerOnCable.
        /// </summary>
        double? pGenMppTotal;
        double? current;

        Check cableState;


        /// <summary>
        /// Not written by XmlSerializer, so after deserialisation Parent stays null until someone
        /// assigns it.
        /// </summary>
        [XmlIgnore]
        public IManagedEntity Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
                // Notifies even when the new value equals the old one, because no comparison comes
                // before the call; the other setters behave the same way.
                OnPropertyChanged( () => Parent );
            }
        }

        public double? PowerLossAbsolute
        {
            get { return this.powerLossAbsolute; }
            set
            {
                this.powerLossAbsolute = value;
                OnPropertyChanged(() => this.PowerLossAbsolute);
            }
        }


        public double? PowerLossRelative
        {
            get { return this.powerLossRelative; }
            set
            {
                this.powerLossRelative = value;
                OnPropertyChanged(() => this.PowerLossRelative);
            }
        }

        public double? VoltageDrop
        {
            get { return this.voltageDrop; }
            set
            {
                this.voltageDrop = value;
                OnPropertyChanged(() => this.VoltageDrop);
            }
        }

        public double? PowerOnCable
        {
            get { return this.pGenMppTotal; }
            set
            {
                this.pGenMppTotal = value;
                OnPropertyChanged(() => this.PowerOnCable);
            }
        }

        public double? Current
        {
            get { return this.current; }
            set
            {
                this.current = value;
                OnPropertyChanged(() => Current);
            }
        }

        public Check PowerLossState
        {
            get { return this.cableState; }
            set
            {
                this.cableState = value;
                OnPropertyChanged( () => PowerLossState);
            }
        }

        public CableLosses()
        {
            // The value goes through the property setter, so a change notification fires while the
            // object is still being constructed.
            this.PowerLossState = Check.CHECK_INDIFFERENT;
        }

        /// <summary>
        /// Creates a CableCalculationData instance and fills it with the values from these cable losses.
        /// </summary>
        /// <returns>A CableCalculationData from the current calculation values</returns>
        public CableCalculationData AsCalculationData()
        {
            // Unset values become 0. For example, PowerLossAbsolute null and PowerLossRelative
            // 0.02 give TotalPowerLoss 0 and RelativePowerLoss 0.02. VoltageDrop and Current are
            // not carried over.
            return new CableCalculationData
            {
                TotalPowerLoss = PowerLossAbsolute.HasValue ? PowerLossAbsolute.GetValueOrDefault() : 0d,
                RelativePowerLoss = PowerLossRelative.HasValue ? PowerLossRelative.GetValueOrDefault() : 0d,
                ReferencePower = PowerOnCable.HasValue ? PowerOnCable.GetValueOrDefault() : 0d
            };
        }

        /// <summary>
        /// True only when all five values are set.
        /// </summary>
        public bool AllValuesValid()
        {
            return PowerLossAbsolute.HasValue && 
                   PowerLossRelative.HasValue && 
                   VoltageDrop.HasValue && 
                   PowerOnCable.HasValue && 
                   Current.HasValue;
        }

        /// <summary>
        /// Needs only the three values that AsCalculationData uses, so VoltageDrop and Current may
        /// be missing.
        /// </summary>
        public bool AllValuesValidForAggregation()
        {
            return PowerLossAbsolute.HasValue &&
                   PowerLossRelative.HasValue &&
                   PowerOnCable.HasValue;
        }
    }
}

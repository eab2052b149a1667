/*
 * Presentation adapter for a consumption data summary: resolution, contained days, value count and
 * total energy, each raising a change notification when set. During initialization, total energy
 * is also given a measured-value container registered against TotalEnergy.
 */
using System;

using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    public class ConsumptionDataPresentationAdapter : AbstractSingleEntityPresentationAdapter<ConsumptionDataPresentationAdapter>
    {
        #region Fields

        private int resolution;
        private int containedDays;
        private int valueCount;
        private double totalEnergy;

        #endregion

        #region Properties

        /// <summary>
        /// Each setter stores the value and raises OnPropertyChanged with no equality check, so
        /// assigning an unchanged value still notifies listeners.
        /// </summary>
        public int Resolution
        {
            get { return resolution; }
            set
            {
                resolution = value;
                OnPropertyChanged(() => Resolution);
            }
        }

        public int ContainedDays
        {
            get { return containedDays; }
            set
            {
                containedDays = value;
                OnPropertyChanged(() => ContainedDays);
            }
        }

        public int ValueCount
        {
            get { return valueCount; }
            set
            {
                valueCount = value;
                OnPropertyChanged(() => ValueCount);
            }
        }

        public double TotalEnergy
        {
            get { return totalEnergy; }
            set
            {
                totalEnergy = value;
                OnPropertyChanged(() => TotalEnergy);
            }
        }
        
        /// <summary>
        /// Null until AdditionalInitialization runs, and only this class can set it.
        /// </summary>
        public AdjustedEnergyValueContainer TotalEnergyMeasuredValue { get; private set; }
        #endregion

        #region Constructors

        public ConsumptionDataPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory) : base(managedId, releaseCallback, factory)
        { }

        #endregion

        #region Overrides

        protected override void AdditionalInitialization()
        {
            // Under .NET custom numeric formatting, "#" rounds to a whole number and renders zero
            // as an empty string.
            TotalEnergyMeasuredValue = new AdjustedEnergyValueContainer(true){FormatString="#"};
            // The lambda names the property that this container is tied to in the measured values
            // manager.
            MeasuredValuesManager.RegisterMeasuredValue(x => x.TotalEnergy, TotalEnergyMeasuredValue);
        }
        #endregion
    }
}

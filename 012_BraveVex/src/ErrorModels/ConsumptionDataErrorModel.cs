/*
 * Holds one validation message per consumption data field. Each setter raises a property change,
 * so a bound view can show or clear the message next to that field.
 */
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.Validation;

namespace BraveVex.ErrorModels
{
    public class ConsumptionDataErrorModel : AbstractErrorModel
    {
        private ValidationMessage name;
        /// <summary>
        /// Assigning null presumably clears the message shown for this field, but that depends on
        /// the bound view.
        /// </summary>
        public ValidationMessage Name { get { return name; } set { name = value; OnPropertyChanged(() => Name); } }

        private ValidationMessage description;
        public ValidationMessage Description { get { return description; } set { description = value; OnPropertyChanged(() => Description); } }

        private ValidationMessage energyUsageMeasuredValue;
        public ValidationMessage EnergyUsageMeasuredValue { get { return energyUsageMeasuredValue; } set { energyUsageMeasuredValue = value; OnPropertyChanged(() => EnergyUsageMeasuredValue); } }

        private ValidationMessage consumptionDataResolution;
        public ValidationMessage ConsumptionDataResolution { get { return consumptionDataResolution; } set { consumptionDataResolution = value; OnPropertyChanged(() => ConsumptionDataResolution); } }

        /// <summary>
        /// The property keeps this spelling, so bindings must use ConsumpationDataValueCount
        /// exactly.
        /// </summary>
        private ValidationMessage consumpationDataValueCount;
        public ValidationMessage ConsumpationDataValueCount { get { return consumpationDataValueCount; } set { consumpationDataValueCount = value; OnPropertyChanged(() => ConsumpationDataValueCount); } }

        private ValidationMessage consumptionDataTotalEnergyMeasuredValue;
        /// <summary>
        /// Like the others, this is replaced as a whole message object rather than edited in place.
        /// </summary>
        public ValidationMessage ConsumptionDataTotalEnergyMeasuredValue { get { return consumptionDataTotalEnergyMeasuredValue; } set { consumptionDataTotalEnergyMeasuredValue = value; OnPropertyChanged(() => ConsumptionDataTotalEnergyMeasuredValue); } }
    }
}

/*
 * Fluent step that binds an invalidation trigger to one concrete observed instance. Each configure
 * method hands SetTrigger a deferred registration call on the wrapped IPropertyChangeTrigger. The
 * call targets either a single selected property or every property of that instance.
 */
using System;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.Configuration
{
    internal class SpecificTriggerConfiguration<T> : AbstractTriggerConfiguration
    {
        private T _observedObject;

        internal SpecificTriggerConfiguration(IPropertyChangeTrigger trigger, T observedObject) : base(trigger)
        {
            _observedObject = observedObject;
        }
        
        #region Configure
        
        public void ChangesItsProperty(Expression<Func<T, object>> selectedProperty)
        {
            SetTrigger(() => Trigger.RegisterInstanceTriggerOnProperty(_observedObject, selectedProperty));
        }

        public void ChangesAnyProperty()
        {
            SetTrigger(() => Trigger.RegisterInstanceTriggerOnAllProperties(_observedObject));
        }
        #endregion
    }
}

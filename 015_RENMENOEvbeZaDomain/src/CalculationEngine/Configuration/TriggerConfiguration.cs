/*
 * Starts a fluent trigger definition by passing the stored IPropertyChangeTrigger to a
 * configuration that is bound either to one given object or to every object of a type.
 */
using RENMENO.EvbeZa.Domain.ProjectManager;


namespace RENMENO.EvbeZa.Domain.CalculationEngine.Configuration
{
    class TriggerConfiguration : AbstractTriggerConfiguration
    {
        #region Constructor

        internal TriggerConfiguration(IPropertyChangeTrigger trigger) : base(trigger)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The entity is captured when the trigger is defined, so later changes on a different
        /// instance are not matched by this configuration.
        /// </summary>
        internal SpecificTriggerConfiguration<T> WhenTargetObject<T>(T entity)
        {
            return new SpecificTriggerConfiguration<T>(this.Trigger, entity);
        }

        internal GenericTriggerConfiguration<T> WhenAnyObjectOfType<T>()
        {
            return new GenericTriggerConfiguration<T>(this.Trigger);
        }

        #endregion
    }
}

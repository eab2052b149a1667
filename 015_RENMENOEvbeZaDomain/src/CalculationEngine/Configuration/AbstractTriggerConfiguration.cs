namespace RENMENO.EvbeZa.Domain.CalculationEngine.Configuration
{
    using System;
    using RENMENO.EvbeZa.Domain.ProjectManager;

    /// <summary>
    /// The abstract basis class for a fluent configuration of a <see cref="IPropertyChangeTrigger"/>.
    /// </summary>
    internal abstract class AbstractTriggerConfiguration
    {
        /// <summary>
        /// Gets the property change trigger.
        /// </summary>
        protected IPropertyChangeTrigger Trigger { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractTriggerConfiguration"/> class.
        /// </summary>
        /// <param name="trigger">
        /// The trigger.
        /// </param>
        internal AbstractTriggerConfiguration(IPropertyChangeTrigger trigger)
        {
            this.Trigger = trigger;
        }

        /// <summary>
        /// Each configuration registers exactly one trigger. Trigger is nulled after use, so a
        /// second call throws.
        /// </summary>
        protected void SetTrigger(Action registerTrigger)
        {
            if (this.Trigger == null)
            {
                const string Message = "The configuration has already been finished!";
                throw new InvalidOperationException(Message);
            }

            // Registration happens before Trigger is cleared because the callback reads
            // this.Trigger.
            registerTrigger();
            this.Trigger = null;
        }
    }
}

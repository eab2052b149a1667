namespace RENMENO.EvbeZa.Domain.CalculationEngine.Configuration
{
    using System;
    using System.Collections;
    using System.Linq;
    using System.Linq.Expressions;
    using RENMENO.EvbeZa.Domain.ProjectManager;

    /// <summary>
    /// The conditional trigger configuration.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the object to trigger off from.
    /// </typeparam>
    internal class ConditionalTriggerConfiguration<T> : AbstractTriggerConfiguration
    {
        /// <summary>
        /// The containing enumerable.
        /// </summary>
        private IEnumerable _containingEnumerable;

        /// <summary>
        /// The reference call.
        /// </summary>
        private Func<object> _referenceCall;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalTriggerConfiguration{T}"/> class.
        /// </summary>
        /// <param name="trigger">
        /// The trigger.
        /// </param>
        /// <param name="containingList">
        /// The containing List.
        /// </param>
        public ConditionalTriggerConfiguration(IPropertyChangeTrigger trigger, IEnumerable containingList)
            : base(trigger)
        {
            this._containingEnumerable = containingList;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalTriggerConfiguration{T}"/> class.
        /// </summary>
        /// <param name="trigger">
        /// The trigger.
        /// </param>
        /// <param name="reference">
        /// A call to a method providing a reference object.
        /// </param>
        public ConditionalTriggerConfiguration(IPropertyChangeTrigger trigger, Func<object> reference)
            : base(trigger)
        {
            this._referenceCall = reference;
        }

        public ConditionalTriggerConfiguration(IPropertyChangeTrigger trigger)
            : base(trigger)
        {
        }

        /// <summary>
        /// Calling this again replaces the earlier list instead of combining with it.
        /// </summary>
        public ConditionalTriggerConfiguration<T> AndMemberOf(IEnumerable containingList)
        {
            this._containingEnumerable = containingList;
            return this;
        }

        public ConditionalTriggerConfiguration<T> AndEqualTo(Func<object> reference)
        {
            this._referenceCall = reference;
            return this;
        }

        public void ChangesItsProperty(Expression<Func<T, object>> selectedProperty)
        {
            // The predicate keeps this configuration alive and is evaluated when a change fires,
            // so the list contents and the reference are read at that time, not at setup.
            this.SetTrigger( 
                () => this.Trigger.RegisterTypeTriggerOnProperty<T, object>(selectedProperty, x => this.DoesObjectMatchAllConstraints(x)));
        }

        public void ChangesAnyProperty()
        {
            this.SetTrigger(
                () => this.Trigger.RegisterTypeTriggerOnAllProperties<T>(x => this.DoesObjectMatchAllConstraints(x)));
        }

        protected virtual bool DoesObjectMatchAllConstraints(object obj)
        {
            // A constraint that was never set always matches. The list test is a linear scan, and
            // the reference is compared by reference equality on object.
            return (this._containingEnumerable == null || this._containingEnumerable.Cast<object>().Contains(obj))
            && (this._referenceCall == null || (obj == this._referenceCall()));
        }
    }
}

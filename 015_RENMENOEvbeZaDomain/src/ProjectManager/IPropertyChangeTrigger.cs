namespace RENMENO.EvbeZa.Domain.ProjectManager {
    using System;
    using System.Linq.Expressions;
    using RENMENO.EvbeZa.Domain.ManagedEntities;

    /// <summary>
    /// Triggers have no effect until Activate is called; Deactivate stops propagation without
    /// removing registrations.
    /// </summary>
    public interface IPropertyChangeTrigger
    {
        void Activate(); 
        void Deactivate();

        IManagedEntityRepository EntityRepository { get; }

        /// <param name="target">Regular instance level Trigger, which changes will be propagated</param>
        void RegisterInstanceTriggerOnAllProperties<T>(T target); 
        /// <summary>
        /// propertySelector must be a member access lambda naming one property of T.
        /// </summary>
        void RegisterInstanceTriggerOnProperty<T, TValue>(T target, Expression<Func<T, TValue>> propertySelector);

        //a global trigger will be limited by type, using condition
        void RegisterTypeTriggerOnAllProperties<T>(Predicate<object> condition);

        /// <summary>
        /// T limits the trigger to one type, and condition further selects which instances fire.
        /// </summary>
        void RegisterTypeTriggerOnProperty<T, TValue>(Expression<Func<T, TValue>> propertySelector, Predicate<object> condition);

    }
}

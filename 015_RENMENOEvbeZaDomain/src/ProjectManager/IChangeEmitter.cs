/*
 * Contract for recording changes to managed entities: property values, nulls, and added or removed
 * associations. Each change names an entity and either a property-selector expression or a
 * property name. Emitters form a tree through Parent and CreateChild.
 */
namespace RENMENO.EvbeZa.Domain.ProjectManager {
    using System;
    using System.Linq.Expressions;
    using RENMENO.EvbeZa.Domain.ManagedEntities;

    public interface IChangeEmitter {
        IChangeEmitter Parent { get; set; }

        IChangeEmitter CreateChild();

        /// <summary>
        /// The generic overloads take the property as a lambda such as x =&gt; x.Name, so the
        /// property name can be read from the expression tree instead of a string.
        /// </summary>
        void Emit<T, TValue >(T onEntity, Expression<Func<T, TValue>> onProperty, object value);
        void EmitNull<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty);
        void EmitNewAssociation<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty, object assoc);
        void EmitNewAssociation(IManagedEntity onEntity, string onProperty, object assoc);
        void EmitRemoveAssociation<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty, object assoc);
        void EmitRemoveAssociation(IManagedEntity onEntity, string onProperty, object assoc);

        /// <summary>
        /// The Add methods mirror the Emit methods one for one, with the same entity, property and
        /// value or association arguments.
        /// </summary>
        void Add<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty, object value);
        void AddSetNull<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty);
        void AddNewAssociation<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty, object assoc);
        void AddNewAssociation(IManagedEntity onEntity, string onProperty, object assoc);
        void AddRemoveAssociation<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty, object assoc);
        void AddRemoveAssociation(IManagedEntity onEntity, string onProperty, object assoc);
        void Flush();
        void Clear();
    }
}

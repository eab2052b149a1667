/*
 * Base for calculation modules tied to one managed entity, combining an invalidated flag with a
 * trigger that listens for committed repository changes. A matching change invalidates the module
 * once and switches listening off. ApplyResultSet then writes results, clears the flag and resumes
 * listening, so each calculate-and-apply cycle sees at most one invalidation. Derived classes
 * supply the Internal hooks and register what to watch through Invalidate.
 */
using System;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.CalculationEngine.Configuration;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine
{
    public abstract class AbstractCalculationModule<T> : ICalculationModule, IDisposable
        where T : IManagedEntity
    {
        /// <summary>
        /// Set by InvalidateResultSet and cleared only by ApplyResultSet.
        /// </summary>
        private Boolean invalidated;

        protected IPropertyChangeTrigger PropertyChangeTrigger { get; private set; }

        protected ICalculationResourceProvider Resources { get; private set; }

        protected IChangeEmitter ChangeEmitter { get; private set; }

        /// <summary>
        /// Wraps the same trigger so derived modules can register which instances, types or
        /// properties invalidate them.
        /// </summary>
        internal TriggerConfiguration Invalidate { get; private set; }

        public T ManagedEntity { get; private set; }

        public IManagedEntity ManagedObject
        {
            get { return ManagedEntity; }
        }

        protected AbstractCalculationModule(T managedObject, ICalculationResourceProvider resources, IManagedEntityRepository repository)
        {
            Init(managedObject, resources, repository);
        }

        private void Init(T managedObject, ICalculationResourceProvider resources, IManagedEntityRepository repository)
        {
            ChangeEmitter = new ChangeEmitter(repository.ExecuteSync);
            // A matching change calls InvalidateResultSet, which sets the invalidated flag and
            // deactivates the trigger.
            PropertyChangeTrigger = new PropertyChangeTriggerOnCommited(InvalidateResultSet, repository);
            Invalidate = new TriggerConfiguration(PropertyChangeTrigger);
            Resources = resources;
            ManagedEntity = managedObject;
        }

        protected abstract Boolean RequiresCalculationInternal();

        public Boolean IsResultSetInvalid()
        {
            // True if a change already invalidated the module, or if the derived class reports on
            // its own that a calculation is needed.
            return invalidated || RequiresCalculationInternal();
        }

        public abstract void CalculateResultSet();

        protected abstract void ApplyResultInternal();

        public void ApplyResultSet()
        {
            ApplyResultInternal();
            invalidated = false;
            // Listening resumes only after the results are applied and the flag is cleared.
            PropertyChangeTrigger.Activate();
        }

        protected abstract void InvalidateResultSetInternal();

        public void InvalidateResultSet()
        {
            // The guard makes repeated calls harmless: InvalidateResultSetInternal runs once until
            // the next ApplyResultSet.
            if (!invalidated)
            {
                InvalidateResultSetInternal();
                invalidated = true;
                PropertyChangeTrigger.Deactivate();
            }
        }

        public override string ToString()
        {
            // For a module M on an entity of type E with id 7 this yields M: E(7)->"text", and a
            // null ManagedId leaves the parentheses empty.
            return string.Format("{0}: {1}({2})->\"{3}\"", GetType().Name, ManagedEntity.GetType().Name, ManagedEntity.ManagedId, ManagedEntity.ToString());
        }

        public abstract Boolean IsSourceSetValid();

        public virtual void Dispose()
        {
            if (PropertyChangeTrigger != null)
            {
                var disposable = PropertyChangeTrigger as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
                // Nulling the trigger makes a second Dispose a no-op; ApplyResultSet dereferences
                // the trigger, so it must not follow Dispose.
                PropertyChangeTrigger = null;
            }
        }
    }
}

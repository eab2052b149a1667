/*
 * Builds a tree of calculations for one domain entity: each node owns its calculation modules and
 * one child calculation per item in the observable collections it watches. Init gets modules from
 * AddModules and watched collections from InitChildTriggers, creates children for items already
 * present and subscribes to later changes. OnTriggerCollectionChanged keeps childCalculations and
 * childOwners in step with those collections. GetCalculationCandidates returns only this node's
 * ready modules, and Visit walks the tree so a caller can reach every node.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using System;

namespace RENMENO.EvbeZa.Domain.CalculationEngine
{
    public abstract class AbstractSunnyCalculations<TCalc> : ISunnyCalculations<TCalc>, ISunnyCalculations, IDisposable
    {
        protected ICalculationResourceProvider CalculationResources { get; private set; }
        protected IManagedEntityRepository EntityRepository { get; private set; }
        private List<ICalculationModule> calculationModules = new List<ICalculationModule>();
        /// <summary>
        /// One child per item, keyed by the item itself, so lookup uses the item's Equals and
        /// GetHashCode; Dictionary.Add throws ArgumentException if the same item appears twice
        /// across any of the watched collections.
        /// </summary>
        private Dictionary<object, ISunnyCalculations> childCalculations = new Dictionary<object, ISunnyCalculations>();
        /// <summary>
        /// Records the watched collection each item came from, so a Reset on one collection removes
        /// only that collection's children.
        /// </summary>
        private Dictionary<object, INotifyCollectionChanged> childOwners = new Dictionary<object, INotifyCollectionChanged>();
        private Dictionary<INotifyCollectionChanged, Tuple<Func<ISunnyCalculations>, Action<ISunnyCalculations, object>>> childCalculationTriggers = new Dictionary<INotifyCollectionChanged, Tuple<Func<ISunnyCalculations>, Action<ISunnyCalculations, object>>>();



        public AbstractSunnyCalculations(IManagedEntityRepository entityRepository, ICalculationResourceProvider calculationResources)
        {
            EntityRepository = entityRepository;
            CalculationResources = calculationResources;
        }


        /// <summary>
        /// Call once per instance: modules are added first, then each collection is subscribed and
        /// its current items get children; a second call would add the same collection key again
        /// and Dictionary.Add would throw.
        /// </summary>
        public void Init(TCalc forEntity)
        {

            AddModules(forEntity, calculationModules.Add);
            InitChildTriggers(forEntity, (INotifyCollectionChanged col, Func<ISunnyCalculations> fnCreateNew, Func<System.Collections.IEnumerable> fnGetInitials, Action<ISunnyCalculations, object> fnInit) =>
            {
                col.CollectionChanged += OnTriggerCollectionChanged;
                childCalculationTriggers.Add(col, Tuple.Create(fnCreateNew, fnInit));
                foreach (var obj in fnGetInitials())
                {
                    var calc = fnCreateNew();
                    fnInit(calc, obj);
                    childCalculations.Add(obj, calc);
                    childOwners.Add(obj, col);
                }
            });
        }

        private void OnTriggerCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var collection = (INotifyCollectionChanged)sender;

            // A move keeps the same items, so their children stay as they are.
            if (e.Action == NotifyCollectionChangedAction.Move)
                return;

            // A Reset carries no item lists, so every child owned by this collection is disposed
            // and removed, then children are rebuilt from whatever the sender now enumerates; if
            // the sender is not IEnumerable, the collection is left with no children.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // ToList takes a snapshot because childOwners is modified inside the loop, which
                // would otherwise break the enumeration.
                foreach (var owned in childOwners.Where(x => x.Value == collection).Select(x => x.Key).ToList())
                {
                    var oldVal = childCalculations[owned];
                    if (oldVal is IDisposable)
                        ((IDisposable)oldVal).Dispose();
                    childCalculations.Remove(owned);
                    childOwners.Remove(owned);
                }
                var items = sender as System.Collections.IEnumerable;
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        var calc = childCalculationTriggers[collection].Item1();
                        childCalculationTriggers[collection].Item2(calc, item);
                        childCalculations.Add(item, calc);
                        childOwners.Add(item, collection);
                    }
                }
                return;
            }

            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                    var calc = childCalculationTriggers[collection].Item1();
                    childCalculationTriggers[collection].Item2(calc, newItem);
                    childCalculations.Add(newItem, calc);
                    childOwners.Add(newItem, collection);
                }
            }

            if (e.OldItems != null)
            {
                foreach (var oldItem in e.OldItems)
                {
                    var oldVal = childCalculations[oldItem];
                    if (oldVal is IDisposable)
                        ((IDisposable)oldVal).Dispose();

                    childCalculations.Remove(oldItem);
                    childOwners.Remove(oldItem);
                }
            }
        }


        protected abstract void AddModules(TCalc forEntity, Action<ICalculationModule> add);

        protected abstract void InitChildTriggers(TCalc forEntity, Action<INotifyCollectionChanged, Func<ISunnyCalculations>, Func<System.Collections.IEnumerable>, Action<ISunnyCalculations, object>> init);




        /// <summary>
        /// Returns a snapshot of this node's own modules whose inputs are present and whose result
        /// needs recomputing; children are not included, so callers use Visit to gather them from
        /// the whole tree.
        /// </summary>
        public IEnumerable<ICalculationModule> GetCalculationCandidates()
        {
            return calculationModules.Where(x => x.IsSourceSetValid() && x.IsResultSetInvalid()).ToList();
        }

        /// <summary>
        /// Pre-order walk: the visitor sees this node before its children. For a root with children
        /// A and B, where A has child C and A is enumerated first, the order is root, A, C, B.
        /// </summary>
        public virtual void Visit(Action<ISunnyCalculations> visitor)
        {
            visitor(this);
            childCalculations.Values.Iter(x => x.Visit(visitor));
        }

        /// <summary>
        /// Disposes and clears the modules, unsubscribes from every watched collection so later
        /// changes create no children, then disposes each child that implements IDisposable.
        /// </summary>
        public void Dispose()
        {
            calculationModules.OfType<IDisposable>().Iter(x => x.Dispose());
            calculationModules.Clear();

            childCalculationTriggers.Keys.Iter(x => x.CollectionChanged -= OnTriggerCollectionChanged);

            childCalculations.Values.OfType<IDisposable>().Iter(x => x.Dispose());
        }
}

    /// <summary>
    /// Leaf calculation for a Subgenerator: seven modules, each built from the entity, the resource
    /// provider and the repository.
    /// </summary>
    public class SubgeneratorCalculations : AbstractSunnyCalculations<Subgenerator>
    {
        public SubgeneratorCalculations(IManagedEntityRepository entityRepository, ICalculationResourceProvider calculationResources) : base(entityRepository, calculationResources) { }

        protected override void AddModules(Subgenerator forEntity, Action<ICalculationModule> add)
        {
            add(new SubgeneratorModules.CLSubgeneratorCalcModuleArea(forEntity, CalculationResources, EntityRepository));
            add(new SubgeneratorModules.CLSubgeneratorCurrent(forEntity, CalculationResources, EntityRepository));
            add(new SubgeneratorModules.CLSubgeneratorModuleRangePerString(forEntity, CalculationResources, EntityRepository));
            add(new SubgeneratorModules.CLSubgeneratorModulesGen(forEntity, CalculationResources, EntityRepository));
            add(new SubgeneratorModules.CLSubgeneratorPGen(forEntity, CalculationResources, EntityRepository));
            add(new SubgeneratorModules.CLSubgeneratorStringRange(forEntity, CalculationResources, EntityRepository));
            add(new SubgeneratorModules.CLSubgeneratorVoltagesPerString(forEntity, CalculationResources, EntityRepository));
        }

        /// <summary>
        /// Left empty, so Init registers no watched collections and this node never has children.
        /// </summary>
        protected override void InitChildTriggers(Subgenerator forEntity, Action<INotifyCollectionChanged, Func<ISunnyCalculations>, Func<System.Collections.IEnumerable>, Action<ISunnyCalculations, object>> init)
        {
        }
    }
}

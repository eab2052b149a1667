using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.Settings;
using RENMENO.EvbeZa.Domain.Validation;
using RENMENO.EvbeZa.Internationalization;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
    /// <summary>
    /// Base class for collections of <see cref="IManagedEntityPresentationAdapter"/> which are part of a managed entity.
    /// </summary>
    /// <typeparam name="TColl">Type restriction</typeparam>
    public class ManagedPresentationAdapterCollection<TColl> : NotifyingArrayList<TColl>, IManagedEntityPresentationAdapter, IInternalCollectionManagedEntityAdapter
        where TColl : IManagedEntityPresentationAdapter
    {
        /// <summary>
        /// Handler for <see cref="UpdateRequested"/>
        /// </summary>
        public event EventHandler UpdateRequested;

        /// <summary>
        /// Handler for <see cref="EntityUpdated"/>
        /// </summary>
        public event Action<IManagedEntityPresentationAdapter> EntityUpdated;

        /// <summary>
        /// Handler for <see cref="PropertyChanged"/>
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handler for <see cref="Disconnected"/>
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>
        /// Handler for <see cref="UncommittedPropertyChanged"/>
        /// </summary>
        public event Action<IManagedEntityPresentationAdapter, string> UncommittedPropertyChanged;

        /// <summary>
        /// Handler for <see cref="EntityAutoCommitted"/>
        /// </summary>
        public event Action<IManagedEntityPresentationAdapter, ValidationMessages> EntityAutoCommitted;

        /// <summary>
        /// Turn on or off automatic updating of presentationadapters. 
        /// </summary>
        public bool AutoUpdate { get; set; }

        /// <summary>
        /// Turn on or off automatic commit. If false, auto commit will be suggested instead, which allows us to use grids with built in editing support.
        /// </summary>
        public bool AutoCommit { get; set; }

        /// <summary>
        /// Read only, not used.
        /// </summary>
        public bool AutoCommitSuggested { get { return false; } }
        
        /// <summary>
        /// Reference to the entity repository for use when completing lazy loading, and for commiting changes.
        /// </summary>
        protected IPresentationAdapterSource PresentationAdapterFactory { get; private set; }

        private Action<IManagedEntityPresentationAdapter, CallbackAction> ReleaseCallback { get; set; }
        private string PropertyOnParent { get; set; }

        /// <summary>
        /// Internal gui synchronization dispatcher.
        /// </summary>
        internal IGuiDispatcher GuiDispatcher { get; set; }

        //Backing field for Parent
        private IManagedEntityPresentationAdapter parent;

        /// <summary>
        /// Getter/Setter for parent property.
        /// Fires about a changed property if set.
        /// </summary>
        public IManagedEntityPresentationAdapter Parent
        {
            get { return this.parent; }
            // PropertyChanged is raised on every assignment, even when the value is unchanged.
            set { this.parent = value; this.FirePropertyChanged("Parent"); }
        }

        /// <summary>
        /// Find root adapter
        /// </summary>
        public IManagedEntityPresentationAdapter Root
        {
            get
            {
                // A collection without a parent counts as its own root; otherwise the lookup
                // recurses up through each parent's Root.
                if (this.Parent == null)
                    return this;
                return this.Parent.Root;
            }
        }

        /// <summary>
        /// WPF's harry potterish way of localizing UI elements. As I don't want to force
        /// every PresentationAdapter to have a language service as a dependency, we inject
        /// a UIOnly service. If we stick to this.
        /// </summary>
        public ITranslationManager TranslationManager { get; set; }

        /// <summary>
        /// The value which this ME uses as a reference in the database.
        /// </summary>
        private long? managedEntityId = null;

        //The ids of the presentationadapters are running from -1 down. 
        //So ids of minus 1, then -2, then -3 etc. This so that we dont 
        //clash with managed entities ids which is running from 1.
        //Everything needs to be serialized. So if number of childs are added or removed outside, the adapters id:s might change.
        //The id is only used for distinction, so this will not imply any problems. 
        private long adapterId = -1;

        /// <summary>
        /// Initiates a new instance of <see cref="ManagedPresentationAdapterCollection{TColl}"/>.
        /// </summary>
        /// <param name="managedId">Value for <see cref="ManagedEntityId"/></param>
        /// <param name="propertyOnParent">Value for <see cref="PropertyOnParent"/></param>
        /// <param name="releaseCallback">Value for <see cref="ReleaseCallback"/></param>
        /// <param name="factory">Value for <see cref="PresentationAdapterFactory"/></param>
        /// <param name="parent">Value for <see cref="Parent"/></param>
        internal ManagedPresentationAdapterCollection(long? managedId, string propertyOnParent, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory, IManagedEntityPresentationAdapter parent)
        {
            // Parent goes through its setter, but no handler can be attached yet, so the change
            // event reaches no one.
            this.Parent = parent;
            this.PresentationAdapterFactory = factory;
            
            this.managedEntityId = managedId;
            // AutoUpdate starts true, while AutoCommit keeps its default of false.
            this.AutoUpdate = true;
            this.PropertyOnParent = propertyOnParent;
            this.ReleaseCallback = releaseCallback;
        }

        /// <summary>
        /// NOOP
        /// </summary>
        /// <remarks>
        /// Yes, this look wrong. But __we only do a soft init__.
        /// Because we do not need to make any decisiones on what
        /// elements to include before we load all the data.
        /// </remarks>
        public void Init()
        {
        }

        /// <summary>
        /// Always false; this adapter does not track uncommitted changes.
        /// </summary>
        public bool HasUncommittedChanges { get { return false; } }

        /// <summary>
        /// Notifies the presentation adapter that it has been created from an instance
        /// of <see cref="IGuiBusinessFacade"/> and a callback for retrieving the current
        /// user settings. Does nothing for this adapter.
        /// </summary>
        /// <param name="guiBusinessFacade">The instance that created the presentation adapter.</param>
        /// <param name="funGetUserSettings">Callback for retrieving the current user settings</param>
        public void ConnectToBusinessLogic(IGuiBusinessFacade guiBusinessFacade, Func<UserSettings> funGetUserSettings) {}

        /// <summary>
        /// Gets or internally set the managed entity id for this managed entity.
        /// </summary>
        public long ManagedEntityId
        {
            get
            {
                // The id is set-once: reading it throws while disconnected, and setting it throws
                // while connected.
                if (!managedEntityId.HasValue)
                    throw new InvalidOperationException("You cannot retrieve the managed entity id in disconnected state");
                return managedEntityId.Value;
            }
            internal set
            {
                if (managedEntityId.HasValue)
                    throw new InvalidOperationException("You cannot set the managed entity id in connected state");
                managedEntityId = value;
            }
        }

        /// <summary>
        /// True if the managed entity id is set to null (nonrelated/connected/disconnected instance)
        /// </summary>
        public bool IsDisconnected { get { return !managedEntityId.HasValue; } }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the given property.
        /// </summary>
        /// <param name="propertyName">Name of the changed property</param>
        protected void FirePropertyChanged(string propertyName)
        {
            // This raises only the event declared here with "new"; handlers attached through the
            // base list's PropertyChanged are not called.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Nothing is committed on the collection level.
        /// </summary>
        /// <returns>Always empty validation messages.</returns>
        public ValidationMessages Commit()
        {
            // The collection holds no editable values of its own, so commit and validation always
            // report nothing.
            return ValidationMessages.Empty;
        }

        /// <summary>
        /// No support for the observable model aspect of this adapter
        /// </summary>
        public void Update() { }

        /// <summary>
        /// Nothing is validated on the collection level.
        /// </summary>
        /// <returns>Always empty validation messages.</returns>
        public ValidationMessages Validate()
        {
            return ValidationMessages.Empty;
        }

        /// <summary>
        /// Notifies parent or host of this adapter, that every property this adapter has exposed
        /// should be re-read and treated as new.
        /// </summary>
        public void Synchronize()
        {
            // Synchronize is not handled here; it is forwarded to the host through the release
            // callback.
            ReleaseCallback(this, CallbackAction.Synchronize);
        }

        /// <summary>
        /// Checks if the collection contains the id supplied.
        /// </summary>
        /// <param name="id">id of a <see cref="TColl"/></param>
        /// <returns>Returns wether or not the id is in the collection</returns>
        private bool CollectionContainsId(long id)
        {
            // This is a linear scan, so each AddChild costs O(n) and loading n initial children
            // costs O(n²) comparisons.
            foreach (var item in this)
            {
                if (item.ManagedEntityId.Equals(id))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Return the item from the collection by id
        /// </summary>
        /// <param name="id">id of a <see cref="TColl"/></param>
        /// <returns>Returns item by id, if the specified id isnt in the collection, it will throw an IndexOutOfRangeException</returns>
        private TColl GetItemFromCollection(long id)
        {
            foreach (var item in this)
            {
                if (item.ManagedEntityId.Equals(id))
                    return item;
            }

            // RemoveChild calls this only after CollectionContainsId succeeds, so inside that path
            // the throw is not reached.
            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Add a new child adapter by managedEntityId.
        /// </summary>
        /// <param name="managedEntityId">Id of the managed entity to add an adapter for.</param>
        /// <param name="isInitialChild">Whether or not the child should be added as an initial child</param>
        protected virtual void AddChild(long managedEntityId, bool isInitialChild = false) 
        {
            //Prevent duplicates
            if (!CollectionContainsId(managedEntityId))
            {
                GuiDispatcher.Invoke(() =>
                {
                    TColl adapter = default(TColl);
                    // Both branches request the adapter the same way. Only later children also get
                    // Parent assigned here and are visited for OnRootInitialized below.
                    if (isInitialChild)
                        adapter = this.PresentationAdapterFactory.GetAdapterWithParent<TColl>(managedEntityId, this.Parent, this.Parent.AutoCommit);
                    else
                    {
                        adapter = this.PresentationAdapterFactory.GetAdapterWithParent<TColl>(managedEntityId, this.Parent, this.Parent.AutoCommit);
                        adapter.Parent = this.Parent;
                    }

                    base.Add(adapter);

                    // A later child was initialized below a parent, so no root visit reached it;
                    // now that it is in the tree, its graph resolves as a loaded root's does.
                    if (!isInitialChild)
                        adapter.Visit(x => (x as IInternalSingleManagedEntityAdapter)?.OnRootInitialized());

                    // The parent is notified after every single add, so an initial load of n
                    // children raises n notifications.
                    if (this.Parent is IInternalSingleManagedEntityAdapter)
                    {
                        var internalSingleAdapter = (IInternalSingleManagedEntityAdapter)this.Parent;
                        internalSingleAdapter.NotifyAdapterUpdated(this.Parent);
                    }
                });
            }
            else
            {
                // Building this message reads ManagedEntityId. On a disconnected collection, that
                // getter's InvalidOperationException is thrown instead of this one.
                throw new InvalidOperationException(string.Format("A presentationadapter collection behaves like a set, so you can only add each element once. No duplicates are allowed. The failed operation was attempted with {0}:{1} on {2}:{3}", managedEntityId, typeof(TColl).Name, this.ManagedEntityId, this.GetType().Name));
            }
        }

        /// <summary>
        /// Remove a child adapter by managedEntityId.
        /// </summary>
        /// <param name="managedEntityId">Id of the managed entity to remove an adapter for.</param>
        protected virtual void RemoveChild(long managedEntityId) 
        {
            // Removing an id that is not present does nothing, whereas adding an id that is
            // already present throws.
            if (CollectionContainsId(managedEntityId))
            {
                GuiDispatcher.Invoke(() =>
                {
                    var item = GetItemFromCollection(managedEntityId);

                    // Parent is cleared before removal, so the removed adapter no longer resolves
                    // Root through this tree.
                    item.Parent = null;

                    GuiDispatcher.Invoke(() => base.Remove(item));

                    // Without CascadeDispose, the removed adapter is only detached, and disposing
                    // it is left to whoever else holds it.
                    if (this.CascadeDispose)
                    {
                        item.Dispose();
                    }

                    if (this.Parent is IInternalSingleManagedEntityAdapter)
                    {
                        var internalSinglEntityAdapter = (IInternalSingleManagedEntityAdapter)this.Parent;
                        
                        internalSinglEntityAdapter.NotifyAdapterUpdated(this.Parent);
                    }
                });
            }
        }

        /// <summary>
        /// Disconnect all
        /// </summary>
        void IInternalManagedEntityAdapter.Disconnect()
        {
            // Clearing the id makes IsDisconnected true and makes the ManagedEntityId getter
            // throw. The internal setter can then assign an id again.
            this.managedEntityId = new long?();
            if (Disconnected != null)
            {
                // Disconnected is raised on the GUI dispatcher, and only when handlers are
                // attached.
                GuiDispatcher.Invoke(() => Disconnected(this, new EventArgs()));
            }
        }

        /// <summary>
        /// Show the CascadeDispose value outside.
        /// </summary>
        bool IInternalManagedEntityAdapter.CascadeDispose { get { return CascadeDispose; } set { CascadeDispose = value; } }
        
        //This flag controls wether or not we want to cascade the Dispose to the adapters in this collection
        private bool CascadeDispose { get; set; }

        /// <summary>
        /// Show the ManagedEntityId value outside.
        /// </summary>
        long IInternalManagedEntityAdapter.ManagedEntityId { get { return this.ManagedEntityId; } }

        /// <summary>
        /// The managed id is not usable in deletable state here
        /// </summary>
        /// <throws><see cref="System.NotSupportedException"/></throws>
        public void DeleteWithManagedReference()
        {
            // This always throws NotSupportedException, as does CanDeleteWithManagedReference.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The managed id is not usable in deletable state here
        /// </summary>
        /// <throws><see cref="System.NotSupportedException"/></throws>
        public bool CanDeleteWithManagedReference { get { throw new NotSupportedException(); } }

        /// <summary>
        /// Will add one sub adapter for every id it finds in the list of managed id's.
        /// </summary>
        /// <param name="children">Ids for managed entities to create adapters for.</param>
        void IInternalCollectionManagedEntityAdapter.SetInitialChildren(IEnumerable<long> children)
        {
            // Children are added in the order given. If one throws, the children added before it
            // stay in the collection.
            foreach (var child in children)
                this.AddChild(child, true);
        }

        /// <summary>
        /// Tries to find the presentationadapter in hierarchy given an entity/adapter id.
        /// </summary>
        /// <typeparam name="T">Exact type of the adapter to find</typeparam>
        /// <param name="id">Managed entity id of the adapter to find</param>
        /// <returns>The adapter found, or the default value if none matched</returns>
        public T Find<T>(long id) where T : IManagedEntityPresentationAdapter
        {
            // A disconnected collection always yields default(T), without searching its children.
            if (IsDisconnected)
                return default(T);
            IManagedEntityPresentationAdapter found = null;
            // The whole tree is walked without stopping early, so if several adapters match, the
            // last one visited is returned. The type must equal T exactly, and disconnected
            // adapters are skipped.
            Visit(x =>
            {
                if (x.GetType().Equals(typeof(T)) && !x.IsDisconnected && x.ManagedEntityId == id)
                {
                    found = x;
                }
            });
            return (T)found;
        }

        /// <summary>
        /// Let a visitor go through all presentationadapters in the hierarchy, depth first.
        /// </summary>
        /// <param name="visitor">Action invoked for each visited adapter</param>
        public void Visit(Action<IManagedEntityPresentationAdapter> visitor)
        {
            // The collection itself is never handed to the visitor; only its children and their
            // subtrees are.
            foreach (var x in this)
            {
                x.Visit(visitor);
            }
        }

        /// <summary>
        /// Adds or removes child adapters for collection changes on the property this collection reflects.
        /// </summary>
        /// <param name="values">Changes reported for the parent entity</param>
        void IInternalManagedEntityAdapter.PushValues(IEnumerable<ChangeParameters> values)
        {
            // Only ChildAdded and ChildRemoved changes for the property this collection mirrors
            // are handled. Value must be an IManagedEntity with a ManagedId, and a ChildAdded for
            // an id already present throws from AddChild.
            foreach (var updateInfo in values.Where(x => x.Property == PropertyOnParent).Where(x => x.Action == ManagedEntityChangedAction.ChildAdded || x.Action == ManagedEntityChangedAction.ChildRemoved))
            {
                if (updateInfo.Action == ManagedEntityChangedAction.ChildAdded)
                {
                    //a newly added ID is sent up here!
                    AddChild(((IManagedEntity)updateInfo.Value).ManagedId.Value);
                }
                else
                {
                    RemoveChild(((IManagedEntity)updateInfo.Value).ManagedId.Value);
                }
            }
        }

        /// <summary>
        /// Get or set wether this instance is initiated with a different name than the actual property being passed back to the system.
        /// </summary>
        string IInternalCollectionManagedEntityAdapter.PropertyOnParent { get { return this.PropertyOnParent; } set { this.PropertyOnParent = value; } }

        /// <summary>
        /// Getter/Setter for keep alive token
        /// </summary>
        KeepAliveToken IInternalManagedEntityAdapter.KeepAliveToken { get { return this.keepAliveToken; } set { this.keepAliveToken = value; } }

        //Handle to release connection to entity when disposed true. 
        private KeepAliveToken keepAliveToken;

        /// <summary>
        /// Give outside access to the KeepAliveToken
        /// </summary>
        public KeepAliveToken KeepAliveToken { get { return this.keepAliveToken; } }

        /// <summary>
        /// Expose GuiDispatcher
        /// </summary>
        IGuiDispatcher IInternalManagedEntityAdapter.GuiDispatcher { get { return this.GuiDispatcher; } set { this.GuiDispatcher = value; } }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public virtual void Dispose()
        {
            // Only children that are still connected are disposed. ToList takes a snapshot, so the
            // live list is not enumerated while children are disposed.
            if (this.CascadeDispose)
            {
                //Dispose the child collection
                foreach (var child in this.Where(x => !x.IsDisconnected).ToList())
                {
                    child.Dispose();
                }
            }

            // The release callback runs on every Dispose, whether or not children were cascaded.
            ReleaseCallback(this, CallbackAction.Release);
        }

        /// <summary>
        /// NOOP
        /// </summary>
        public void Translate()
        {
            //Do nothing for this PresentationAdapter
        }

        /// <summary>
        /// Getter/setter for validator
        /// </summary>
        IValidator IInternalManagedEntityAdapter.Validator { get { return validator; } set { validator = value; } }

        //The validator used to validate new/changed values for the presentationadapter in question.
        private IValidator validator;

        /// <summary>
        /// Getter/setter for AdapterId
        /// </summary>
        long IInternalManagedEntityAdapter.AdapterId { get { return this.adapterId; } set { this.adapterId = value; } }
    }
}

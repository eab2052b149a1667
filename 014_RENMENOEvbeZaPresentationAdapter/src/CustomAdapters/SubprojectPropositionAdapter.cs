/*
 * Wraps a subproject proposition model for the UI. It mirrors the model's layouts into its own
 * list, which is ranked, free of duplicates and capped in size, and it forwards user actions to
 * the project access layer, mostly inside a busy state. Handlers on the model's PropertyChanged
 * and on its current layout collection keep this list and IsCalculating in step, and those updates
 * go through the GUI dispatcher. Added subinstallations are kept newest-first so they can be
 * undone in reverse order. Virtual subprojects are tracked per layout so they can be toggled or
 * all removed. Dispose detaches both handlers before it disposes the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.DesignProposition;
using RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Business.Repositories;

namespace RENMENO.EvbeZa.PresentationAdapter.CustomAdapters
{
    public class SubprojectPropositionAdapter : AbstractChangeNotifying, IDisposable
    {
        #region Member

        /// <summary>
        /// Newest first: AddSubinstallationToSubproject pushes at the front and UndoAdd pops from
        /// the front, so undo is last-in-first-out.
        /// </summary>
        private LinkedList<Subinstallation> _addedSubinstallations = new LinkedList<Subinstallation>();
        private IBusinessFacade _businessAccess;
        private Subproject _subproject;
        private SubprojectProposition _model;
        private IGuiDispatcher _dispatcher;
        private IList<InverterType> _inverters = new List<InverterType>();

        #endregion

        #region Properties

        /// <summary>
        /// The constructor sets a null executor, so every busy-state call below works even when
        /// none is assigned; it must not be set to null.
        /// </summary>
        public IShowAppInWaitStateExecutor BusyOperationExecutor
        {
            private get;
            set;
        }

        /// <summary>
        /// True while at least one subinstallation added through this adapter is still there to
        /// undo; UndoAdd needs this.
        /// </summary>
        public bool CanUndo
        {
            get
            {
                return _addedSubinstallations.Count > 0;
            }
        }

        public IEnumerable<MatrixBuilder> Matrices
        {
            get
            {
                return _model.Matrices;
            }
        }

        /// <summary>
        /// Virtual subprojects keyed by the layout they were built from; Dictionary.Add throws
        /// ArgumentException if AddVirtualSubproject is called twice with the same layout.
        /// </summary>
        Dictionary<SubprojectLayout, Subproject> _addedSubprojects = new Dictionary<SubprojectLayout, Subproject>();

        /// <summary>
        /// View-side copy of the model's layouts, sorted by descending Ranking and held to at most
        /// 30 entries.
        /// </summary>
        public INotifyingList<SubprojectLayout> Layouts { get; private set; }

        public bool IsCalculating { get; private set; }

        #endregion

        #region Construction

        public SubprojectPropositionAdapter(SubprojectProposition model, IBusinessFacade businessAccess, IGuiDispatcher dispatcher)
        {
            BusyOperationExecutor = new NullShowAppInWaitStateExecutor();
            this._businessAccess = businessAccess;
            this._subproject = model.Subproject;
            this._dispatcher = dispatcher;
            this._model = model;
            _model.PropertyChanged += OnModelPropertyChanged;

            Layouts = new NotifyingArrayList<SubprojectLayout>();

            // Must come after Layouts is created, because MonitorLayoutCollection clears that list
            // and refills it.
            MonitorLayoutCollection(_model.Layouts);
        }

        #endregion

        #region Eventhandling

        private INotifyingList<SubprojectLayout> _monitoredLayoutCollection;

        /// <summary>
        /// Moves the collection-change subscription from the old collection to the given one and
        /// rebuilds Layouts from the model's layouts; passing null only unsubscribes and clears.
        /// </summary>
        private void MonitorLayoutCollection(INotifyingList<SubprojectLayout> collection)
        {
            if (_monitoredLayoutCollection != null)
            {
                _monitoredLayoutCollection.CollectionChanged -= OnModelLayoutCollectionChanged;
            }
            _monitoredLayoutCollection = collection;
            Layouts.Clear();
            if (_monitoredLayoutCollection != null)
            {
                foreach (SubprojectLayout layout in _model.Layouts)
                {
                    AddSubprojectLayout(layout);
                }
                _monitoredLayoutCollection.CollectionChanged += OnModelLayoutCollectionChanged;
            }
        }

        #endregion

        #region Operation

        /// <summary>
        /// Applies the inverter configuration to the wrapped subproject in the busy state, records
        /// the new subinstallation for undo and returns its ManagedId as a long.
        /// </summary>
        public long AddSubinstallationToSubproject(IInverterConfiguration element)
        {
            Subinstallation newSubinstallation = BusyOperationExecutor.ExecuteInBusyState(() =>
                _businessAccess.ProjectAccess.ApplySubinstallationLayout(_subproject, element.Configuration));
            _addedSubinstallations.AddFirst(newSubinstallation);
            return (long)newSubinstallation.ManagedId;
        }

        public void ApplySubprojectLayout(SubprojectLayout layout)
        {
            BusyOperationExecutor.ExecuteInBusyState(() => _businessAccess.ProjectAccess.ApplySubprojectLayout(_subproject, layout));
        }

        /// <summary>
        /// Steps in order: clone the subproject, apply the layout to the clone, add the clone as a
        /// virtual subproject, remember it under the layout, then apply suggested cables to each of
        /// its subinstallations.
        /// </summary>
        public void AddVirtualSubproject(SubprojectLayout layout)
        {
            BusyOperationExecutor.ExecuteInBusyState(() =>
                {
                    var clone = _businessAccess.ProjectAccess.GetClonedSubproject(_subproject);
                    _businessAccess.ProjectAccess.ApplySubprojectLayout(clone, layout);
                    _businessAccess.ProjectAccess.AddVirtualSubproject(clone);
                    _addedSubprojects.Add(layout, clone);
                    foreach (var subinstallation in clone.Subinstallations)
                    {
                        _businessAccess.ProjectAccess.ApplySuggestesCablesOnSubinstallationAndTrackers(subinstallation);
                    }
                });
        }

        /// <summary>
        /// A layout that already has a virtual subproject gets it removed; otherwise one is added.
        /// Removal runs outside the busy state, unlike adding.
        /// </summary>
        public void ToggleVirtualSubproject(SubprojectLayout layout)
        {
            Subproject virtualSubproject;
            if (_addedSubprojects.TryGetValue(layout, out virtualSubproject))
            {
                _businessAccess.ProjectAccess.RemoveSubproject(virtualSubproject);
                _addedSubprojects.Remove(layout);
            }
            else
            {
                AddVirtualSubproject(layout);
            }
        }

        /// <summary>
        /// The dictionary is cleared only after the loop, since it cannot be changed while it is
        /// being enumerated.
        /// </summary>
        public void RemoveVirtualSubprojects()
        {
            foreach (var virtualSubproject in _addedSubprojects)
            {
                _businessAccess.ProjectAccess.RemoveSubproject(virtualSubproject.Value);
            }
            _addedSubprojects.Clear();
        }

        /// <summary>
        /// With nothing to undo, First is null and reading Value throws NullReferenceException, so
        /// check CanUndo first.
        /// </summary>
        public void UndoAdd()
        {
            BusyOperationExecutor.ExecuteInBusyState(() =>
                {
                    var lastSubinstallation = _addedSubinstallations.First.Value;
                    _businessAccess.ProjectAccess.RemoveSubinstallation(lastSubinstallation);
                    // Runs only after the project removal returns, so if that removal throws, the
                    // entry stays for another try.
                    _addedSubinstallations.RemoveFirst();
                });
        }

        /// <summary>
        /// Reads all inverter types from the repository at once and gives them to the model through
        /// a delegate, along with the country code and filter settings.
        /// </summary>
        public void LoadInverters(int invCountryCode, IInverterTypeFilterSettings filterSettings)
        {
            IList<InverterType> inverters = _businessAccess.GetRepository<IInverterTypeRepository>().GetInverterTypes();
            _model.LoadInverters(invCountryCode, filterSettings, () => inverters);
        }

        /// <summary>
        /// Uses the current project's WrLandID and its inverter filter settings.
        /// </summary>
        public void LoadInverters()
        {
            Project project = _businessAccess.ProjectAccess.GetProject();
            LoadInverters(project.Country.WrLandID, project.InvFilterSettings);
        }

        /// <summary>
        /// Calls the model's CalculateSubprojectLayoutsAsync; anything it returns is ignored here.
        /// </summary>
        public void CalculateSubprojectLayouts()
        {
            _model.CalculateSubprojectLayoutsAsync();
        }
        #endregion

        #region Helpermethods

        /// <summary>
        /// Equality is judged by SubprojectLayoutComparer. An equal layout already in the list is
        /// replaced only by one that ranks higher, for example existing 5 and incoming 7 replace
        /// it, while incoming 3 is dropped.
        /// </summary>
        private void AddSubprojectLayoutNoDuplicates(SubprojectLayout layout)
        {
            if (Layouts.Contains(layout, new SubprojectLayoutComparer()))
            {
                SubprojectLayout exisitingLayout = Layouts.First(x => new SubprojectLayoutComparer().Equals(x, layout));
                if (exisitingLayout.Ranking < layout.Ranking)
                {
                    Layouts.Remove(exisitingLayout);
                    AddSubprojectLayout(layout);
                }
            }
            else
            {
                AddSubprojectLayout(layout);
            }
        }

        /// <summary>
        /// Keeps Layouts in descending Ranking by inserting before the first lower-ranked entry, or
        /// at the end if there is none. For example, rankings [9,7,4] plus a new 7 gives [9,7,7,4];
        /// equal rankings keep their arrival order.
        /// </summary>
        private void AddSubprojectLayout(SubprojectLayout layout)
        {
            SubprojectLayout lesserValuedLayout = Layouts.FirstOrDefault(x => x.Ranking < layout.Ranking);
            int position = Layouts.Count;
            if (lesserValuedLayout != null)
            {
                position = Layouts.IndexOf(lesserValuedLayout);
            }
            Layouts.Insert(position, layout);
            // When a 31st item arrives, index 30 is removed; this is the lowest-ranked entry and
            // can be the layout just inserted.
            const int mostLayouts = 30;
            if (Layouts.Count > mostLayouts)
            {
                Layouts.RemoveAt(mostLayouts);
            }
        }

        /// <summary>
        /// Matches by the list's own equality, not by SubprojectLayoutComparer.
        /// </summary>
        private void RemoveSubprojectLayout(SubprojectLayout layout)
        {
            if (Layouts.Contains(layout))
            {
                Layouts.Remove(layout);
            }
        }

        #endregion

        #region Eventhandling

        /// <summary>
        /// A replaced Layouts collection is monitored again. IsCalculating is copied through the
        /// dispatcher and then announced to listeners.
        /// </summary>
        private void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Layouts":
                    {
                        MonitorLayoutCollection(_model.Layouts);
                        break;
                    }
                case "IsCalculating":
                    {
                        _dispatcher.Invoke(() =>
                                IsCalculating = _model.IsCalculating);
                        OnPropertyChanged(() => IsCalculating);
                        break;
                    }
            }
        }

        /// <summary>
        /// Removals are handled before additions, and each item is dispatched on its own.
        /// </summary>
        private void OnModelLayoutCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (SubprojectLayout item in e.OldItems)
                {
                    _dispatcher.Invoke(() => RemoveSubprojectLayout(item));
                }
            }
            if (e.NewItems != null)
            {
                foreach (SubprojectLayout item in e.NewItems)
                {
                    // Goes through the duplicate check, so an equal layout with a lower rank
                    // cannot push out a better one.
                    _dispatcher.Invoke(() => AddSubprojectLayoutNoDuplicates(item));
                }
            }
            // Reset carries no item lists, so the whole view is cleared and refilled from the
            // model's remaining layouts through the dispatcher.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                // Copied to a list before dispatching, so the dispatched work walks a fixed
                // snapshot.
                List<SubprojectLayout> remaining = _model.Layouts.ToList();
                _dispatcher.Invoke(() =>
                    {
                        Layouts.Clear();
                        foreach (SubprojectLayout layout in remaining)
                        {
                            AddSubprojectLayoutNoDuplicates(layout);
                        }
                    });
            }
        }

        #endregion

        /// <summary>
        /// MonitorLayoutCollection(null) drops the collection handler and clears Layouts before the
        /// model is disposed.
        /// </summary>
        public void Dispose()
        {
            _model.PropertyChanged -= OnModelPropertyChanged;
            MonitorLayoutCollection(null);
            _model.Dispose();
        }

    }
}

/*
 * Watches a subproject view model and its underlying subproject. It raises StateChanged whenever
 * the state derived from the generators and subinstallations differs from the state the view model
 * holds. The constructor subscribes to the view model, to both collections and to every generator
 * already present, and generator collection events add or remove the per-generator subscriptions
 * as items come and go. Every trigger leads to HandleModelChanged, which recomputes the state and
 * compares it. Dispose detaches the collection and generator handlers.
 */
namespace BraveVex.Workbench.StateObservers
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using RENMENO.EvbeZa.Common;
    using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
    using BraveVex.Workbench.ProjectComponents;

    public class SubprojectStateObserver : IDisposable
    {
        public event Action<SubprojectViewState> StateChanged;

        private SubprojectItem observedViewModel;

        private SubprojectPresentationAdapter subproject;

        public SubprojectStateObserver(SubprojectItem targetModel)
        {
            this.observedViewModel = targetModel;
            this.observedViewModel.PropertyChanged += new PropertyChangedEventHandler(OnObservedViewModelPropertyChanged);

            // The model is read only once, here; if the view model later points to another
            // subproject, this observer keeps watching the first one.
            this.subproject = observedViewModel.Model;

            this.RegisterTriggers();
        }

        private void RegisterTriggers()
        {
            this.subproject.Generators.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnGeneratorsCollectionChanged);
            this.subproject.Subinstallations.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnSubinstallationsCollectionChanged);

            // Generators that already exist need their own handlers, because the collection event
            // reports only later additions and removals.
            this.subproject.Generators.Iter(x => this.RegisterGenerator(x));
        }

        private void UnregisterTriggers()
        {
            this.subproject.Generators.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnGeneratorsCollectionChanged);
            this.subproject.Subinstallations.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnSubinstallationsCollectionChanged);

            this.subproject.Generators.Iter(x => this.UnregisterGenerator(x));
        }

        private void OnGeneratorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {                
                // New generators are subscribed and removed ones unsubscribed before the state is
                // recomputed. That way later IsConfigured changes on added items are seen, and
                // removed items stop triggering.
                e.NewItems.Cast<GeneratorPresentationAdapter>().Iter(x => this.RegisterGenerator(x));
            }
            if (e.OldItems != null)
            {
                e.OldItems.Cast<GeneratorPresentationAdapter>().Iter(x => this.UnregisterGenerator(x));
            }
            this.HandleModelChanged();
        }

        private void RegisterGenerator(GeneratorPresentationAdapter gen)
        {
            gen.PropertyChanged += new PropertyChangedEventHandler(OnGeneratorPropertyChanged);
        }

        private void UnregisterGenerator(GeneratorPresentationAdapter gen)
        {
            gen.PropertyChanged -= new PropertyChangedEventHandler(OnGeneratorPropertyChanged);
        }

        private void OnObservedViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedSubinstallation")
            {
                this.HandleModelChanged();
            }
        }

        private void OnGeneratorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsConfigured")
            {
                this.HandleModelChanged();
            }
        }

        private void OnSubinstallationsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {            
            this.HandleModelChanged();
        }

        /// <summary>
        /// The constructor raises nothing, so a caller can use this method after subscribing to get
        /// an initial StateChanged when the held state is out of date.
        /// </summary>
        public void ForceCheck()
        {
            this.HandleModelChanged();
        }

        private void HandleModelChanged()
        {
            SubprojectViewState newState = this.GetCurrentState();
            // The event carries the new state, but this method does not store it. A subscriber
            // must update SubprojectState, or every later trigger raises the event again.
            if (this.observedViewModel.SubprojectState != newState)
            {
                if (this.StateChanged != null)
                {
                    this.StateChanged(newState);
                }
            }
        }

        /// <summary>
        /// Example: two generators, one of them configured, and no subinstallations give TP2.
        /// Adding any subinstallation gives TP3, whatever the generators are. No configured
        /// generator and no subinstallations give TP1.
        /// </summary>
        private SubprojectViewState GetCurrentState()
        {
            if (!this.HasValidGenerators() && !this.HasValidSubinstallations())
            {
                return SubprojectViewState.TP1;
            }
            else if (this.HasValidGenerators() && !this.HasValidSubinstallations())
            {
                return SubprojectViewState.TP2;
            }
            else if (this.HasValidSubinstallations())
            {
                return SubprojectViewState.TP3;
            }

            return SubprojectViewState.TP1;
        }

        private bool HasValidGenerators()
        {
            return this.subproject.Generators.Where(x => x.IsConfigured).Count() != 0;
        }

        private bool HasValidSubinstallations()
        {
            // Only the count matters here, so changes inside a subinstallation never change the
            // state.
            return this.subproject.Subinstallations.Count != 0;
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.UnregisterTriggers();
        }

        #endregion
    }
}

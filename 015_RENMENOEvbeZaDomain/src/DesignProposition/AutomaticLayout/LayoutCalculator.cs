/*
 * Searches inverter configurations for the configured generators of one subproject, either
 * synchronously or on several background threads. The constructor gathers generator, Qyp and
 * sibling subinstallation data into a ConfigurationsBuilder. Each run fills a queue of inverter
 * types in descending nominal AC power, and every worker dequeues one type at a time and asks the
 * builder for proposals until the queue is empty. Proposals arrive through the builder's
 * ConfigurationFound event and enter Results without duplicates. Three lock objects separately
 * guard the thread list, the queue and Results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.QuickYieldPrognosis;

namespace RENMENO.EvbeZa.Domain.DesignProposition.AutomaticLayout
{
    /// <summary>
    /// Calculates all possible/compulsary inverter configurations to connect to a set 
    /// of generators of a given subproject.
    /// </summary>
    public class LayoutCalculator
    {
        /// <summary>
        /// Contains a function that provides a list of inverters to be used in this calculator.
        /// They are sorted by power in a descending manner.
        /// </summary>
        private Func<IEnumerable<InverterType>> _fnGetInverters;


        private ConfigurationsBuilder _builder;
        private ILayoutConfiguration _config;
        private Subproject _subproject;
        private List<Thread> _activeThreads;

        /// <summary>
        /// Shared work source for all worker threads, only accessed under _sourceSyncRoot.
        /// </summary>
        private Queue<InverterType> _inverterQueue;

        public NotifyingArrayList<SubprojectLayout> Results { get; private set; }

        /// <summary>
        /// Decides whether two layouts count as the same, so Results keeps only one of each.
        /// </summary>
        private static IEqualityComparer<SubprojectLayout> comparer = new LayoutComparer();

        public event EventHandler CalculationFinished;

        /// <summary>
        /// _internalSyncRoot guards _activeThreads, _sourceSyncRoot the inverter queue and
        /// _targetSyncRoot the Results list.
        /// </summary>
        private object _internalSyncRoot = new object();
        private object _sourceSyncRoot = new object();
        private object _targetSyncRoot = new object();

        public LayoutCalculator(Subproject subproject, Func<IEnumerable<InverterType>> fnGetInverters, ILayoutConfiguration config)
        {
            this.Results = new NotifyingArrayList<SubprojectLayout>();
            this._inverterQueue = new Queue<InverterType>();
            this._config = config;
            this._subproject = subproject;
            // The wrapper calls the given function again on every use and sorts by PInvACnom, so
            // queued work starts with the largest inverters.
            this._fnGetInverters = new Func<IEnumerable<InverterType>>(() => fnGetInverters().OrderByDescending(x => x.PInvACnom));

            // Other non-virtual subprojects of the same parent contribute their subinstallations,
            // and this subproject itself is excluded.
            var projectValues = new ValuesProvider()
            {
                Generators = this._subproject.Generators.Where(x => x.IsConfigured).ToArray(),
                GeneratorValues = this._subproject.Generators.Where(x => x.IsConfigured).Select(x => x.Qyp).ToArray(),
                Subinstallations = this._subproject.Parent.Subprojects.Where(x => !x.IsVirtual && x != subproject).SelectMany(x => x.Subinstallations).ToArray(),
                Config = config
            };


            // Qyp prerequisites are computed once here, before any builder run, using the
            // configured intervals.
            foreach (var gval in projectValues.GeneratorValues)
            {
                gval.CalculatePrerequisites(config.QypIntervals);
            }


            this._builder = new ConfigurationsBuilder(projectValues);
            this._activeThreads = new List<Thread>();
        }

        public IList<SubprojectLayout> GetConfigurations()
        {
            Results.Clear();
            // The inverter list is fetched twice per run, once for the builder and once for the
            // queue.
            this._builder.Initialize(this._fnGetInverters());
            this._builder.ConfigurationFound += new EventHandler<SubprojectLayoutEventArgs>(OnConfigurationFound);

            foreach (InverterType inverter in this._fnGetInverters())
            {
                this._inverterQueue.Enqueue(inverter);
            }

            // Runs on the calling thread, which deregisters and raises CalculationFinished only if
            // that thread is a background thread.
            this.BuildConfigurations();

            this._builder.ConfigurationFound -= new EventHandler<SubprojectLayoutEventArgs>(OnConfigurationFound);

            return this.Results;
        }

        public void CalculateAsync()
        {
            Results.Clear();

            this._builder.Initialize(this._fnGetInverters());
            this._builder.ConfigurationFound += new EventHandler<SubprojectLayoutEventArgs>(OnConfigurationFound);

            foreach (InverterType inverter in this._fnGetInverters())
            {
                this._inverterQueue.Enqueue(inverter);
            }

            // With a configured maximum of zero, no thread is created and nothing is calculated.
            for (int i = 0; i < this._config.MaximumNumberOfCalculationThreads; i++)
            {
                this.InitializeThread(new ThreadStart(this.BuildConfigurations));
            }

            // Starting the threads under the list lock keeps a worker that finishes early from
            // removing itself while the list is still being enumerated.
            lock (this._internalSyncRoot)
            {
                foreach (Thread thread in this._activeThreads)
                {
                    thread.Start();
                }
            }
        }

        public void CancelAsync()
        {
            lock (this._internalSyncRoot)
            {
                foreach (Thread thread in this._activeThreads)
                {
                    // Each worker is aborted and then waited for before the queue and the thread
                    // list are emptied.
                    thread.Abort();
                    thread.Join();
                }

                this._inverterQueue.Clear();
                this._activeThreads.Clear();

                // Raised here directly, because aborted workers rethrow the abort and never reach
                // DeregisterThread.
                this.OnCalculationFinished();
            }
        }

        private void BuildConfigurations()
        {
            // Obtain module counts of all configured generators of the subproject.
            var requestedModuleCounts = this._subproject.Generators.Where(x => x.IsConfigured)
                                                                   .Select(x => x.ModuleCount.Value)
                                                                   .ToArray();

            InverterType inverterType = GetNextInverterType();
            while (inverterType != null)
            {
                // A failure for one inverter type only skips that type, while the abort exception
                // is rethrown so cancellation still ends the thread.
                try
                {
                    this._builder.CalculateProposals(inverterType, requestedModuleCounts);
                    inverterType = GetNextInverterType();
                }
                catch (ThreadAbortException) { throw; }
                catch (Exception) { inverterType = GetNextInverterType(); }
            }

            if (Thread.CurrentThread.IsBackground)
            {
                this.DeregisterThread(Thread.CurrentThread);
            }
        }

        /// <summary>
        /// Returns null once the queue is empty, which ends the worker loop.
        /// </summary>
        private InverterType GetNextInverterType()
        {
            InverterType nextInverter = null;

            lock (this._sourceSyncRoot)
            {
                if (this._inverterQueue.Count > 0)
                {
                    nextInverter = _inverterQueue.Dequeue();
                }
            }

            return nextInverter;
        }

        /// <summary>
        /// Initializes the given ThreadStart delegate. Moreover, the resulting thread will be
        /// a background thread and will be added to a list of active threads.
        /// </summary>
        /// <param name="action">The acltual work to be done by the created thread.</param>
        private void InitializeThread(ThreadStart action)
        {
            Thread thread = new Thread(action);
            // Background threads do not keep the process alive.
            thread.Priority = ThreadPriority.Lowest;
            thread.IsBackground = true;

            lock (this._internalSyncRoot)
            {
                this._activeThreads.Add(thread);
            }
        }

        private void DeregisterThread(Thread thread)
        {
            lock (this._internalSyncRoot)
            {
                this._activeThreads.Remove(thread);

                // The last worker to leave raises CalculationFinished, so it fires once per
                // asynchronous run.
                if (this._activeThreads.Count == 0)
                {
                    this.OnCalculationFinished();
                }
            }
        }

        private void OnConfigurationFound(object sender, SubprojectLayoutEventArgs e)
        {
            lock (this._targetSyncRoot)
            {
                // Layouts the comparer sees as equal are dropped, and the lock makes check and add
                // one step for workers that report concurrently.
                if (!Results.Contains(e.Configuration, comparer))
                {
                    Results.Add(e.Configuration);
                }
            }
        }

        protected void OnCalculationFinished()
        {
            // Unsubscribing here stops late proposals from reaching Results after the run ends.
            this._builder.ConfigurationFound -= new EventHandler<SubprojectLayoutEventArgs>(OnConfigurationFound);

            if (this.CalculationFinished != null)
            {
                this.CalculationFinished(this, new EventArgs());
            }
        }
    }
}

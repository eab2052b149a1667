/*
 * Base for wait-state indicators whose subclasses supply ShowIndicator and HideIndicator; a static
 * nesting count makes these run only on the first Start and the last Stop across all instances.
 * ExecuteInBusyState brackets a delegate with Start and Stop, and an explicit Dispose stops the
 * instance.
 */
using System;
using System.Windows;

using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter;

namespace BraveVex.ApplicationState
{
    public abstract class AbstractStateIndicator : IApplicationStateIndicator, IShowAppInWaitStateExecutor, IDisposable
    {
        /// <summary>
        /// Static, so one count is shared by every instance of every subclass.
        /// </summary>
        private static int nestingLevel = 0;
        private bool isRunning = false;

        protected abstract void ShowIndicator();
        protected abstract void HideIndicator();
        
        public void Start()
        {
            // A repeated Start on an already running instance is ignored, so it never raises the
            // shared count twice.
            if (!isRunning)
            {
                if (nestingLevel == 0)
                {
                    ShowIndicator();
                }

                isRunning = true;
                nestingLevel++;
            }
        }

        public void Stop()
        {
            if (isRunning)
            {
                // With two running instances, the first Stop only lowers the count from 2 to 1;
                // the second Stop hides the indicator.
                if (nestingLevel == 1)
                {
                    HideIndicator();
                }

                isRunning = false;
                nestingLevel--;
            }
        }

        ~AbstractStateIndicator()
        {
            Dispose(false);
        }

        /// <summary>
        /// The finalizer passes false, so Stop runs only through an explicit Dispose.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                Stop();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Ensure indicator is no more visible after disposal.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion

        #region IShowAppInWaitStateExecutor implementation

        /// <summary>
        /// Shows the wait state, executes the passed anonymous method and
        /// hides the wait state.
        /// </summary> 
        public void ExecuteInBusyState(System.Action action)
        {
            Start();
            try
            {
                action();
            }
            finally
            {
                Stop();
            }
        }

        public T ExecuteInBusyState<T>(Func<T> action)
        {
            Start();
            try
            {
                return action();
            }
            finally
            {
                Stop();
            }
        }

        #endregion
    }
}

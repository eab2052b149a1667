using RENMENO.EvbeZa.PresentationAdapter;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using System.Windows.Threading;
using System;

namespace BraveVex
{
    /// <summary>
    /// A dispatcher guaranteeing that actions are executed in the main GUI thread.
    /// </summary>
    internal class WpfDispatcher : IGuiDispatcher
    {
        private Dispatcher dispatcher;

        public WpfDispatcher(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public void Invoke(Action dispatchMe)
        {
            // Invoke is synchronous: the caller blocks until the action has run on the
            // dispatcher's thread.
            dispatcher.Invoke(dispatchMe, new object[0]);
        }
    }
    /// <summary>
    /// A dummy dispatcher that immediately executes the method.
    /// </summary>
    internal class WpfNullDispatcher : IGuiDispatcher
    {
        private Dispatcher dispatcher;

        public WpfNullDispatcher(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public void Invoke(Action dispatchMe)
        {
            // The action runs on the calling thread; the stored dispatcher is never used.
            dispatchMe();
        }
    }
}

/*
 * Runs each action directly on the calling thread with no busy-state handling, returning its
 * result unchanged.
 */
using System;

namespace RENMENO.EvbeZa.PresentationAdapter
{
	class NullShowAppInWaitStateExecutor : IShowAppInWaitStateExecutor
	{
		public void ExecuteInBusyState(Action action)
		{
			action();
		}

		public T ExecuteInBusyState<T>(Func<T> action)
		{
			return action();
		}
	}
}

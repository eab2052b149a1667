/*
 * Runs an action, or a function whose result it returns, in busy state.
 */
using System;

namespace RENMENO.EvbeZa.PresentationAdapter
{
	public interface IShowAppInWaitStateExecutor
	{
		void ExecuteInBusyState(Action action);
		T ExecuteInBusyState<T>(Func<T> action);
	}
}

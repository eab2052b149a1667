using System;

namespace RENMENO.EvbeZa.PresentationAdapter
{
	/// <summary>
	/// Wraps a Control.Invoke(Action) method. As a toolkit-independent interface, it does not provide advanced return types.
	/// </summary>
	public interface IGuiDispatcher
	{
		/// <summary>
		/// Invokes the specified action synchronously.
		/// Blocking call, no return value.
		/// </summary>
		void Invoke(Action syncAction);
	}
}

using System;
using System.Windows.Input;

namespace RENMENO.EvbeZa.WpfCommon.Commands
{
	/// <summary>
	/// Responsible for handling ICommands.
	/// </summary>
	public interface ICommandHandler
	{
		/// <summary>
		/// Registers the specified command.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="executed">The executed.</param>
		void Register(ICommand command, Action executed);

		/// <summary>
		/// Command executions
		/// </summary>
		/// <typeparam name="T">Type of the execution.</typeparam>
		/// <param name="command">Command to execute.</param>
		/// <param name="executed">Method crud.</param>
		void Register<T>(ICommand command, Action<T> executed);

		/// <summary>
		/// Command executions
		/// </summary>
		/// <param name="command">Command to execute.</param>
		/// <param name="canExecute">Method to determine if an object may execute.</param>
		/// <param name="executed">Method to be executed.</param>
		void Register(ICommand command, Func<bool> canExecute, Action executed);

		/// <summary>
		/// Command executions
		/// </summary>
		/// <typeparam name="T">Type of the execution.</typeparam>
		/// <param name="command">Command to execute.</param>
		/// <param name="canExecute">Method to determine if an object may execute.</param>
		/// <param name="executed">Method to be executed.</param>
		void Register<T>(ICommand command, Predicate<T> canExecute, Action<T> executed);

		/// <summary>
		/// Removes all the registered command handlers and command bindings.
		/// </summary>
		void Reset();
	}
}

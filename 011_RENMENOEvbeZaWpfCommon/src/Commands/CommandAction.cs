using System;
using System.Windows.Input;

namespace RENMENO.EvbeZa.WpfCommon.Commands
{
	/// <summary>
	/// Provides an ICommand output of a method action.
	/// </summary>
	public class CommandAction : ICommand, ICommandAction
	{
		private Func<bool> canExecute;

		private Action executed;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandAction"/> class with a command method action.
		/// </summary>
		/// <param name="execute">The method action to execute.</param>
		public CommandAction(Action execute)
			: this(() => true, execute)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandAction"/> class with a predicate method to determine if the command can execute and a command method action.
		/// </summary>
		/// <param name="canExecute">The predicate method to determine if the command can execute.</param>
		/// <param name="execute">The method action to execute.</param>
		public CommandAction(Func<bool> canExecute, Action execute)
		{
			this.canExecute = canExecute;
			this.executed = execute;
		}

		/// <summary>
		/// Defines the method that determines whether the command can execute in its current state.
		/// </summary>
		/// <param name="parameter">This parameter is not used but is required for the interface method. Can be null.</param>
		public bool CanExecute(object parameter)
		{
			// The parameter is ignored, so a command parameter from the view never reaches the
			// action.
			return canExecute();
		}

		/// <summary>
		/// Defines the method to be called when the command is invoked.
		/// </summary>
		/// <param name="parameter">This parameter is not used but is required for the interface method. Can be null.</param>
		public void Execute(object parameter)
		{
			executed();
		}

		/// <summary>
		/// Occurs when changes occur that affect whether or not the command should execute.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			// Forwarding to CommandManager.RequerySuggested makes WPF requery CanExecute on input
			// and focus changes, so no manual change notification is needed.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}
	}
}

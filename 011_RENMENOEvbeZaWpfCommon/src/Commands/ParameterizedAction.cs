using System;
using System.Windows.Input;

namespace RENMENO.EvbeZa.WpfCommon.Commands
{
	/// <summary>
	/// Provides an ICommand output of a method action with a method argument
	/// </summary>
	/// <typeparam name="T">The type of the method argument.</typeparam>
	public class ParameterizedAction<T> : ICommand, ICommandAction
	{
		private Predicate<T> canExecute;

		private Action<T> executed;

		/// <summary>
		/// Initializes a new instance of the <see cref="ParameterizedAction{T}"/> class with a command method action with parameter.
		/// </summary>
		/// <param name="execute">The method action to execute.</param>
		public ParameterizedAction(Action<T> execute)
			: this(x => true, execute)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ParameterizedAction{T}"/> class with a predicate method with parameter to determine if the command can execute and a command method action.
		/// </summary>
		/// <param name="canExecute">The predicate method to determine if the command can execute.</param>
		/// <param name="execute">The method action to execute.</param>
		public ParameterizedAction(Predicate<T> canExecute, Action<T> execute)
		{
			this.canExecute = canExecute;
			this.executed = execute;
		}

		/// <summary>
		/// Defines the method that determines whether the command can execute in its current state.
		/// </summary>
		/// <param name="parameter">The parameter of type T that is used to determine whether or not the command can execute.</param>
		public bool CanExecute(object parameter)
		{
			// A null parameter fails the type test for reference types, so CanExecute is false and
			// the predicate is never called with null.
			return parameter is T && canExecute((T)parameter);
		}

		/// <summary>
		/// Defines the method to be called when the command is invoked.
		/// </summary>
		/// <param name="parameter">Parameter of type T that is used as argument for the method to be executed.</param>
		public void Execute(object parameter)
		{
			// The cast is unchecked here; a parameter of the wrong type throws
			// InvalidCastException when CanExecute was skipped.
			executed((T)parameter);
		}

		/// <summary>
		/// Occurs when changes occur that affect whether or not the command should execute.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}
	}
}

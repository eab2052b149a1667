namespace RENMENO.EvbeZa.WpfCommon.Commands
{
	/// <summary>
	/// Dedicated command that can return an ICommand interface object
	/// </summary>
	public interface ICommandAction
	{
		/// <summary>
		/// Defines the method that determines whether the command can execute in its current state.
		/// </summary>
		/// <param name="parameter">This parameter is not used but is required for the interface method. Can be null.</param>
		/// <returns>A bool that indicates whether the command can execute.</returns>
		bool CanExecute(object parameter);

		/// <summary>
		/// Defines the method to be called when the command is invoked.
		/// </summary>
		/// <param name="parameter">This parameter is not used but is required for the interface method. Can be null.</param>
		void Execute(object parameter);
	}
}

using System;

namespace RENMENO.EvbeZa.WpfCommon
{
	/// <summary>
	/// Provides information about the <see cref="WindowManager.WindowClosed"/> event.
	/// </summary>
	public class WindowEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the stored <see cref="WindowPosition"/>, that was last set by the closing window.
		/// </summary>
		public WindowPosition Position { get; private set; }

		/// <summary>
		/// Gets the view model that was set on the closed window.
		/// </summary>
		public object ViewModel { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="WindowEventArgs"/> class.
		/// </summary>
		/// <param name="position">The stored <see cref="WindowPosition"/> that was last set by the closing window.</param>
		/// <param name="viewModel">The view model that was set on the closed window.</param>
		public WindowEventArgs(WindowPosition position, object viewModel)
		{
			// Both values are captured by the manager just after the window closed, so the
			// position reflects the final size and location the user left it at.
			Position = position;
			ViewModel = viewModel;
		}
	}
}

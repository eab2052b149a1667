using System;
using System.Windows;

namespace RENMENO.EvbeZa.WpfCommon
{
	/// <summary>
	/// Delegate for window events.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">An <see cref="WindowEventArgs"/> event context.</param>
	public delegate void WindowEventHandler(object sender, WindowEventArgs e);

	/// <summary>
	/// Provides in worker methods that create and show windows.
	/// </summary>
	public interface IWindowManager
	{
		/// <summary>
		/// Gets or sets a reference to the main window by which the new windows are owned (only when no window has the focus).
		/// </summary>
		Window MainWindow { get; set; }

		/// <summary>
		/// Gets or sets the template used for creating new windows.
		/// </summary>
		Type Template { get; set; }

		/// <summary>
		/// Occurs when a managed window is closed.
		/// </summary>
		event WindowEventHandler WindowClosed;

		/// <summary>
		/// Shows a dialog window.
		/// </summary>
		/// <param name="viewModel">The data context for the view.</param>
		/// <param name="canResize">Show resize button or not.</param>
		void ShowDialog(object viewModel, bool canResize = false);

		/// <summary>
		/// Shows a window.
		/// </summary>
		/// <param name="viewModel">The data context for the view.</param>
		/// <param name="position">The opening position of the window.</param>
		void ShowWindow(object viewModel, WindowPosition position = null);

		/// <summary>
		/// Closes the window.
		/// </summary>
		/// <param name="viewModel">The data context of the view.</param>
		void Close(object viewModel);
	}
}

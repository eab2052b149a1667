using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace RENMENO.EvbeZa.WpfCommon
{
	/// <summary>
	/// Provides in worker methods that create and show windows.
	/// </summary>
	public sealed class WindowManager : IWindowManager
	{
		/// <summary>
		/// List of windows that are managed by the <see cref="WindowManager"/>.
		/// </summary>
		private List<Window> _managedWindows;

		/// <summary>
		/// The window that currently has the focus.
		/// </summary>
		private Window _focussedWindow;

		#region Events
		/// <summary>
		/// Occurs when a managed window is closed.
		/// </summary>
		public event WindowEventHandler WindowClosed;
		#endregion
		#region Properties
		/// Gets or sets a reference to the main window by which the new windows are owned (only when no window has the focus).
		public Window MainWindow { get; set; }

		/// Gets or sets the template used for creating new windows.
		public System.Type Template { get; set; }

		// Singleton instance.
		private static WindowManager _instance;

		/// <summary>
		/// Gets the singleton WindowService object.
		/// </summary>
		public static WindowManager Instance
		{
			// Lazy creation without locking; it is meant for the UI thread only.
			get
			{
				if (_instance == null)
				{
					_instance = new WindowManager();
				}
				return _instance;
			}
		}
		#endregion
		#region Constructors
		/// <summary>
		/// Prevents a default instance of the <see cref="WindowManager"/> class from being created.
		/// </summary>
		private WindowManager()
		{
			_managedWindows = new List<Window>();
			// Plain Window is the default; Template must be a Window subtype with a public
			// parameterless constructor.
			this.Template = typeof(Window);
		}
		#endregion
		#region Methods
		/// <summary>
		/// Shows a dialog window.
		/// </summary>
		/// <param name="viewModel">The data context for the view.</param>
		/// <param name="canResize">Show resize button or not.</param>
		public void ShowDialog(object viewModel, bool canResize)
		{
			var window = CreateManagedWindow();
			// Shows the busy cursor until the window's Loaded handler clears it.
			Mouse.OverrideCursor = Cursors.AppStarting;

			// Configure view appearance
			window.WindowStyle = WindowStyle.SingleBorderWindow;
			// Set before SetWindowResizeMode, which turns sizing back to Manual for resizable
			// dialogs.
			window.SizeToContent = SizeToContent.WidthAndHeight;
			SetWindowResizeMode(window, canResize);
			// The view model becomes the Content, so a data template picks the view; Close later
			// matches windows by this reference.
			window.Content = viewModel;

			// Blocks until the dialog closes.
			window.ShowDialog();
		}

		/// <summary>
		/// Shows a window.
		/// </summary>
		/// <param name="viewModel">The data context for the view.</param>
		/// <param name="position">The opening position of the window.</param>
		public void ShowWindow(object viewModel, WindowPosition position)
		{
			var window = CreateManagedWindow();

			// Configure view appearance
			window.WindowStyle = WindowStyle.ToolWindow;
			SetWindowStartupPosition(window, position);
			window.ResizeMode = ResizeMode.CanResize;
			window.Content = viewModel;
			window.Show();

			// If opened during a mouse press, the user keeps dragging the new tool window.
			// DragMove needs the left button down.
			if (Mouse.LeftButton == MouseButtonState.Pressed)
			{
				window.DragMove();
			}
		}

		/// <summary>
		/// Closes the window.
		/// </summary>
		/// <param name="viewModel">The data context of the view.</param>
		public void Close(object viewModel)
		{
			// Copied to a list first because each Close removes the window from _managedWindows
			// through OnWindowClosed.
			var windows = _managedWindows.Where(x => x.Content == viewModel).ToList();

			foreach (var window in windows)
			{
				window.Close();
			}
		}

		#region Private Methods
		private Window CreateManagedWindow()
		{
			var window = GetTemplate();

			// Owner is chosen before showing, so new windows stay above the focused window or the
			// main window.
			SetWindowOwner(window);

			// Configure window for manager.
			window.ShowInTaskbar = false;
			// Handlers hold the window in the manager until Closed unregisters them.
			RegisterWindowEvents(window);

			// Store window.
			_managedWindows.Add(window);

			return window;
		}

		/// <summary>
		/// Gets the template based on the template property.
		/// </summary>
		/// <returns>The template view.</returns>
		private Window GetTemplate()
		{
			return (Window)System.Activator.CreateInstance(Template);
		}

		/// <summary>
		/// Sets the owner of a window.
		/// </summary>
		/// <param name="window">The window to set.</param>
		private void SetWindowOwner(Window window)
		{
			if (_focussedWindow != null)
			{
				// Focus tracking comes only from managed windows' focus events, so the main window
				// itself never becomes the focused owner.
				window.Owner = _focussedWindow;
			}
			else
			{
				window.Owner = this.MainWindow;
			}
		}

		/// <summary>
		/// Registers the window events.
		/// </summary>
		/// <param name="window">The window.</param>
		private void RegisterWindowEvents(Window window)
		{
			window.Loaded += OnWindowOpened;
			window.GotFocus += OnWindowGotFocus;
			window.LostFocus += OnWindowLostFocus;
			window.Closed += OnWindowClosed;
		}

		/// <summary>
		/// Unregisters the window events.
		/// </summary>
		/// <param name="window">The window.</param>
		private void UnregisterWindowEvents(Window window)
		{
			window.Loaded -= OnWindowOpened;
			window.GotFocus -= OnWindowGotFocus;
			window.LostFocus -= OnWindowLostFocus;
			window.Closed -= OnWindowClosed;
		}

		/// <summary>
		/// Sets the windows startup position.
		/// </summary>
		/// <param name="window">The window.</param>
		/// <param name="position">The position.</param>
		private void SetWindowStartupPosition(Window window, WindowPosition position)
		{
			if (position != null)
			{
				// Set the specified position for the window.
				window.WindowStartupLocation = WindowStartupLocation.Manual;
				// Manual startup location is required, otherwise WPF ignores Left and Top.
				window.SetPosition(position);
			}
			else
			{
				// Start the window in its default location.
				window.SizeToContent = SizeToContent.WidthAndHeight;
			}
		}

		/// <summary>
		/// Sets the windows resize mode.
		/// </summary>
		/// <param name="window">The window.</param>
		/// <param name="canResize">if set to <c>true</c> [can resize].</param>
		private void SetWindowResizeMode(Window window, bool canResize)
		{
			if (canResize)
			{
				// Manual sizing lets the user's resize hold instead of snapping back to content
				// size.
				window.ResizeMode = ResizeMode.CanResizeWithGrip;
				window.SizeToContent = SizeToContent.Manual;
			}
			else
			{
				window.ResizeMode = ResizeMode.NoResize;
			}
		}
		#endregion
		#region EventHandlers
		/// <summary>
		/// Occurs when a window is opened.
		/// </summary>
		/// <param name="sender">The sender window.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void OnWindowOpened(object sender, System.EventArgs e)
		{
			Mouse.OverrideCursor = null;
		}

		/// <summary>
		/// Occurs when a <see cref="Window"/> receives focus.
		/// </summary>
		/// <param name="sender">The window that gets the focus.</param>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		private void OnWindowGotFocus(object sender, System.EventArgs e)
		{
			var window = (Window)sender;
			_focussedWindow = window;
		}

		/// <summary>
		/// Occurs when a <see cref="Window"/> loses focus.
		/// </summary>
		/// <param name="sender">The window that gets the focus.</param>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		private void OnWindowLostFocus(object sender, System.EventArgs e)
		{
			// Cleared on any lost focus, so owners fall back to MainWindow until another managed
			// window gets focus.
			_focussedWindow = null;
		}

		/// <summary>
		/// Occurs when a window is closed.
		/// </summary>
		/// <param name="sender">The sender window.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void OnWindowClosed(object sender, System.EventArgs e)
		{
			var window = (Window)sender;
			// Read before cleanup so the event can still report the view model.
			var viewModel = window.Content;

			// Dispose of bindings
			UnregisterWindowEvents(window);

			// Remove from list of opened windows.
			_managedWindows.Remove(window);

			// Dereference window from focus.
			if (_focussedWindow == window)
			{
				// Focus goes to the owner, which may be MainWindow or null.
				_focussedWindow = window.Owner;
			}

			// Check if event handler is set.
			if (WindowClosed != null)
			{
				// The position is read after closing, from the window's last size and location.
				var position = new WindowPosition(window);
				var args = new WindowEventArgs(position, viewModel);

				WindowClosed(sender, args);
			}
		}
		#endregion
		#endregion
	}
}

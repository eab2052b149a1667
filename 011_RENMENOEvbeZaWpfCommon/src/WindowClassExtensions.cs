using System.Windows;

namespace RENMENO.EvbeZa.WpfCommon
{
	/// <summary>
	/// Provides extensions to the <see cref="Window"/> class.
	/// </summary>
	public static class WindowClassExtensions
	{
		/// <summary>
		/// Sets the width, height, left and top position of the current <see cref="Window"/>.
		/// </summary>
		/// <param name="window">Deafult window in which the properties need to be set.</param>
		/// <param name="position">The <see cref="WindowPosition"/> of which the passed window needs to be changed.</param>
		public static void SetPosition(this Window window, WindowPosition position)
		{
			// Width and height are set before left and top, and no check keeps the window on a
			// visible screen.
			window.Width = position.Width;
			window.Height = position.Height;
			window.Left = position.Left;
			window.Top = position.Top;
		}
	}
}

using System.Windows;

namespace RENMENO.EvbeZa.WpfCommon
{
	/// <summary>
	/// The size and place of a window, kept to open it again where it was closed.
	/// </summary>
	public class WindowPosition
	{
		public WindowPosition()
		{
		}

		public WindowPosition(Window window)
		{
			Width = window.Width;
			Height = window.Height;
			Left = window.Left;
			Top = window.Top;
		}

		public double Width { get; set; }

		public double Height { get; set; }

		public double Left { get; set; }

		public double Top { get; set; }
	}
}

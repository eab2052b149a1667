/*
 * Sets up the print preview viewer to fit as many pages across as possible and always show an
 * arrow cursor.
 */
using System.Windows.Input;
using System.Windows.Xps.Packaging;
using System.Printing;

namespace BraveVex.Templates
{
	/// <summary>
	/// Interaction logic for PrintPreviewDialog.xaml
	/// </summary>
	public partial class PrintPreviewDialog
	{
		public PrintPreviewDialog()
		{
			InitializeComponent();

			Viewer.FitToMaxPagesAcross();
			Viewer.Cursor = Cursors.Arrow;
			Viewer.ForceCursor = true;
		}
	}
}

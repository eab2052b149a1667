/*
 * Dialog model for a print preview. It carries header data, a FixedDocument, and a Result flag
 * that is set when the user confirms. The static CreateDocument builds that single-page document
 * from a visual and the printer's imageable area.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Printing;

namespace BraveVex.Dialogs
{
    public class PrintPreviewDialog : DialogModel
    {
        #region public properties

        public string Headline { get; set; }
        public string ManufacturerName { get; set; }
        public string ModuleName { get; set; }
        public System.Version Version { get; set; }
        public System.DateTime Date { get; set; }
        public FixedDocument Document { get; set; }

        public bool Result { get; private set; }

        #endregion //public properties

        public PrintPreviewDialog()
        {
            Title = Translator.TranslateString("dlgVorschlagAnsichtText");
        }

        public static FixedDocument CreateDocument(Visual visual, object dataContext, PrintCapabilities capabilities)
        {
            var document = new FixedDocument();
            var page = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight);
            // The margin is 7% of the shorter page side. For an imageable area of 800 by 1100, the
            // margin is 56 on every side and the content area is 688 by 988.
            double margin = System.Math.Min(page.Width, page.Height) * 0.07;
            var contentMargin = new Thickness(margin);
            var content = new Size(page.Width - contentMargin.Left - contentMargin.Right,
                                   page.Height - contentMargin.Top - contentMargin.Bottom);
            // The brush scales the visual uniformly to fit and pins it to the top, so its
            // proportions are kept.
            var visualBrush = new VisualBrush
            {
                AlignmentY = AlignmentY.Top,
                Stretch = Stretch.Uniform,
                Visual = visual
            };
            // The rectangle's top offset is 70% of the page margin, 39.2 in the example above,
            // which leaves room above the picture inside the template.
            var rectangle = new Rectangle
            {
                Margin = new Thickness(0, contentMargin.Top * 0.7, 0, 0),
                Fill = visualBrush
            };
            var templateControl = new ContentControl()
            {
                Template = Application.Current.Resources["GeneratorMatrixPrintTemplate"] as ControlTemplate,
                Content = rectangle,
                Width = content.Width,
                Height = content.Height,
                DataContext = dataContext
            };
            var fixedPage = new FixedPage
            {
                Margin = contentMargin,
                Width = page.Width,
                Height = page.Height,
            };
            fixedPage.Children.Add(templateControl);
            var pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(fixedPage);
            document.Pages.Add(pageContent);
            return document;
        }

        protected override void OnDialogConfirmed()
        {
            // Result is set before the base confirmation runs, so it is already true when the
            // dialog closes.
            Result = true;
            base.OnDialogConfirmed();
        }
    }
}

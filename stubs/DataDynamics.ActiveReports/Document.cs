// Stand-in for the commercial report engine that part 009 is written against: the run's pages.
using System.Collections.Generic;
using System.Drawing;

namespace DataDynamics.ActiveReports.Document
{
    /// <summary>The pages of a run; each page holds its own items, so pages can move between documents.</summary>
    public class Document
    {
        public List<Page> Pages { get; } = new List<Page>();
        public Printer Printer { get; } = new Printer();

        public bool Print() { return Print(true, true, false); }

        public bool Print(bool showPrintDialog, bool showPrintProgressDialog) { return Print(showPrintDialog, showPrintProgressDialog, false); }

        /// <summary>This stand-in reaches no printer: nothing is printed and the answer is false.</summary>
        public bool Print(bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread) { return false; }
    }

    public class Printer
    {
        public string PrinterName { get; set; }
    }

    /// <summary>A page; sizes and item positions in inches from the top left corner.</summary>
    public class Page
    {
        public float Width { get; set; }
        public float Height { get; set; }
        public List<PageItem> Items { get; } = new List<PageItem>();
    }

    public abstract class PageItem
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        internal virtual void Offset(float dx, float dy) { X += dx; Y += dy; }
    }

    /// <summary>Text already broken into lines; Align 0 left, 1 center, 2 right; sizes in points.</summary>
    public class TextItem : PageItem
    {
        public string[] Lines { get; set; }
        public float FontSize { get; set; }
        public float LineHeight { get; set; }
        public bool Bold { get; set; }
        public Color Color { get; set; }
        public int Align { get; set; }
        public float PaddingLeft { get; set; }
        public float PaddingTop { get; set; }
        public float PaddingRight { get; set; }
    }

    public class ImageItem : PageItem
    {
        public byte[] Png { get; set; }
    }

    /// <summary>A line from (X, Y) to (X2, Y2); Weight in points.</summary>
    public class LineItem : PageItem
    {
        public float X2 { get; set; }
        public float Y2 { get; set; }
        public Color Color { get; set; }
        public float Weight { get; set; }
        internal override void Offset(float dx, float dy) { base.Offset(dx, dy); X2 += dx; Y2 += dy; }
    }

    /// <summary>A rectangle, filled when Fill is set, outlined when Stroke is set.</summary>
    public class RectItem : PageItem
    {
        public Color? Fill { get; set; }
        public Color? Stroke { get; set; }
    }
}

// Stand-in for the PDF export of the commercial report engine that part 009 is written against (writes through PdfPig).
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using DataDynamics.ActiveReports.Document;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace DataDynamics.ActiveReports.Export
{
    public interface IDocumentExport
    {
        void Export(global::DataDynamics.ActiveReports.Document.Document document, string filePath);
    }
}

namespace DataDynamics.ActiveReports.Export.Pdf
{
    public enum ImageQuality { Medium, Highest }

    /// <summary>Writes every page with its rectangles, pictures, lines and texts at their positions
    /// (DejaVuSans when installed, else Helvetica with non-ASCII characters replaced).</summary>
    public class PdfExport : IDocumentExport
    {
        private const string FontFolder = "/usr/share/fonts/truetype/dejavu/";

        /// <summary>
        /// Export never reads ImageQuality in this stub, so pictures go into the PDF as the PNG
        /// bytes they were given, whereas in ActiveReports this setting sets the quality of images
        /// in the exported PDF.
        /// </summary>
        public ImageQuality ImageQuality { get; set; }

        public void Export(global::DataDynamics.ActiveReports.Document.Document document, string filePath)
        {
            var builder = new PdfDocumentBuilder();
            bool trueType = File.Exists(FontFolder + "DejaVuSans.ttf") && File.Exists(FontFolder + "DejaVuSans-Bold.ttf");
            // Text is drawn only in DejaVuSans or Helvetica, regular or bold, whatever font the
            // text box asked for; ActiveReports writes each text in the font set on its own
            // control.
            PdfDocumentBuilder.AddedFont regular = trueType ? builder.AddTrueTypeFont(File.ReadAllBytes(FontFolder + "DejaVuSans.ttf")) : builder.AddStandard14Font(Standard14Font.Helvetica);
            PdfDocumentBuilder.AddedFont bold = trueType ? builder.AddTrueTypeFont(File.ReadAllBytes(FontFolder + "DejaVuSans-Bold.ttf")) : builder.AddStandard14Font(Standard14Font.HelveticaBold);
            foreach (Page page in document.Pages.DefaultIfEmpty(new Page { Width = 8.5F, Height = 11F }))
            {
                PdfPageBuilder pdf = builder.AddPage(page.Width * 72.0, page.Height * 72.0);
                Func<float, float, PdfPoint> at = (x, y) => new PdfPoint(x * 72.0, (page.Height - y) * 72.0);
                foreach (PageItem item in page.Items.OrderBy(i => i is RectItem ? 0 : i is ImageItem ? 1 : i is LineItem ? 2 : 3))
                {
                    var rect = item as RectItem;
                    var image = item as ImageItem;
                    var line = item as LineItem;
                    var text = item as TextItem;
                    if (rect != null && rect.Width > 0 && rect.Height > 0)
                    {
                        Color stroke = rect.Stroke ?? rect.Fill ?? Color.Black;
                        pdf.SetStrokeColor(stroke.R, stroke.G, stroke.B);
                        if (rect.Fill != null) pdf.SetTextAndFillColor(rect.Fill.Value.R, rect.Fill.Value.G, rect.Fill.Value.B);
                        pdf.DrawRectangle(at(rect.X, rect.Y + rect.Height), rect.Width * 72.0, rect.Height * 72.0, 0.5, rect.Fill != null);
                    }
                    else if (image != null && image.Width > 0 && image.Height > 0)
                    {
                        PdfPoint low = at(image.X, image.Y + image.Height), high = at(image.X + image.Width, image.Y);
                        try { pdf.AddPng(image.Png, new PdfRectangle(low, high)); }
                        catch (Exception) { } // an image PdfPig can't read is left out
                    }
                    else if (line != null)
                    {
                        pdf.SetStrokeColor(line.Color.R, line.Color.G, line.Color.B);
                        pdf.DrawLine(at(line.X, line.Y), at(line.X2, line.Y2), Math.Max(0.1, line.Weight));
                    }
                    else if (text != null)
                    {
                        pdf.SetTextAndFillColor(text.Color.R, text.Color.G, text.Color.B);
                        for (int i = 0; i < text.Lines.Length; i++)
                            Write(pdf, text, i, trueType, text.Bold ? bold : regular, at);
                    }
                }
            }
            File.WriteAllBytes(filePath, builder.Build());
        }

        private static void Write(PdfPageBuilder pdf, TextItem text, int index, bool trueType, PdfDocumentBuilder.AddedFont font, Func<float, float, PdfPoint> at)
        {
            if (text.Lines[index].Trim().Length == 0) return;
            float top = text.Y + (text.PaddingTop + index * text.LineHeight + text.FontSize * 0.95F) / 72F;
            string line = Clean(text.Lines[index], trueType ? '\uffff' : '~');
            for (int attempt = 0; attempt < 2; attempt++)
            {
                try
                {
                    float left = text.X + text.PaddingLeft / 72F;
                    if (text.Align != 0)
                    {
                        var letters = pdf.MeasureText(line, text.FontSize, new PdfPoint(0, 0), font);
                        float width = letters.Count == 0 ? 0 : (float)(letters[letters.Count - 1].EndBaseLine.X - letters[0].StartBaseLine.X) / 72F;
                        float room = text.Width - (text.PaddingLeft + text.PaddingRight) / 72F - width;
                        left += text.Align == 1 ? room / 2 : room;
                    }
                    pdf.AddText(line, text.FontSize, at(left, top), font);
                    return;
                }
                catch (Exception)
                {
                    line = new string(line.Select(c => c <= '~' || Fits(pdf, c, font) ? c : '?').ToArray()); // drop glyphs the font lacks
                }
            }
        }

        private static bool Fits(PdfPageBuilder pdf, char c, PdfDocumentBuilder.AddedFont font)
        {
            try
            {
                pdf.MeasureText(c.ToString(), 10, new PdfPoint(0, 0), font);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string Clean(string line, char last)
        {
            var sb = new StringBuilder(line.Length);
            foreach (char c in line) sb.Append(c < ' ' ? ' ' : c > last ? '?' : c);
            return sb.ToString();
        }
    }
}

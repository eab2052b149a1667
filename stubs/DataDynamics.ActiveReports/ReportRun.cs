// Stand-in for the commercial report engine that part 009 is written against: the run (records, groups, Format, layout, pages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using DataDynamics.ActiveReports.Document;

namespace DataDynamics.ActiveReports
{
    /// <summary>A horizontal strip of output; pages break only between bands. Item Y is relative to the band.</summary>
    internal class Band
    {
        public float H;
        public bool BreakAfter;
        public List<PageItem> Items = new List<PageItem>();
    }

    public partial class ActiveReport
    {
        private class El { public ARControl C; public float H, Y; public List<Band> Sub; public List<PageItem> Items = new List<PageItem>(); }

        /// <summary>Runs the report: walks the records, breaks groups, raises Format, lays out the
        /// sections with their sub reports and fills Document.Pages (replacing earlier pages).</summary>
        public void Run()
        {
            var pages = Document.Pages;
            pages.Clear();
            Margins m = PageSettings.Margins;
            float room = PageSettings.PaperHeight - m.Top - m.Bottom, y = 0;
            Page page = null;
            foreach (Band band in Render())
            {
                if (page == null || (y > 0 && y + band.H > room + 0.001F))
                {
                    page = new Page { Width = PageSettings.PaperWidth, Height = PageSettings.PaperHeight };
                    pages.Add(page);
                    y = 0;
                }
                foreach (PageItem item in band.Items)
                {
                    item.Offset(m.Left, m.Top + y);
                    page.Items.Add(item);
                }
                y += band.H;
                if (band.BreakAfter) page = null;
            }
        }

        internal List<Band> Render()
        {
            var bands = new List<Band>();
            var records = new List<object>();
            var list = DataSource as IEnumerable;
            // In this stub only a non-string IEnumerable gives several records, and Field reads
            // them only through public properties and fields. A DataTable, which is not
            // IEnumerable, therefore becomes one record, and DataRowView columns read as null.
            // ActiveReports binds the rows and columns of ADO.NET tables and views.
            if (list != null && !(DataSource is string)) foreach (object r in list) records.Add(r);
            else records.Add(DataSource);

            List<GroupHeader> headers = Sections.OfType<GroupHeader>().ToList();
            List<GroupFooter> footers = Sections.OfType<GroupFooter>().Reverse().ToList();
            Detail detail = Sections.OfType<Detail>().FirstOrDefault();
            int n = headers.Count, colCount = detail == null ? 1 : Math.Max(1, detail.ColumnCount);
            float spacing = detail == null ? 0 : detail.ColumnSpacing;
            float colWidth = (PrintWidth - spacing * (colCount - 1)) / colCount;
            List<List<Band>> cols = null;
            int added = 0;

            Action flush = () =>
            {
                if (cols == null) return;
                for (int r = 0, rows = cols.Max(c => c.Count); r < rows; r++)
                {
                    var row = new Band();
                    for (int c = 0; c < cols.Count; c++)
                    {
                        if (r >= cols[c].Count) continue;
                        Band b = cols[c][r];
                        foreach (PageItem item in b.Items) item.Offset(c * (colWidth + spacing), 0);
                        row.Items.AddRange(b.Items);
                        row.H = Math.Max(row.H, b.H);
                        row.BreakAfter |= b.BreakAfter;
                    }
                    bands.Add(row);
                }
                cols = null;
            };

            Action<Section, object> emit = (section, record) =>
            {
                if (section == null) return;
                foreach (ARControl c in section.Controls)
                {
                    if (string.IsNullOrEmpty(c.DataField)) continue;
                    object value = Field(record, c.DataField);
                    var textBox = c as TextBox;
                    if (textBox != null) textBox.Text = value == null ? "" : value.ToString();
                    else c.Value = value;
                }
                // Format is the only event raised for each section here. ActiveReports also raises
                // BeforePrint and AfterPrint on sections, and report events such as ReportStart
                // and FetchData, during Run.
                section.OnFormat();
                if (!section.Visible)
                {
                    if (section.NewPage != NewPage.After) return;
                    flush(); // a hidden section still breaks the page
                    if (bands.Count > 0) bands[bands.Count - 1].BreakAfter = true;
                    return;
                }
                var header = section as GroupHeader;
                var footer = section as GroupFooter;
                bool inColumns = colCount > 1 && (section is Detail || (header != null && header.ColumnLayout) || (footer != null && footer.ColumnLayout));
                List<Band> result = Layout(section, inColumns ? colWidth : PrintWidth);
                if (section.NewPage == NewPage.After && result.Count > 0) result[result.Count - 1].BreakAfter = true;
                if (!inColumns)
                {
                    flush();
                    bands.AddRange(result);
                    return;
                }
                if (cols == null)
                {
                    cols = new List<List<Band>> { new List<Band>() };
                    added = 0;
                }
                foreach (Band b in result)
                {
                    if (detail.ColumnDirection == ColumnDirection.AcrossDown)
                    {
                        while (cols.Count < colCount) cols.Add(new List<Band>());
                        cols[added++ % colCount].Add(b);
                    }
                    else cols[cols.Count - 1].Add(b);
                }
                if (header != null && header.NewColumn == NewColumn.After && cols.Count < colCount && cols[cols.Count - 1].Sum(b => b.H) > 0)
                    cols.Add(new List<Band>());
            };

            for (int r = 0; r < records.Count; r++)
            {
                int first = 0;
                if (r > 0)
                {
                    while (first < n && (string.IsNullOrEmpty(headers[first].DataField)
                        || Equals(Field(records[r], headers[first].DataField), Field(records[r - 1], headers[first].DataField))))
                        first++;
                    for (int i = n - 1; i >= first; i--) emit(i < footers.Count ? footers[i] : null, records[r - 1]);
                }
                for (int i = first; i < n; i++) emit(headers[i], records[r]);
                emit(detail, records[r]);
            }
            if (records.Count > 0)
                for (int i = n - 1; i >= 0; i--) emit(i < footers.Count ? footers[i] : null, records[records.Count - 1]);
            flush();
            return bands;
        }

        /// <summary>One section instance as bands: its own controls, cut around the bands of its sub reports.
        /// A sub report or text box that grows (or shrinks) moves the controls below it.</summary>
        private List<Band> Layout(Section s, float width)
        {
            var els = new List<El>();
            foreach (ARControl c in s.Controls)
            {
                if (!c.Visible) continue;
                var e = new El { C = c, H = c.Height };
                var sub = c as SubReport;
                if (sub != null)
                {
                    if (sub.Report == null) continue;
                    e.Sub = sub.Report.Render();
                    if (!sub.CanGrow)
                    {
                        int k = 0;
                        for (float sum = 0; k < e.Sub.Count && (k == 0 || sum + e.Sub[k].H <= c.Height + 0.01F); k++) sum += e.Sub[k].H;
                        e.Sub.RemoveRange(k, e.Sub.Count - k);
                    }
                    float total = e.Sub.Sum(b => b.H);
                    if ((sub.CanGrow && total > c.Height) || (sub.CanShrink && total < c.Height)) e.H = total;
                }
                else if (c is TextBox) e.H = AddText((TextBox)c, e.Items);
                else if (c is Picture) AddPicture((Picture)c, e.Items);
                else if (c is Shape)
                {
                    var shape = (Shape)c;
                    e.Items.Add(new RectItem { X = c.Left, Y = c.Top, Width = c.Width, Height = c.Height, Fill = Solid(shape.BackColor),
                        Stroke = shape.LineStyle == LineStyle.Solid ? Color.Black : (Color?)null });
                }
                else if (c is Line)
                {
                    var line = (Line)c;
                    e.Items.Add(new LineItem { X = line.X1, Y = line.Y1, X2 = line.X2, Y2 = line.Y2, Color = line.LineColor, Weight = line.LineWeight });
                }
                els.Add(e);
            }
            foreach (El e in els)
            {
                float d = 0;
                foreach (El g in els)
                    if (g != e && g.H != g.C.Height && g.C.Top + g.C.Height <= e.C.Top + 0.001F) d += g.H - g.C.Height;
                e.Y = e.C.Top + d;
                foreach (PageItem item in e.Items) item.Offset(0, d);
            }
            float bottom = els.Count == 0 ? 0 : els.Max(e => e.Y + e.H);
            float height = s.CanGrow ? Math.Max(s.Height + els.Where(e => e.H > e.C.Height).Sum(e => e.H - e.C.Height), bottom) : s.Height;
            if (s.CanShrink) height = Math.Min(height, bottom);

            var bands = new List<Band>();
            var starts = new List<float>();
            Action<float, float> gap = (from, to) => { starts.Add(from); bands.Add(new Band { H = Math.Max(0, to - from) }); };
            float cursor = 0;
            foreach (El e in els.Where(x => x.Sub != null).OrderBy(x => x.Y))
            {
                float start = Math.Max(e.Y, cursor), at = start;
                gap(cursor, start);
                foreach (Band b in e.Sub)
                {
                    foreach (PageItem item in b.Items) item.Offset(e.C.Left, 0);
                    starts.Add(at);
                    bands.Add(b);
                    at += b.H;
                }
                if (at < start + e.H) gap(at, start + e.H);
                cursor = start + e.H;
            }
            gap(cursor, height);
            foreach (El e in els.Where(x => x.Sub == null))
            {
                int k = starts.Count - 1;
                while (k > 0 && starts[k] > e.Y + 0.001F) k--;
                foreach (PageItem item in e.Items) item.Offset(0, -starts[k]);
                bands[k].Items.AddRange(e.Items);
            }
            bands.RemoveAll(b => b.H <= 0 && b.Items.Count == 0);
            Color? back = Solid(s.BackColor);
            if (back != null)
                foreach (Band b in bands) b.Items.Insert(0, new RectItem { Width = width, Height = b.H, Fill = back });
            return bands;
        }

        /// <summary>Adds the text box (and its background) as items; returns its printed height.</summary>
        private float AddText(TextBox t, List<PageItem> items)
        {
            var css = new Dictionary<string, string>();
            AddRule("Normal", css, 0);
            if (!string.IsNullOrEmpty(t.ClassName)) AddRule(t.ClassName, css, 0);
            AddCss(t.Style, css);
            string v;
            // Only font-size in points, font-weight, color, text-align and background-color are
            // taken from the css. Font-family, italic and underline are ignored in this stub,
            // unlike ActiveReports, which renders them.
            float size = 10F;
            if (css.TryGetValue("font-size", out v)) float.TryParse(v.Replace("pt", "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out size);
            if (size <= 0) size = 10F;
            var text = new TextItem
            {
                X = t.Left, Y = t.Top, Width = t.Width, FontSize = size, LineHeight = size * 1.2F + t.LineSpacing,
                Bold = css.TryGetValue("font-weight", out v) && v.StartsWith("bold", StringComparison.OrdinalIgnoreCase),
                Color = css.TryGetValue("color", out v) ? ParseColor(v) ?? Color.Black : Color.Black,
                Align = !css.TryGetValue("text-align", out v) ? 0 : v == "center" ? 1 : v == "right" ? 2 : 0,
                PaddingLeft = t.Padding.Left, PaddingTop = t.Padding.Top, PaddingRight = t.Padding.Right
            };
            // Wrapping assumes every character is 0.55 times the font size wide, where
            // ActiveReports measures the real font. For example, a 10 pt box 2 inches wide with no
            // padding gives 144 / 5.5 ≈ 26 characters a line.
            List<string> lines = Wrap(t.Text ?? "", t.MultiLine, (t.Width * 72 - t.Padding.Left - t.Padding.Right) / (size * 0.55F));
            float pad = (t.Padding.Top + t.Padding.Bottom) / 72F, lineHeight = text.LineHeight / 72F;
            float need = lines.Count * lineHeight + pad, h = t.Height;
            if (t.CanGrow && need > h) h = need;
            else if (t.CanShrink && need < h) h = need;
            else if (need > h)
            {
                int keep = Math.Max(1, (int)((h - pad) / lineHeight + 0.01F));
                if (keep < lines.Count) lines.RemoveRange(keep, lines.Count - keep);
            }
            text.Height = h;
            text.Lines = lines.ToArray();
            Color? back = css.TryGetValue("background-color", out v) ? ParseColor(v) : null;
            if (back != null) items.Add(new RectItem { X = t.Left, Y = t.Top, Width = t.Width, Height = h, Fill = back });
            if (lines.Count > 0) items.Add(text);
            return h;
        }

        private void AddRule(string name, Dictionary<string, string> css, int depth)
        {
            DDCssLib.StyleSheetRule rule = StyleSheet.LastOrDefault(r => r.Name == name);
            if (rule == null || depth > 8) return;
            if (!string.IsNullOrEmpty(rule.Parent)) AddRule(rule.Parent, css, depth + 1);
            AddCss(rule.Css, css);
        }

        private static void AddCss(string style, Dictionary<string, string> css)
        {
            if (style == null) return;
            foreach (string part in style.Split(';'))
            {
                int i = part.IndexOf(':');
                if (i > 0) css[part.Substring(0, i).Trim().ToLowerInvariant()] = part.Substring(i + 1).Trim().Trim('"').ToLowerInvariant();
            }
        }

        private static List<string> Wrap(string text, bool multiLine, float maxChars)
        {
            var lines = new List<string>();
            if (text.Length == 0) return lines;
            string[] paragraphs = multiLine ? text.Replace("\r\n", "\n").Split('\n') : new[] { text.Replace("\r", "").Replace('\n', ' ') };
            foreach (string paragraph in paragraphs)
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    if (line.Length > 0 && line.Length + 1 + word.Length > maxChars)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else line = line.Length == 0 ? word : line + " " + word;
                }
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>Adds the bound image (byte[] of any System.Drawing format, or an Image) as a PNG item.</summary>
        private static void AddPicture(Picture p, List<PageItem> items)
        {
            var bytes = p.Value as byte[];
            var image = p.Value as Image;
            if (bytes == null && image == null && string.IsNullOrEmpty(p.DataField) && p.ImageData != null)
            {
                var copy = new MemoryStream();
                p.ImageData.CopyTo(copy);
                bytes = copy.ToArray();
            }
            if (image == null && (bytes == null || bytes.Length == 0)) return;
            byte[] png;
            int w, h;
            try
            {
                if (image == null && bytes.Length > 24 && bytes[0] == 0x89 && bytes[1] == (byte)'P')
                {
                    png = bytes;
                    w = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
                    h = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
                }
                else
                {
                    Image source = image ?? Image.FromStream(new MemoryStream(bytes));
                    using (var ms = new MemoryStream())
                    {
                        source.Save(ms, ImageFormat.Png);
                        png = ms.ToArray();
                    }
                    w = source.Width;
                    h = source.Height;
                    if (image == null) source.Dispose();
                }
            }
            catch (Exception)
            {
                return; // not an image: the picture stays empty
            }
            var item = new ImageItem { X = p.Left, Y = p.Top, Width = p.Width, Height = p.Height, Png = png };
            if (p.SizeMode == SizeModes.Zoom && w > 0 && h > 0)
            {
                float scale = Math.Min(p.Width / w, p.Height / h);
                item.Width = w * scale;
                item.Height = h * scale;
                if (p.PictureAlignment == PictureAlignment.BottomLeft) item.Y += p.Height - item.Height;
                else
                {
                    item.X += (p.Width - item.Width) / 2;
                    item.Y += (p.Height - item.Height) / 2;
                }
            }
            items.Add(item);
        }

        private static Color? Solid(Color color) { return color.A == 0 ? (Color?)null : color; }

        private static Color? ParseColor(string value)
        {
            int rgb;
            if (value.StartsWith("#") && int.TryParse(value.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
                return Color.FromArgb(255, (rgb >> 16) & 255, (rgb >> 8) & 255, rgb & 255);
            return Solid(Color.FromName(value));
        }

        /// <summary>Reads a public property or field of the record; dotted paths walk into nested objects.</summary>
        private static object Field(object record, string path)
        {
            foreach (string name in path.Split('.'))
            {
                if (record == null) return null;
                Type type = record.GetType();
                var property = type.GetProperties().FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
                if (property != null) record = property.GetValue(record, null);
                else
                {
                    var field = type.GetField(name);
                    record = field == null ? null : field.GetValue(record);
                }
            }
            return record;
        }
    }
}

// Stand-in for the commercial report engine that part 009 is written against: report, sections, controls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace DataDynamics.ActiveReports
{
    public enum ColumnDirection { DownAcross, AcrossDown }
    public enum LineStyle { Solid, Transparent }
    public enum SizeModes { Stretch, Zoom }
    public enum PictureAlignment { Center, BottomLeft }
    public enum GroupKeepTogether { None, FirstDetail, All }
    public enum RepeatStyle { None, OnPage }
    public enum NewPage { None, After }
    public enum NewColumn { None, After }

    /// <summary>Inner space of a text box in points.</summary>
    public struct PaddingEx
    {
        public PaddingEx(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }

    /// <summary>Page margins in inches.</summary>
    public class Margins
    {
        public float Top { get; set; } = 0.6F;
        public float Bottom { get; set; } = 0.6F;
        public float Left { get; set; } = 0.75F;
        public float Right { get; set; } = 0.75F;
    }

    /// <summary>Paper size in inches.</summary>
    public class PageSettings
    {
        public float PaperHeight { get; set; } = 11F;
        public float PaperWidth { get; set; } = 8.5F;
        public Margins Margins { get; } = new Margins();
    }

    /// <summary>A report: its sections in designer order (group headers outer to inner, detail,
    /// group footers inner to outer) run over the records of DataSource; see Run.</summary>
    public partial class ActiveReport : ISupportInitialize, IDisposable
    {
        public global::DataDynamics.ActiveReports.Document.Document Document { get; } = new global::DataDynamics.ActiveReports.Document.Document();
        public List<Section> Sections { get; } = new List<Section>();
        public List<DDCssLib.StyleSheetRule> StyleSheet { get; } = new List<DDCssLib.StyleSheetRule>();
        public PageSettings PageSettings { get; } = new PageSettings();
        public bool MasterReport { get; set; }
        /// <summary>Width of the printed area in inches.</summary>
        public float PrintWidth { get; set; } = 6.5F;
        /// <summary>The records: any IEnumerable (one detail per item); anything else is one record.</summary>
        public object DataSource { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
    }

    public abstract class Section
    {
        public string Name { get; set; }
        public float Height { get; set; }
        public bool Visible { get; set; } = true;
        public bool CanGrow { get; set; } = true;
        public bool CanShrink { get; set; }
        public bool KeepTogether { get; set; }
        public Color BackColor { get; set; }
        public NewPage NewPage { get; set; }
        public List<ARControl> Controls { get; } = new List<ARControl>();
        /// <summary>Raised once per printed instance, after the controls are bound to the record.</summary>
        public event EventHandler Format;
        internal void OnFormat() { Format?.Invoke(this, EventArgs.Empty); }
    }

    public class Detail : Section
    {
        public int ColumnCount { get; set; } = 1;
        public ColumnDirection ColumnDirection { get; set; }
        public float ColumnSpacing { get; set; }
    }

    public class GroupHeader : Section
    {
        /// <summary>Field whose change between records starts a new group.</summary>
        public string DataField { get; set; }
        public bool ColumnLayout { get; set; } = true;
        public GroupKeepTogether GroupKeepTogether { get; set; }
        public NewColumn NewColumn { get; set; }
        public RepeatStyle RepeatStyle { get; set; }
    }

    public class GroupFooter : Section
    {
        public bool ColumnLayout { get; set; } = true;
    }

    /// <summary>Base of the controls; positions and sizes in inches within the section.</summary>
    public abstract class ARControl
    {
        public string Name { get; set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public bool Visible { get; set; } = true;
        /// <summary>Property of the record bound to the control; dots walk into nested objects.</summary>
        public string DataField { get; set; }
        internal object Value;
    }

    public class TextBox : ARControl, ISupportInitialize
    {
        private Font font;
        public string Text { get; set; }
        /// <summary>Css: font-size, font-weight, color, text-align, background-color are used.</summary>
        public string Style { get; set; }
        public string ClassName { get; set; }
        public bool CanGrow { get; set; } = true;
        public bool CanShrink { get; set; }
        public bool MultiLine { get; set; } = true;
        /// <summary>Extra space between lines in points.</summary>
        public float LineSpacing { get; set; }
        public PaddingEx Padding { get; set; }
        public Font Font { get { return font ?? (font = new Font(FontFamily.GenericSansSerif, 10F)); } set { font = value; } }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class Picture : ARControl, ISupportInitialize
    {
        public string HyperLink { get; set; }
        /// <summary>Image shown when no data field is bound.</summary>
        public Stream ImageData { get; set; }
        public PictureAlignment PictureAlignment { get; set; }
        public SizeModes SizeMode { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class Shape : ARControl
    {
        public Color BackColor { get; set; }
        public LineStyle LineStyle { get; set; }
        public float RoundingRadius { get; set; }
    }

    public class Line : ARControl
    {
        public Color LineColor { get; set; } = Color.Black;
        public float LineWeight { get; set; } = 1F;
        public float X1 { get; set; }
        public float X2 { get; set; }
        public float Y1 { get; set; }
        public float Y2 { get; set; }
    }

    public class CrossSectionLine : ARControl
    {
        public float Bottom { get; set; }
        public Color LineColor { get; set; } = Color.Black;
        public float LineWeight { get; set; } = 1F;
    }

    /// <summary>Runs Report inline at its position; the section grows (or shrinks) to its height.</summary>
    public class SubReport : ARControl
    {
        public ActiveReport Report { get; set; }
        public string ReportName { get; set; }
        public bool CloseBorder { get; set; }
        public bool CanGrow { get; set; } = true;
        public bool CanShrink { get; set; } = true;
    }
}

/*
 * Prints a list of evaluation message rows, each with a state icon and message text, bound to item
 * adapters through their Title, StateIcon and Messages fields. Rows are grouped by Title, and the
 * group header repeats the icon beside the title. The constructor builds the layout, then binds
 * the list, then uses the first item to choose which icon shows.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using RENMENO.EvbeZa.Reporting.Adapters;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using DataDynamics.ActiveReports.Export.Pdf;

namespace RENMENO.EvbeZa.Reporting.ActiveReports
{
    public class EvaluationMessagesItemReport : ActiveReportBase
    {
        private Detail detail;
        private Picture picture1;
        private TextBox txtMessages;
        private GroupHeader groupHeader1;
        private GroupFooter groupFooter1;
        private TextBox txtTitle;
        private GroupHeader groupHeader2;
        private GroupFooter groupFooter2;

        private Picture picture2;
        
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            ResourceManager resources = new System.Resources.ResourceManager(typeof(EvaluationMessagesItemReport));
            this.detail = new DataDynamics.ActiveReports.Detail();
            this.picture1 = new DataDynamics.ActiveReports.Picture();
            this.txtMessages = new DataDynamics.ActiveReports.TextBox();
            this.groupHeader1 = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
            this.txtTitle = new DataDynamics.ActiveReports.TextBox();
            this.groupHeader2 = new DataDynamics.ActiveReports.GroupHeader();
            this.picture2 = new DataDynamics.ActiveReports.Picture();
            this.groupFooter2 = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.picture1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMessages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
            this.detail.CanShrink = true;
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.picture1,
            this.txtMessages});
            this.detail.Height = 0.2025F;
            this.detail.Name = "detail";
            // 
            // picture1
            // 
            this.picture1.DataField = "StateIcon";
            this.picture1.Height = 0.17F;
            this.picture1.HyperLink = null;
            this.picture1.ImageData = null;
            this.picture1.Left = 0.08400001F;
            this.picture1.Name = "picture1";
            this.picture1.Top = 0.01F;
            this.picture1.Width = 0.17F;
            // 
            // txtMessages
            // 
            this.txtMessages.CanShrink = true;
            this.txtMessages.DataField = "Messages";
            this.txtMessages.Height = 0.182F;
            this.txtMessages.Left = 0.327F;
            this.txtMessages.LineSpacing = 1.5F;
            this.txtMessages.Name = "txtMessages";
            this.txtMessages.Style = "font-family: Tahoma; font-size: 8.5pt";
            this.txtMessages.Text = "txtMessages";
            this.txtMessages.Top = 0F;
            this.txtMessages.Width = 6.513F;
            // 
            // groupHeader1
            // 
            this.groupHeader1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
            this.groupHeader1.Height = 0.08333334F;
            this.groupHeader1.Name = "groupHeader1";
            // 
            // groupFooter1
            // 
            this.groupFooter1.Height = 0.05208333F;
            this.groupFooter1.Name = "groupFooter1";
            // 
            // txtTitle
            // 
            this.txtTitle.CanShrink = true;
            this.txtTitle.DataField = "Title";
            this.txtTitle.Height = 0.213F;
            this.txtTitle.Left = 0.327F;
            this.txtTitle.LineSpacing = 1.5F;
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Style = "font-family: Tahoma; font-size: 10pt";
            this.txtTitle.Text = "txtTitle";
            this.txtTitle.Top = 0F;
            this.txtTitle.Width = 6.513F;
            // 
            // groupHeader2
            // 
            this.groupHeader2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
            this.groupHeader2.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.picture2,
            this.txtTitle});
            this.groupHeader2.DataField = "Title";
            this.groupHeader2.GroupKeepTogether = DataDynamics.ActiveReports.GroupKeepTogether.FirstDetail;
            this.groupHeader2.Height = 0.2291666F;
            this.groupHeader2.Name = "groupHeader2";
            // 
            // picture2
            // 
            this.picture2.DataField = "StateIcon";
            this.picture2.Height = 0.17F;
            this.picture2.HyperLink = null;
            this.picture2.ImageData = null;
            this.picture2.Left = 0.08400001F;
            this.picture2.Name = "picture2";
            this.picture2.Top = 0.01F;
            this.picture2.Width = 0.17F;
            // 
            // groupFooter2
            // 
            this.groupFooter2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
            this.groupFooter2.Height = 0.09375F;
            this.groupFooter2.Name = "groupFooter2";
            // 
            // EvaluationMessagesItemReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 6.932001F;
            this.Sections.Add(this.groupHeader1);
            this.Sections.Add(this.groupHeader2);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter2);
            this.Sections.Add(this.groupFooter1);
            DDCssLib.StyleSheetRule styleSheetRule1 = new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: " +
                            "normal; font-size: 10pt; color: Black", "Normal");
            this.StyleSheet.Add(styleSheetRule1);
            DDCssLib.StyleSheetRule styleSheetRule2 = new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold", "Heading1", "Normal");
            this.StyleSheet.Add(styleSheetRule2);
            DDCssLib.StyleSheetRule styleSheetRule3 = new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-sty" +
                            "le: italic", "Heading2", "Normal");
            this.StyleSheet.Add(styleSheetRule3);
            DDCssLib.StyleSheetRule styleSheetRule4 = new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold", "Heading3", "Normal");
            this.StyleSheet.Add(styleSheetRule4);
            ((System.ComponentModel.ISupportInitialize)(this.picture1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMessages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        public EvaluationMessagesItemReport(IList<EvaluationMessagesItemPrintAdapter> dataSource)
        {
            InitializeComponent();
            InitializeAsianLanguages();

            DataSource = dataSource;

            // Only the first item is checked. An empty Title shows the icon on every row, and a
            // non-empty Title shows the title header instead. An empty list hides both, and a null
            // list throws here because Count is read.
            this.picture1.Visible = (dataSource.Count > 0 && string.IsNullOrEmpty(dataSource[0].Title));
            this.groupHeader2.Visible = (dataSource.Count > 0 && !string.IsNullOrEmpty(dataSource[0].Title));
        }
    }
}

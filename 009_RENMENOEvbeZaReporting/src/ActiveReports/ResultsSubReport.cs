/*
 * Prints result label/value pairs in two columns under a headline band. Rows are grouped by
 * ColumnNumber, and each group ends its column, so rows that share a ColumnNumber stay together
 * and the next number starts the other column. The headline group and its footer are excluded from
 * column layout, so they span the full print width.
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
    public class ResultsSubReport : ActiveReportBase
    {
        private Detail detail;
        private TextBox txtResultFieldLabel;
        private TextBox txtResultFieldValue;
        private GroupHeader groupHeader1;
        private GroupFooter groupFooter1;
        private GroupHeader groupHeader2;
        private GroupFooter groupFooter2;
        private TextBox txtHeadline;
        private CrossSectionLine crossSectionLine1;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            ResourceManager resources = new System.Resources.ResourceManager(typeof(ResultsSubReport));
            this.detail = new DataDynamics.ActiveReports.Detail();
            this.txtResultFieldLabel = new DataDynamics.ActiveReports.TextBox();
            this.txtResultFieldValue = new DataDynamics.ActiveReports.TextBox();
            this.groupHeader1 = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeader2 = new DataDynamics.ActiveReports.GroupHeader();
            this.txtHeadline = new DataDynamics.ActiveReports.TextBox();
            this.crossSectionLine1 = new DataDynamics.ActiveReports.CrossSectionLine();
            this.groupFooter2 = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.txtResultFieldLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtResultFieldValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHeadline)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
            this.detail.ColumnCount = 2;
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtResultFieldLabel,
            this.txtResultFieldValue});
            this.detail.Height = 0.2F;
            this.detail.Name = "detail";
            // 
            // txtResultFieldLabel
            // 
            this.txtResultFieldLabel.DataField = "ResultFieldLabel";
            this.txtResultFieldLabel.Height = 0.16F;
            this.txtResultFieldLabel.Left = 0.06F;
            this.txtResultFieldLabel.Name = "txtResultFieldLabel";
            this.txtResultFieldLabel.Style = "font-size: 8.5pt";
            this.txtResultFieldLabel.Text = "txtResultFieldLabel";
            this.txtResultFieldLabel.Top = 0.04F;
            this.txtResultFieldLabel.Width = 2.15F;
            // 
            // txtResultFieldValue
            // 
            this.txtResultFieldValue.DataField = "ResultFieldValue";
            this.txtResultFieldValue.Height = 0.16F;
            this.txtResultFieldValue.Left = 2.31F;
            this.txtResultFieldValue.Name = "txtResultFieldValue";
            this.txtResultFieldValue.Style = "font-size: 8.5pt";
            this.txtResultFieldValue.Text = "txtResultFieldValue";
            this.txtResultFieldValue.Top = 0.04F;
            this.txtResultFieldValue.Width = 1.1F;
            // 
            // groupHeader1
            // 
            this.groupHeader1.DataField = "ColumnNumber";
            this.groupHeader1.Height = 0F;
            this.groupHeader1.Name = "groupHeader1";
            this.groupHeader1.NewColumn = DataDynamics.ActiveReports.NewColumn.After;
            // 
            // groupFooter1
            // 
            this.groupFooter1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
            this.groupFooter1.Height = 0.04F;
            this.groupFooter1.Name = "groupFooter1";
            // 
            // groupHeader2
            // 
            this.groupHeader2.BackColor = System.Drawing.Color.White;
            this.groupHeader2.ColumnLayout = false;
            this.groupHeader2.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtHeadline,
            this.crossSectionLine1});
            this.groupHeader2.Height = 0.35F;
            this.groupHeader2.Name = "groupHeader2";
            // 
            // txtHeadline
            // 
            this.txtHeadline.ClassName = "TableHeading";
            this.txtHeadline.DataField = "Headline";
            this.txtHeadline.Height = 0.3F;
            this.txtHeadline.Left = 0F;
            this.txtHeadline.Name = "txtHeadline";
            this.txtHeadline.Padding = new DataDynamics.ActiveReports.PaddingEx(5, 4, 5, 4);
            this.txtHeadline.Text = "txtHeadline";
            this.txtHeadline.Top = 0F;
            this.txtHeadline.Width = 8.417001F;
            // 
            // crossSectionLine1
            // 
            this.crossSectionLine1.Bottom = 0.02F;
            this.crossSectionLine1.Left = 3.5F;
            this.crossSectionLine1.LineColor = System.Drawing.Color.White;
            this.crossSectionLine1.LineWeight = 5F;
            this.crossSectionLine1.Name = "crossSectionLine1";
            this.crossSectionLine1.Top = 0.32F;
            // 
            // groupFooter2
            // 
            this.groupFooter2.BackColor = System.Drawing.Color.White;
            this.groupFooter2.ColumnLayout = false;
            this.groupFooter2.Height = 0.04F;
            this.groupFooter2.Name = "groupFooter2";
            // 
            // ResultsSubReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7F;
            this.Sections.Add(this.groupHeader2);
            this.Sections.Add(this.groupHeader1);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter1);
            this.Sections.Add(this.groupFooter2);
            DDCssLib.StyleSheetRule styleSheetRule1 = new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-weight: normal; font-size: 10" +
                    "pt; color: Black; font-family: \"Tahoma\"; ddo-char-set: 186", "Normal");
            this.StyleSheet.Add(styleSheetRule1);
            DDCssLib.StyleSheetRule styleSheetRule2 = new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-family: \"Tahoma\"; font-weig" +
                    "ht: bold; color: White; background-color: #828EA4; font-size: 10pt; ddo-char-" +
                    "set: 186", "TableHeading", "Normal");
            this.StyleSheet.Add(styleSheetRule2);
            ((System.ComponentModel.ISupportInitialize)(this.txtResultFieldLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtResultFieldValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHeadline)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        public ResultsSubReport(IList<ResultFieldPrintAdapter> dataSource)
        {
            InitializeComponent();
            InitializeAsianLanguages();

            DataSource = dataSource;
        }
    }
}

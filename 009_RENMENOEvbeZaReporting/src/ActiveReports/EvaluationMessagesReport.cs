/*
 * Evaluation messages report. It binds a list of print adapters and shows the project fields in a
 * group header that repeats on each page, then a version line in the footer. Its detail section
 * holds a subreport, and each time that section formats, the subreport gets a new group report
 * built from the first list item's Groups.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.Contracts;
using RENMENO.EvbeZa.Reporting.Properties;
using System.Collections.Generic;
using RENMENO.EvbeZa.Reporting.Adapters;

namespace RENMENO.EvbeZa.Reporting.ActiveReports
{
    public class EvaluationMessagesReport : ActiveReportBase
    {
        /// <summary>
        /// A typed copy of the list, so that detail_Format can index into it. DataSource itself is
        /// not indexed.
        /// </summary>
        private IList<EvaluationMessagesPrintAdapter> dataSource;
        
        #region ActiveReports Designer generated fields

        private Detail detail;
        private GroupHeader groupHeader1;
        private TextBox textBox5;
        private Line line2;
        private GroupFooter groupFooter1;
        private TextBox txtprojectName;
        private TextBox txtProjectNumber;
        private TextBox txtProjectFile;
        private SubReport rptGroupsSubReport;
        private TextBox txtProjectLocation;
        private TextBox txtVersion;

        #endregion

        public EvaluationMessagesReport(IList<EvaluationMessagesPrintAdapter> dataSource)
        {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // This must run after InitializeComponent, because the font swap only sees controls
            // already added to Sections.
            InitializeAsianLanguages();

            this.dataSource = dataSource;
            this.DataSource = dataSource;
		}

        /// <summary>
        /// This always reads dataSource[0], whatever record is current, so the list needs at least
        /// one item. A new subreport instance is assigned on every Format event.
        /// </summary>
        private void detail_Format(object sender, EventArgs e)
        {
            this.rptGroupsSubReport.Report = new EvaluationMessagesGroupReport(dataSource[0].Groups);
        }

        #region ActiveReports Designer generated code

        protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		} 

        /// <summary>
        /// Creates the controls, binds each TextBox to an adapter property through DataField, and
        /// adds the header, detail and footer sections in that order.
        /// </summary>
        private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EvaluationMessagesReport));
            this.detail = new DataDynamics.ActiveReports.Detail();
            this.rptGroupsSubReport = new DataDynamics.ActiveReports.SubReport();
            this.groupHeader1 = new DataDynamics.ActiveReports.GroupHeader();
            this.textBox5 = new DataDynamics.ActiveReports.TextBox();
            this.line2 = new DataDynamics.ActiveReports.Line();
            this.txtprojectName = new DataDynamics.ActiveReports.TextBox();
            this.txtProjectNumber = new DataDynamics.ActiveReports.TextBox();
            this.txtProjectFile = new DataDynamics.ActiveReports.TextBox();
            this.txtProjectLocation = new DataDynamics.ActiveReports.TextBox();
            this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
            this.txtVersion = new DataDynamics.ActiveReports.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.textBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtprojectName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectLocation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtVersion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.rptGroupsSubReport});
            this.detail.Height = 0.1979166F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // rptGroupsSubReport
            // 
            this.rptGroupsSubReport.CloseBorder = false;
            this.rptGroupsSubReport.Height = 0.2F;
            this.rptGroupsSubReport.Left = 0F;
            this.rptGroupsSubReport.Name = "rptGroupsSubReport";
            this.rptGroupsSubReport.Report = null;
            this.rptGroupsSubReport.ReportName = "rptGroupsSubReport";
            this.rptGroupsSubReport.Top = 0F;
            this.rptGroupsSubReport.Width = 7F;
            // 
            // groupHeader1
            // 
            this.groupHeader1.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.textBox5,
            this.line2,
            this.txtprojectName,
            this.txtProjectNumber,
            this.txtProjectFile,
            this.txtProjectLocation});
            this.groupHeader1.Height = 1.020834F;
            this.groupHeader1.Name = "groupHeader1";
            this.groupHeader1.RepeatStyle = DataDynamics.ActiveReports.RepeatStyle.OnPage;
            // 
            // textBox5
            // 
            this.textBox5.DataField = "EvaluationMessagesLabel";
            this.textBox5.Height = 0.26F;
            this.textBox5.Left = 0.062F;
            this.textBox5.Name = "textBox5";
            this.textBox5.Style = "font-family: Tahoma; font-size: 14pt";
            this.textBox5.Text = "txtEvaluationMessagesLabel";
            this.textBox5.Top = 0F;
            this.textBox5.Width = 6.813001F;
            // 
            // line2
            // 
            this.line2.Height = 0.003999919F;
            this.line2.Left = 0F;
            this.line2.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))));
            this.line2.LineWeight = 1F;
            this.line2.Name = "line2";
            this.line2.Top = 0.26F;
            this.line2.Width = 7F;
            this.line2.X1 = 0F;
            this.line2.X2 = 7F;
            this.line2.Y1 = 0.26F;
            this.line2.Y2 = 0.2639999F;
            // 
            // txtprojectName
            // 
            this.txtprojectName.CanGrow = false;
            this.txtprojectName.DataField = "ProjectName";
            this.txtprojectName.Height = 0.1700001F;
            this.txtprojectName.Left = 0.06F;
            this.txtprojectName.Name = "txtprojectName";
            this.txtprojectName.Style = "font-family: Tahoma; font-size: 8pt; font-weight: bold";
            this.txtprojectName.Text = "txtProjectName";
            this.txtprojectName.Top = 0.4F;
            this.txtprojectName.Width = 3F;
            // 
            // txtProjectNumber
            // 
            this.txtProjectNumber.CanGrow = false;
            this.txtProjectNumber.DataField = "ProjectNumber";
            this.txtProjectNumber.Height = 0.17F;
            this.txtProjectNumber.Left = 0.06F;
            this.txtProjectNumber.Name = "txtProjectNumber";
            this.txtProjectNumber.Style = "font-family: Tahoma; font-size: 8pt";
            this.txtProjectNumber.Text = "txtProjectNumber";
            this.txtProjectNumber.Top = 0.5700001F;
            this.txtProjectNumber.Width = 3F;
            // 
            // txtProjectFile
            // 
            this.txtProjectFile.CanGrow = false;
            this.txtProjectFile.DataField = "ProjectFile";
            this.txtProjectFile.Height = 0.17F;
            this.txtProjectFile.Left = 0.06F;
            this.txtProjectFile.Name = "txtProjectFile";
            this.txtProjectFile.Style = "font-family: Tahoma; font-size: 8pt";
            this.txtProjectFile.Text = "txtProjectFile";
            this.txtProjectFile.Top = 0.7399997F;
            this.txtProjectFile.Width = 3F;
            // 
            // txtProjectLocation
            // 
            this.txtProjectLocation.CanGrow = false;
            this.txtProjectLocation.DataField = "ProjectLocation";
            this.txtProjectLocation.Height = 0.17F;
            this.txtProjectLocation.Left = 3.94F;
            this.txtProjectLocation.Name = "txtProjectLocation";
            this.txtProjectLocation.Style = "font-family: Tahoma; font-size: 8pt; font-weight: bold";
            this.txtProjectLocation.Text = "txtProjectLocation";
            this.txtProjectLocation.Top = 0.4F;
            this.txtProjectLocation.Width = 3F;
            // 
            // groupFooter1
            // 
            this.groupFooter1.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtVersion});
            this.groupFooter1.Height = 0.1874999F;
            this.groupFooter1.Name = "groupFooter1";
            // 
            // txtVersion
            // 
            this.txtVersion.DataField = "Version";
            this.txtVersion.Height = 0.17F;
            this.txtVersion.Left = 4.76F;
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.Style = "color: #BEBEBE; font-size: 8pt; text-align: right";
            this.txtVersion.Text = "txtVersion";
            this.txtVersion.Top = 0F;
            this.txtVersion.Width = 2.115F;
            // 
            // EvaluationMessagesReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 6.932001F;
            this.Sections.Add(this.groupHeader1);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter1);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; fo" +
                        "nt-size: 10pt; color: Black", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: ital" +
                        "ic", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.textBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtprojectName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectLocation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtVersion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}				
		#endregion
	}
}

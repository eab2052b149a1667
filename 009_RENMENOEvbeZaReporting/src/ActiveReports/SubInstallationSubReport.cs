/*
 * Single-section subreport on a grey background. It prints a bold headline line and a details line
 * for each item of the string adapter list it is given. Both text boxes use the "Checklist" style,
 * which is 8pt Tahoma.
 */
using System.Collections.Generic;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using RENMENO.EvbeZa.Contracts;
using System.ComponentModel;
using System.Drawing;
using RENMENO.EvbeZa.Reporting.Adapters;

namespace RENMENO.EvbeZa.Reporting.ActiveReports
{
    public class SubInstallationSubReport : ActiveReportBase
    {


        #region ActiveReports Designer generated code

        private DataDynamics.ActiveReports.Detail detail;
        private DataDynamics.ActiveReports.TextBox txtGeneratorHeadline;
        private DataDynamics.ActiveReports.TextBox txtGeneratorDetails;

        protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		} 

        private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SubInstallationSubReport));
            this.detail = new DataDynamics.ActiveReports.Detail();
            this.txtGeneratorHeadline = new DataDynamics.ActiveReports.TextBox();
            this.txtGeneratorDetails = new DataDynamics.ActiveReports.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.txtGeneratorHeadline)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtGeneratorDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtGeneratorHeadline,
            this.txtGeneratorDetails});
            this.detail.Height = 0.4F;
            this.detail.Name = "detail";
            // 
            // txtGeneratorHeadline
            // 
            this.txtGeneratorHeadline.ClassName = "Checklist";
            this.txtGeneratorHeadline.DataField = "GeneratorHeadline";
            this.txtGeneratorHeadline.Height = 0.17F;
            this.txtGeneratorHeadline.Left = 0.06F;
            this.txtGeneratorHeadline.Name = "txtGeneratorHeadline";
            this.txtGeneratorHeadline.Style = "font-weight: bold";
            this.txtGeneratorHeadline.Text = "txtGeneratorHeadline";
            this.txtGeneratorHeadline.Top = 0.04F;
            this.txtGeneratorHeadline.Width = 6.88F;
            // 
            // txtGeneratorDetails
            // 
            this.txtGeneratorDetails.ClassName = "Checklist";
            this.txtGeneratorDetails.DataField = "GeneratorDetails";
            this.txtGeneratorDetails.Height = 0.16F;
            this.txtGeneratorDetails.Left = 0.06F;
            this.txtGeneratorDetails.Name = "txtGeneratorDetails";
            this.txtGeneratorDetails.Text = "txtGeneratorDetails";
            this.txtGeneratorDetails.Top = 0.2F;
            this.txtGeneratorDetails.Width = 6.88F;
            // 
            // SubInstallationSubReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7F;
            this.Sections.Add(this.detail);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-weight: normal; font-size: 10" +
                        "pt; color: Black; font-family: \"Tahoma\"; ddo-char-set: 186", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-family: \"Tahoma\"; font-weight: bo" +
                        "ld; color: White; background-color: #828EA4; font-size: 10pt; ddo-char-set: 186" +
                        "", "TableHeading", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-weight: normal; color: Black; fo" +
                        "nt-family: \"Tahoma\"; font-size: 8pt; ddo-char-set: 186", "Checklist", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.txtGeneratorHeadline)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtGeneratorDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		#endregion

        /// <summary>
        /// The layout is built first, Asian fonts are applied next, and data binding comes last.
        /// The DataField names are resolved against each item's properties.
        /// </summary>
        public SubInstallationSubReport(IList<StringPrintAdapter> dataSource)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            InitializeAsianLanguages();

            this.DataSource = dataSource;
        }
    }
}

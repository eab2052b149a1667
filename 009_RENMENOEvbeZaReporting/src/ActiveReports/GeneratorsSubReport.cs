/*
 * Prints one two-line block per generator adapter in the bound list. GeneratorName appears in bold
 * on the first line, and GeneratorDetails appears indented in smaller type below it. The
 * constructor builds the layout before it binds the list.
 */
using System.Collections.Generic;
using System.Resources;
using RENMENO.EvbeZa.Reporting.Adapters;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using DataDynamics.ActiveReports.Export.Pdf;

namespace RENMENO.EvbeZa.Reporting.ActiveReports
{
    public class GeneratorsSubReport : ActiveReportBase
    {
        private Detail detail;
        private TextBox txtGeneratorName;
        private TextBox txtGeneratorDetails;

        public GeneratorsSubReport(IList<GeneratorPrintAdapter> dataSource)
        {
            InitializeComponent();
            InitializeAsianLanguages();

            DataSource = dataSource;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            ResourceManager resources = new System.Resources.ResourceManager(typeof(GeneratorsSubReport));
            this.detail = new DataDynamics.ActiveReports.Detail();
            this.txtGeneratorName = new DataDynamics.ActiveReports.TextBox();
            this.txtGeneratorDetails = new DataDynamics.ActiveReports.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.txtGeneratorName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtGeneratorDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            //
            // detail
            //
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtGeneratorName,
            this.txtGeneratorDetails});
            this.detail.Height = 0.42F;
            this.detail.Name = "detail";
            //
            // txtGeneratorName
            //
            this.txtGeneratorName.DataField = "GeneratorName";
            this.txtGeneratorName.Height = 0.2F;
            this.txtGeneratorName.Left = 0F;
            this.txtGeneratorName.Name = "txtGeneratorName";
            this.txtGeneratorName.Style = "font-weight: bold";
            this.txtGeneratorName.Text = "txtGeneratorName";
            this.txtGeneratorName.Top = 0F;
            this.txtGeneratorName.Width = 6.88F;
            //
            // txtGeneratorDetails
            //
            this.txtGeneratorDetails.DataField = "GeneratorDetails";
            this.txtGeneratorDetails.Height = 0.17F;
            this.txtGeneratorDetails.Left = 0.155F;
            this.txtGeneratorDetails.Name = "txtGeneratorDetails";
            this.txtGeneratorDetails.Style = "font-size: 8.5pt";
            this.txtGeneratorDetails.Text = "txtGeneratorDetails";
            this.txtGeneratorDetails.Top = 0.18F;
            this.txtGeneratorDetails.Width = 6.725F;
            //
            // GeneratorsSubReport
            //
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 6.880002F;
            this.Sections.Add(this.detail);
            DDCssLib.StyleSheetRule styleSheetRule1 = new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-weight: normal; font-size: 10" +
            "pt; color: Black; font-family: \"Tahoma\"; ddo-char-set: 186", "Normal");
            this.StyleSheet.Add(styleSheetRule1);
            DDCssLib.StyleSheetRule styleSheetRule2 = new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-family: \"Tahoma\"; font-weig" +
            "ht: bold; color: White; background-color: #828EA4; font-size: 10pt; ddo-char-" +
            "set: 186", "TableHeading", "Normal");
            this.StyleSheet.Add(styleSheetRule2);
            ((System.ComponentModel.ISupportInitialize)(this.txtGeneratorName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtGeneratorDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}

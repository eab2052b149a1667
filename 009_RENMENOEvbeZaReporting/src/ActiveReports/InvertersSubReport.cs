/*
 * Subreport that lists inverter types, each as a picture with its name beside it. The detail
 * section prints in two columns, filled across and then down, and is bound to the adapter list
 * passed in.
 */
using System.Collections.Generic;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using RENMENO.EvbeZa.Contracts;
using RENMENO.EvbeZa.Reporting.Properties;
using System.ComponentModel;
using RENMENO.EvbeZa.Reporting.Adapters;

namespace RENMENO.EvbeZa.Reporting.ActiveReports
{
    public class InvertersSubReport : ActiveReportBase
    {
        public InvertersSubReport(IList<InverterPrintAdapter> dataSource)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // This is called after InitializeComponent so that the name TextBox exists when fonts
            // are swapped.
            InitializeAsianLanguages();

            this.DataSource = dataSource;
        }

        #region ActiveReports Designer generated code

        private DataDynamics.ActiveReports.Detail detail;
        private DataDynamics.ActiveReports.TextBox txtInverterTypeName;
        /// <summary>
        /// Bound through DataField to InverterTypeImage on each adapter item.
        /// </summary>
        private DataDynamics.ActiveReports.Picture picInverterTypeImage;


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InvertersSubReport));
            this.detail = new DataDynamics.ActiveReports.Detail();
            this.txtInverterTypeName = new DataDynamics.ActiveReports.TextBox();
            this.picInverterTypeImage = new DataDynamics.ActiveReports.Picture();
            ((System.ComponentModel.ISupportInitialize)(this.txtInverterTypeName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picInverterTypeImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnCount = 2;
            this.detail.ColumnDirection = DataDynamics.ActiveReports.ColumnDirection.AcrossDown;
            this.detail.ColumnSpacing = 0.2F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtInverterTypeName,
            this.picInverterTypeImage});
            this.detail.Height = 0.36F;
            this.detail.Name = "detail";
            // 
            // txtInverterTypeName
            // 
            this.txtInverterTypeName.DataField = "InverterTypeName";
            this.txtInverterTypeName.Height = 0.2F;
            this.txtInverterTypeName.Left = 0.3F;
            this.txtInverterTypeName.Name = "txtInverterTypeName";
            this.txtInverterTypeName.Style = "font-weight: bold";
            this.txtInverterTypeName.Text = "txtInverterTypeName";
            this.txtInverterTypeName.Top = 0.07F;
            this.txtInverterTypeName.Width = 2.99F;
            // 
            // picInverterTypeImage
            // 
            this.picInverterTypeImage.DataField = "InverterTypeImage";
            this.picInverterTypeImage.Height = 0.3F;
            this.picInverterTypeImage.ImageData = null;
            this.picInverterTypeImage.Left = 0F;
            this.picInverterTypeImage.Name = "picInverterTypeImage";
            this.picInverterTypeImage.Top = 0.02F;
            this.picInverterTypeImage.Width = 0.3F;
            // 
            // InvertersSubReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 6.88F;
            this.Sections.Add(this.detail);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-weight: normal; font-size: 10" +
                        "pt; color: Black; font-family: \"Tahoma\"; ddo-char-set: 186", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-family: \"Tahoma\"; font-weight: bo" +
                        "ld; color: White; background-color: #828EA4; font-size: 10pt; ddo-char-set: 186" +
                        "", "TableHeading", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.txtInverterTypeName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picInverterTypeImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

        #endregion
    }
}

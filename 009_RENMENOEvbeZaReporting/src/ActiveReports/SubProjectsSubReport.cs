/*
 * Prints each sub project as a group keyed on SubProjectID, with sections in this order: headline,
 * state warning, a generators sub report, an inverters sub report, and a thin closing footer. The
 * format handlers read subProjectPrintAdapterList[currentSubProject] to fill the two sub report
 * slots. Only the sub project footer advances the counter, so both slots of a group use the same
 * entry. The counter matches the list only while each entry forms its own group, meaning adjacent
 * entries need different SubProjectID values. Otherwise one footer would cover several entries and
 * the following groups would show the wrong data.
 */
using System.Collections.Generic;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using RENMENO.EvbeZa.Reporting.Adapters;

namespace RENMENO.EvbeZa.Reporting.ActiveReports
{
    /// <summary>
    /// This sub report present the sub projects list on the initial report window. 
    /// </summary>
    public class SubProjectsSubReport : ActiveReportBase
    {
        #region RDLC Designer forms
        // ReSharper disable InconsistentNaming
        private Detail generatorsDetail;
        /// <summary>
        /// Starts a new group whenever SubProjectID changes. GroupKeepTogether.All asks the engine
        /// to keep the whole group on one page.
        /// </summary>
        private GroupHeader subProjectgroupHeader;
        private GroupFooter subProjectGroupFooter;
        private TextBox txtSubProjectHeadline;
        private SubReport rptGeneratorsSubReport; 
        /// <summary>
        /// Carries the red state warning. CanShrink on both this band and its text box lets the
        /// band collapse when a sub project has no warning text.
        /// </summary>
        private GroupHeader generatorsGroupHeader; 
        // ReSharper restore InconsistentNaming
        private GroupFooter generatorsGroupFooter;
        /// <summary>
        /// Placed in the generators footer so the inverters print after the generators detail of
        /// the same sub project.
        /// </summary>
        private SubReport rptInvertersSubReport;
        private TextBox txtSubProjectStateWarning;
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SubProjectsSubReport" /> class.
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        public SubProjectsSubReport(IList<SubProjectPrintAdapter> dataSource)
        {
            InitializeComponent();
            InitializeAsianLanguages();

            // Typed copy of the bound list, used by the format handlers to reach the Generators
            // and Inverters of each sub project.
            subProjectPrintAdapterList = dataSource;
            DataSource = dataSource;
        }
        #endregion

        #region Initialize RDLC Designer forms methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Designer generated code
        // ReSharper disable PossibleUnintendedReferenceComparison

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SubProjectsSubReport));
            this.generatorsDetail = new DataDynamics.ActiveReports.Detail();
            this.rptGeneratorsSubReport = new DataDynamics.ActiveReports.SubReport();
            this.subProjectgroupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.txtSubProjectHeadline = new DataDynamics.ActiveReports.TextBox();
            this.subProjectGroupFooter = new DataDynamics.ActiveReports.GroupFooter();
            this.generatorsGroupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.txtSubProjectStateWarning = new DataDynamics.ActiveReports.TextBox();
            this.generatorsGroupFooter = new DataDynamics.ActiveReports.GroupFooter();
            this.rptInvertersSubReport = new DataDynamics.ActiveReports.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this.txtSubProjectHeadline)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSubProjectStateWarning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // generatorsDetail
            // 
            this.generatorsDetail.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
            this.generatorsDetail.ColumnSpacing = 0F;
            this.generatorsDetail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.rptGeneratorsSubReport});
            this.generatorsDetail.Height = 0.24F;
            this.generatorsDetail.Name = "generatorsDetail";
            this.generatorsDetail.Format += new System.EventHandler(this.generatorsDetail_Format);
            // 
            // rptGeneratorsSubReport
            // 
            this.rptGeneratorsSubReport.CloseBorder = false;
            this.rptGeneratorsSubReport.Height = 0.2F;
            this.rptGeneratorsSubReport.Left = 0.06F;
            this.rptGeneratorsSubReport.Name = "rptGeneratorsSubReport";
            this.rptGeneratorsSubReport.Report = null;
            this.rptGeneratorsSubReport.ReportName = "rptGeneratorsSubReport";
            this.rptGeneratorsSubReport.Top = 0.04F;
            this.rptGeneratorsSubReport.Width = 6.88F;
            // 
            // subProjectgroupHeader
            // 
            this.subProjectgroupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtSubProjectHeadline});
            this.subProjectgroupHeader.DataField = "SubProjectID";
            this.subProjectgroupHeader.GroupKeepTogether = DataDynamics.ActiveReports.GroupKeepTogether.All;
            this.subProjectgroupHeader.Height = 0.35F;
            this.subProjectgroupHeader.Name = "subProjectgroupHeader";
            // 
            // txtSubProjectHeadline
            // 
            this.txtSubProjectHeadline.ClassName = "TableHeading";
            this.txtSubProjectHeadline.DataField = "SubProjectHeadline";
            this.txtSubProjectHeadline.Height = 0.3F;
            this.txtSubProjectHeadline.Left = 0F;
            this.txtSubProjectHeadline.Name = "txtSubProjectHeadline";
            this.txtSubProjectHeadline.Padding = new DataDynamics.ActiveReports.PaddingEx(5, 4, 5, 4);
            this.txtSubProjectHeadline.Text = "txtSubProjectHeadline";
            this.txtSubProjectHeadline.Top = 0F;
            this.txtSubProjectHeadline.Width = 8.417001F;
            // 
            // subProjectGroupFooter
            // 
            this.subProjectGroupFooter.Height = 0.045F;
            this.subProjectGroupFooter.Name = "subProjectGroupFooter";
            this.subProjectGroupFooter.Format += new System.EventHandler(this.subProjectGroupFooter_Format);
            // 
            // generatorsGroupHeader
            // 
            this.generatorsGroupHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
            this.generatorsGroupHeader.CanShrink = true;
            this.generatorsGroupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtSubProjectStateWarning});
            this.generatorsGroupHeader.Height = 0.24F;
            this.generatorsGroupHeader.Name = "generatorsGroupHeader";
            // 
            // txtSubProjectStateWarning
            // 
            this.txtSubProjectStateWarning.CanShrink = true;
            this.txtSubProjectStateWarning.DataField = "SubProjectStateWarning";
            this.txtSubProjectStateWarning.Height = 0.2F;
            this.txtSubProjectStateWarning.Left = 0.06F;
            this.txtSubProjectStateWarning.Name = "txtSubProjectStateWarning";
            this.txtSubProjectStateWarning.Style = "color: Red; font-weight: bold; text-align: center";
            this.txtSubProjectStateWarning.Text = "txtSubProjectStateWarning";
            this.txtSubProjectStateWarning.Top = 0.04F;
            this.txtSubProjectStateWarning.Width = 6.88F;
            // 
            // generatorsGroupFooter
            // 
            this.generatorsGroupFooter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
            this.generatorsGroupFooter.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.rptInvertersSubReport});
            this.generatorsGroupFooter.Height = 0.26F;
            this.generatorsGroupFooter.Name = "generatorsGroupFooter";
            this.generatorsGroupFooter.Format += new System.EventHandler(this.generatorsGroupFooter_Format);
            // 
            // rptInvertersSubReport
            // 
            this.rptInvertersSubReport.CloseBorder = false;
            this.rptInvertersSubReport.Height = 0.2F;
            this.rptInvertersSubReport.Left = 0.06F;
            this.rptInvertersSubReport.Name = "rptInvertersSubReport";
            this.rptInvertersSubReport.Report = null;
            this.rptInvertersSubReport.ReportName = "rptInvertersSubReport";
            this.rptInvertersSubReport.Top = 0F;
            this.rptInvertersSubReport.Width = 6.88F;
            // 
            // Report
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7F;
            this.Sections.Add(this.subProjectgroupHeader);
            this.Sections.Add(this.generatorsGroupHeader);
            this.Sections.Add(this.generatorsDetail);
            this.Sections.Add(this.generatorsGroupFooter);
            this.Sections.Add(this.subProjectGroupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt" +
                        "; color: Black; font-family: \"Tahoma\"; ddo-char-set: 186", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-family: \"Tahoma\"; font-weight: bol" +
                        "d; color: White; background-color: #828EA4; font-size: 10pt; ddo-char-set: 186", "TableHeading", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.txtSubProjectHeadline)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSubProjectStateWarning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        // ReSharper restore PossibleUnintendedReferenceComparison
        #endregion


        #endregion

        #region EventHandler

        #region Generators

        /// <summary>
        /// Handles the Format event of the generatorsDetail control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void generatorsDetail_Format(object sender, System.EventArgs e)
        {
            // With entries P1 and P2, the detail in P1's group reads index 0 and puts P1's
            // generators here.
            rptGeneratorsSubReport.Report = new GeneratorsSubReport(subProjectPrintAdapterList[currentSubProject].Generators);
        }
        #endregion

        #region Inverters

        /// <summary>
        /// Handles the Format event of the generatorsGroupFooter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void generatorsGroupFooter_Format(object sender, System.EventArgs e)
        {
            // Still reads the same index as the detail, because the counter moves only in
            // subProjectGroupFooter_Format, which formats after this footer.
            rptInvertersSubReport.Report = new InvertersSubReport(subProjectPrintAdapterList[currentSubProject].Inverters);
        }
        #endregion

        #region SubProject

        #region Private fields

        /// <summary>
        /// Handles the Format event of the subProjectGroupFooter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void subProjectGroupFooter_Format(object sender, System.EventArgs e)
        {
            // Moves to the next entry only after both sub reports of this group have been built.
            // With two entries, the index goes from 0 to 1 here.
            currentSubProject++;
        }
        private IList<SubProjectPrintAdapter> subProjectPrintAdapterList;
        /// <summary>
        /// Starts at 0, matching the first group printed.
        /// </summary>
        private int currentSubProject;
        #endregion
 
        #endregion
    #endregion
    }
}

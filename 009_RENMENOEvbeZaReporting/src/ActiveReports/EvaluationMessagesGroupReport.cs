/*
 * Prints one block per evaluation message group: a coloured heading band with the group's state
 * icon and name, and a sub report slot below it for that group's messages. The constructor binds
 * the list as DataSource and also keeps it in a typed field. Each time the detail band formats,
 * detail_Format builds an EvaluationMessagesItemReport from the Messages of the group at
 * currentMessageItem and then advances the counter. Headings and message lists stay paired only
 * while the detail formats once per list entry, in list order.
 */
using System.Collections.Generic;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using RENMENO.EvbeZa.Reporting.Adapters;

namespace RENMENO.EvbeZa.Reporting.ActiveReports
{
    /// <summary>
    /// This report is the sub report which is on the top of the initial print report.
    /// </summary>
    public class EvaluationMessagesGroupReport : ActiveReportBase
    {
        #region RDLC Designer forms
        // ReSharper disable InconsistentNaming
        private Detail detail;
        /// <summary>
        /// Slot for the current group's message items; it is empty at design time and a new report
        /// is placed in it on every detail format.
        /// </summary>
        private SubReport rptItemsSubReport;
        /// <summary>
        /// Supplies the TableHeading background across the full width behind the icon and name; its
        /// own text stays null.
        /// </summary>
        private  TextBox textBox2;
        private TextBox textBox3;
        private Picture picture1;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationMessagesGroupReport" /> class.
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        public EvaluationMessagesGroupReport(IList<EvaluationMessagesGroupPrintAdapter> dataSource)
        {
            InitializeComponent();
            InitializeAsianLanguages();
            // DataSource fills the bound fields "Name" and "StateIcon", while this field gives
            // detail_Format typed access to each group's Messages.
            this.dataSource = dataSource;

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

        private IList<EvaluationMessagesGroupPrintAdapter> dataSource;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EvaluationMessagesGroupReport));
            this.detail = new DataDynamics.ActiveReports.Detail();
            this.rptItemsSubReport = new DataDynamics.ActiveReports.SubReport();
            this.textBox2 = new DataDynamics.ActiveReports.TextBox();
            this.textBox3 = new DataDynamics.ActiveReports.TextBox();
            this.picture1 = new DataDynamics.ActiveReports.Picture();
            ((System.ComponentModel.ISupportInitialize)(this.textBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.rptItemsSubReport,
            this.textBox2,
            this.textBox3,
            this.picture1});
            this.detail.Height = 0.5437499F;
            this.detail.KeepTogether = true;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // rptItemsSubReport
            // 
            this.rptItemsSubReport.CloseBorder = false;
            this.rptItemsSubReport.Height = 0.2F;
            this.rptItemsSubReport.Left = 0F;
            this.rptItemsSubReport.Name = "rptItemsSubReport";
            this.rptItemsSubReport.Report = null;
            this.rptItemsSubReport.ReportName = "rptItemsSubReport";
            this.rptItemsSubReport.Top = 0.344F;
            this.rptItemsSubReport.Width = 8.969F;
            // 
            // textBox2
            // 
            this.textBox2.ClassName = "TableHeading";
            this.textBox2.Height = 0.3F;
            this.textBox2.Left = 0F;
            this.textBox2.Name = "textBox2";
            this.textBox2.Padding = new DataDynamics.ActiveReports.PaddingEx(5, 4, 5, 4);
            this.textBox2.Text = null;
            this.textBox2.Top = 0F;
            this.textBox2.Width = 8.969F;
            // 
            // textBox3
            // 
            this.textBox3.DataField = "Name";
            this.textBox3.Height = 0.3F;
            this.textBox3.Left = 0.255F;
            this.textBox3.Name = "textBox3";
            this.textBox3.Padding = new DataDynamics.ActiveReports.PaddingEx(5, 4, 5, 4);
            this.textBox3.Style = "color: White; font-weight: bold; ddo-char-set: 1";
            this.textBox3.Text = "txtName";
            this.textBox3.Top = 0F;
            this.textBox3.Width = 8.714F;
            // 
            // picture1
            // 
            this.picture1.DataField = "StateIcon";
            this.picture1.Height = 0.17F;
            this.picture1.HyperLink = null;
            this.picture1.ImageData = null;
            this.picture1.Left = 0.085F;
            this.picture1.Name = "picture1";
            this.picture1.Top = 0.067F;
            this.picture1.Width = 0.17F;
            // 
            // MessagesGroupReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 8.969001F;
            this.Sections.Add(this.detail);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt" +
                        "; color: Black; font-family: \"Tahoma\"; ddo-char-set: 186", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-family: \"Tahoma\"; font-weight: bol" +
                        "d; color: White; background-color: #828EA4; font-size: 10pt; ddo-char-set: 186", "TableHeading", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.textBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        // ReSharper restore PossibleUnintendedReferenceComparison
        #endregion

        #endregion

        #region EventHandler

        /// <summary>
        /// Handles the Format event of the detail control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void detail_Format(object sender, System.EventArgs e)
        {
            // The index comes from the counter, not from the bound row. With groups A and B, the
            // first format uses index 0 (A's messages) and the second uses index 1 (B's).
            rptItemsSubReport.Report = new EvaluationMessagesItemReport(dataSource[currentMessageItem].Messages); 
            currentMessageItem++;
        }
        #endregion
        /// <summary>
        /// Index of the group whose detail band formats next; it starts at 0 and rises by one per
        /// detail format.
        /// </summary>
        private int currentMessageItem;

    }
}

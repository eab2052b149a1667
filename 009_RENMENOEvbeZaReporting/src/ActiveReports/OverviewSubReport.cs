/*
 * Builds the overview section of a printed report from a list of OverviewPrintAdapter records,
 * with letterhead and customer address at the top, project fields, nested sub-projects and results
 * reports, optional project notes, and a closing footer with legal notice, version and signature
 * line. The constructor lays out the controls, then binds the list. The Format handlers then read
 * the first list element to create the child reports and to decide whether the notes footer shows.
 */
namespace RENMENO.EvbeZa.Reporting.ActiveReports
{
  public class OverviewSubReport : ActiveReportBase
  {
    #region ActiveReport Designer generated code
    /// <summary>
    /// Required method for ActiveReport support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    public OverviewSubReport(System.Collections.Generic.IList<RENMENO.EvbeZa.Reporting.Adapters.OverviewPrintAdapter> dataSource)
    {
      //
      // Required for ActiveReport support
      //
      InitializeComponent();

      InitializeAsianLanguages(); // Activate Asian font support

      // Kept because every Format handler indexes element 0, so the list needs at least one entry
      // before rendering.
      overviewPrintAdapterList = dataSource;

      //
      // Set reports DataSource
      //
      this.DataSource = dataSource;
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }

    #region ActiveReports Designer generated code
    private DataDynamics.ActiveReports.Detail subProjectsDetail;
    private DataDynamics.ActiveReports.SubReport rptSubProjectsSubReport;
    private DataDynamics.ActiveReports.GroupHeader subProjectsGroupHeader;
    private DataDynamics.ActiveReports.TextBox txtProjectName;
    private DataDynamics.ActiveReports.TextBox txtProjectNumber;
    private DataDynamics.ActiveReports.TextBox txtProjectFile;
    private DataDynamics.ActiveReports.TextBox tctProjectLocation;
    private DataDynamics.ActiveReports.TextBox txtLocationVoltage;
    private DataDynamics.ActiveReports.TextBox txtProjectNameLabel;
    private DataDynamics.ActiveReports.TextBox txtProjectNumberLabel;
    private DataDynamics.ActiveReports.TextBox txtProjectFileLabel;
    private DataDynamics.ActiveReports.GroupFooter subProjectsGroupFooter;
    private DataDynamics.ActiveReports.GroupHeader projectInfoGroupHeader;
    private DataDynamics.ActiveReports.GroupFooter projectInfoGroupFooter;
    private DataDynamics.ActiveReports.GroupHeader overViewGroupHeader;
    private DataDynamics.ActiveReports.GroupFooter overViewGroupFooter;
    private DataDynamics.ActiveReports.Picture picLetterheadLogo;
    private DataDynamics.ActiveReports.TextBox txtLetterheadText;
    private DataDynamics.ActiveReports.SubReport rptResultsSubReport;
    private DataDynamics.ActiveReports.TextBox txtProjectNotesLabel;
    private DataDynamics.ActiveReports.TextBox txtProjectNotes;
    private DataDynamics.ActiveReports.TextBox txtLegalNotice;
    private DataDynamics.ActiveReports.TextBox txtVersion;
    private DataDynamics.ActiveReports.TextBox txtSignatureLabel;
    private DataDynamics.ActiveReports.Line line2;
    private DataDynamics.ActiveReports.TextBox txtLetterheadLine;
    private DataDynamics.ActiveReports.TextBox txtCustomerAddress;
    private DataDynamics.ActiveReports.TextBox txtImportetWeatherData;
    /// <summary>
    /// Same list as DataSource; read only through its first element.
    /// </summary>
    private System.Collections.Generic.IList<RENMENO.EvbeZa.Reporting.Adapters.OverviewPrintAdapter> overviewPrintAdapterList;

    /// <summary>
    /// Sections are added headers outermost first, then the detail, then footers innermost first,
    /// which sets how the groups nest.
    /// </summary>
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OverviewSubReport));
      this.subProjectsDetail = new DataDynamics.ActiveReports.Detail();
      this.rptSubProjectsSubReport = new DataDynamics.ActiveReports.SubReport();
      this.subProjectsGroupHeader = new DataDynamics.ActiveReports.GroupHeader();
      this.txtProjectName = new DataDynamics.ActiveReports.TextBox();
      this.txtProjectNumber = new DataDynamics.ActiveReports.TextBox();
      this.txtProjectFile = new DataDynamics.ActiveReports.TextBox();
      this.tctProjectLocation = new DataDynamics.ActiveReports.TextBox();
      this.txtLocationVoltage = new DataDynamics.ActiveReports.TextBox();
      this.txtProjectNameLabel = new DataDynamics.ActiveReports.TextBox();
      this.txtProjectNumberLabel = new DataDynamics.ActiveReports.TextBox();
      this.txtProjectFileLabel = new DataDynamics.ActiveReports.TextBox();
      this.txtImportetWeatherData = new DataDynamics.ActiveReports.TextBox();
      this.subProjectsGroupFooter = new DataDynamics.ActiveReports.GroupFooter();
      this.rptResultsSubReport = new DataDynamics.ActiveReports.SubReport();
      this.projectInfoGroupHeader = new DataDynamics.ActiveReports.GroupHeader();
      this.projectInfoGroupFooter = new DataDynamics.ActiveReports.GroupFooter();
      this.txtProjectNotesLabel = new DataDynamics.ActiveReports.TextBox();
      this.txtProjectNotes = new DataDynamics.ActiveReports.TextBox();
      this.overViewGroupHeader = new DataDynamics.ActiveReports.GroupHeader();
      this.picLetterheadLogo = new DataDynamics.ActiveReports.Picture();
      this.txtLetterheadText = new DataDynamics.ActiveReports.TextBox();
      this.txtLetterheadLine = new DataDynamics.ActiveReports.TextBox();
      this.txtCustomerAddress = new DataDynamics.ActiveReports.TextBox();
      this.overViewGroupFooter = new DataDynamics.ActiveReports.GroupFooter();
      this.txtLegalNotice = new DataDynamics.ActiveReports.TextBox();
      this.txtVersion = new DataDynamics.ActiveReports.TextBox();
      this.txtSignatureLabel = new DataDynamics.ActiveReports.TextBox();
      this.line2 = new DataDynamics.ActiveReports.Line();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectName)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectNumber)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectFile)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tctProjectLocation)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtLocationVoltage)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectNameLabel)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectNumberLabel)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectFileLabel)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtImportetWeatherData)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectNotesLabel)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectNotes)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.picLetterheadLogo)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtLetterheadText)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtLetterheadLine)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtCustomerAddress)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtLegalNotice)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtVersion)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtSignatureLabel)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      // 
      // subProjectsDetail
      // 
      this.subProjectsDetail.ColumnSpacing = 0F;
      this.subProjectsDetail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.rptSubProjectsSubReport});
      this.subProjectsDetail.Height = 0.2F;
      this.subProjectsDetail.Name = "subProjectsDetail";
      this.subProjectsDetail.Format += new System.EventHandler(this.subProjectsDetail_Format);
      // 
      // rptSubProjectsSubReport
      // 
      this.rptSubProjectsSubReport.CloseBorder = false;
      this.rptSubProjectsSubReport.Height = 0.2F;
      this.rptSubProjectsSubReport.Left = 0F;
      this.rptSubProjectsSubReport.Name = "rptSubProjectsSubReport";
      this.rptSubProjectsSubReport.Report = null;
      this.rptSubProjectsSubReport.ReportName = "rptSubProjectsSubReport";
      this.rptSubProjectsSubReport.Top = 0F;
      this.rptSubProjectsSubReport.Width = 7F;
      // 
      // subProjectsGroupHeader
      // 
      this.subProjectsGroupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtProjectName,
            this.txtProjectNumber,
            this.txtProjectFile,
            this.tctProjectLocation,
            this.txtLocationVoltage,
            this.txtProjectNameLabel,
            this.txtProjectNumberLabel,
            this.txtProjectFileLabel,
            this.txtImportetWeatherData});
      this.subProjectsGroupHeader.Height = 0.92F;
      this.subProjectsGroupHeader.Name = "subProjectsGroupHeader";
      // 
      // txtProjectName
      // 
      this.txtProjectName.CanGrow = false;
      this.txtProjectName.DataField = "ProjectName";
      this.txtProjectName.Height = 0.2F;
      this.txtProjectName.Left = 1.58F;
      this.txtProjectName.MultiLine = false;
      this.txtProjectName.Name = "txtProjectName";
      this.txtProjectName.Style = "font-weight: bold";
      this.txtProjectName.Text = "txtProjectName";
      this.txtProjectName.Top = 0.2F;
      this.txtProjectName.Width = 2.024F;
      // 
      // txtProjectNumber
      // 
      this.txtProjectNumber.CanGrow = false;
      this.txtProjectNumber.DataField = "ProjectNumber";
      this.txtProjectNumber.Height = 0.2F;
      this.txtProjectNumber.Left = 1.58F;
      this.txtProjectNumber.MultiLine = false;
      this.txtProjectNumber.Name = "txtProjectNumber";
      this.txtProjectNumber.Text = "txtProjectNumber";
      this.txtProjectNumber.Top = 0.3999999F;
      this.txtProjectNumber.Width = 2.024F;
      // 
      // txtProjectFile
      // 
      this.txtProjectFile.CanGrow = false;
      this.txtProjectFile.DataField = "ProjectFile";
      this.txtProjectFile.Height = 0.2F;
      this.txtProjectFile.Left = 1.58F;
      this.txtProjectFile.MultiLine = false;
      this.txtProjectFile.Name = "txtProjectFile";
      this.txtProjectFile.Text = "txtProjectFile";
      this.txtProjectFile.Top = 0.5999998F;
      this.txtProjectFile.Width = 2.024F;
      // 
      // tctProjectLocation
      // 
      this.tctProjectLocation.CanGrow = false;
      this.tctProjectLocation.DataField = "ProjectLocation";
      this.tctProjectLocation.Height = 0.2F;
      this.tctProjectLocation.Left = 4F;
      this.tctProjectLocation.Name = "tctProjectLocation";
      this.tctProjectLocation.Style = "font-weight: bold";
      this.tctProjectLocation.Text = "txtProjectLocation";
      this.tctProjectLocation.Top = 0.2F;
      this.tctProjectLocation.Width = 2.94F;
      // 
      // txtLocationVoltage
      // 
      this.txtLocationVoltage.DataField = "LocationVoltage";
      this.txtLocationVoltage.Height = 0.2F;
      this.txtLocationVoltage.Left = 4F;
      this.txtLocationVoltage.Name = "txtLocationVoltage";
      this.txtLocationVoltage.Text = "txtLocationVoltage";
      this.txtLocationVoltage.Top = 0.5999998F;
      this.txtLocationVoltage.Width = 2.94F;
      // 
      // txtProjectNameLabel
      // 
      this.txtProjectNameLabel.CanGrow = false;
      this.txtProjectNameLabel.DataField = "ProjectNameLabel";
      this.txtProjectNameLabel.Height = 0.2F;
      this.txtProjectNameLabel.Left = 0.05999998F;
      this.txtProjectNameLabel.MultiLine = false;
      this.txtProjectNameLabel.Name = "txtProjectNameLabel";
      this.txtProjectNameLabel.Style = "font-weight: bold";
      this.txtProjectNameLabel.Text = "txtProjectNameLabel";
      this.txtProjectNameLabel.Top = 0.2F;
      this.txtProjectNameLabel.Width = 1.395F;
      // 
      // txtProjectNumberLabel
      // 
      this.txtProjectNumberLabel.CanGrow = false;
      this.txtProjectNumberLabel.DataField = "ProjectNumberLabel";
      this.txtProjectNumberLabel.Height = 0.2F;
      this.txtProjectNumberLabel.Left = 0.05999998F;
      this.txtProjectNumberLabel.MultiLine = false;
      this.txtProjectNumberLabel.Name = "txtProjectNumberLabel";
      this.txtProjectNumberLabel.Style = "font-weight: bold";
      this.txtProjectNumberLabel.Text = "txtProjectNumberLabel";
      this.txtProjectNumberLabel.Top = 0.3999999F;
      this.txtProjectNumberLabel.Width = 1.395F;
      // 
      // txtProjectFileLabel
      // 
      this.txtProjectFileLabel.CanGrow = false;
      this.txtProjectFileLabel.DataField = "ProjectFileLabel";
      this.txtProjectFileLabel.Height = 0.2F;
      this.txtProjectFileLabel.Left = 0.05999999F;
      this.txtProjectFileLabel.MultiLine = false;
      this.txtProjectFileLabel.Name = "txtProjectFileLabel";
      this.txtProjectFileLabel.Style = "font-weight: bold";
      this.txtProjectFileLabel.Text = "txtProjectFileLabel";
      this.txtProjectFileLabel.Top = 0.5999998F;
      this.txtProjectFileLabel.Width = 1.395F;
      // 
      // txtImportetWeatherData
      // 
      this.txtImportetWeatherData.DataField = "ImportedWeatherData";
      this.txtImportetWeatherData.Height = 0.2F;
      this.txtImportetWeatherData.Left = 4F;
      this.txtImportetWeatherData.Name = "txtImportetWeatherData";
      this.txtImportetWeatherData.Text = "txtImportetWeatherData";
      this.txtImportetWeatherData.Top = 0.4F;
      this.txtImportetWeatherData.Width = 2.94F;
      // 
      // subProjectsGroupFooter
      // 
      this.subProjectsGroupFooter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
      this.subProjectsGroupFooter.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.rptResultsSubReport});
      this.subProjectsGroupFooter.Height = 0.2F;
      this.subProjectsGroupFooter.KeepTogether = true;
      this.subProjectsGroupFooter.Name = "subProjectsGroupFooter";
      this.subProjectsGroupFooter.Format += new System.EventHandler(this.subProjectsGroupFooter_Format);
      // 
      // rptResultsSubReport
      // 
      this.rptResultsSubReport.CloseBorder = false;
      this.rptResultsSubReport.Height = 0.2F;
      this.rptResultsSubReport.Left = 0F;
      this.rptResultsSubReport.Name = "rptResultsSubReport";
      this.rptResultsSubReport.Report = null;
      this.rptResultsSubReport.ReportName = "rptResultsSubReport";
      this.rptResultsSubReport.Top = 0F;
      this.rptResultsSubReport.Width = 7F;
      // 
      // projectInfoGroupHeader
      // 
      this.projectInfoGroupHeader.Height = 0F;
      this.projectInfoGroupHeader.Name = "projectInfoGroupHeader";
      this.projectInfoGroupHeader.Visible = false;
      // 
      // projectInfoGroupFooter
      // 
      this.projectInfoGroupFooter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
      this.projectInfoGroupFooter.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtProjectNotesLabel,
            this.txtProjectNotes});
      this.projectInfoGroupFooter.Height = 0.45F;
      this.projectInfoGroupFooter.KeepTogether = true;
      this.projectInfoGroupFooter.Name = "projectInfoGroupFooter";
      this.projectInfoGroupFooter.Format += new System.EventHandler(this.projectInfoGroupFooter_Format);
      // 
      // txtProjectNotesLabel
      // 
      this.txtProjectNotesLabel.DataField = "ProjectNotesLabel";
      this.txtProjectNotesLabel.Height = 0.2F;
      this.txtProjectNotesLabel.Left = 0.06F;
      this.txtProjectNotesLabel.Name = "txtProjectNotesLabel";
      this.txtProjectNotesLabel.Style = "font-weight: bold";
      this.txtProjectNotesLabel.Text = "txtProjectNotesLabel";
      this.txtProjectNotesLabel.Top = 0.02F;
      this.txtProjectNotesLabel.Width = 6.880001F;
      // 
      // txtProjectNotes
      // 
      this.txtProjectNotes.DataField = "ProjectNotes";
      this.txtProjectNotes.Height = 0.17F;
      this.txtProjectNotes.Left = 0.06F;
      this.txtProjectNotes.LineSpacing = 2F;
      this.txtProjectNotes.Name = "txtProjectNotes";
      this.txtProjectNotes.Padding = new DataDynamics.ActiveReports.PaddingEx(0, 0, 12, 0);
      this.txtProjectNotes.Style = "font-size: 8.5pt";
      this.txtProjectNotes.Text = "txtProjectNotes";
      this.txtProjectNotes.Top = 0.22F;
      this.txtProjectNotes.Width = 6.88F;
      // 
      // overViewGroupHeader
      // 
      this.overViewGroupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.picLetterheadLogo,
            this.txtLetterheadText,
            this.txtLetterheadLine,
            this.txtCustomerAddress});
      this.overViewGroupHeader.Height = 2.6F;
      this.overViewGroupHeader.Name = "overViewGroupHeader";
      // 
      // picLetterheadLogo
      // 
      this.picLetterheadLogo.DataField = "LetterheadLogo";
      this.picLetterheadLogo.Height = 0.85F;
      this.picLetterheadLogo.HyperLink = null;
      this.picLetterheadLogo.ImageData = null;
      this.picLetterheadLogo.Left = 4F;
      this.picLetterheadLogo.Name = "picLetterheadLogo";
      this.picLetterheadLogo.PictureAlignment = DataDynamics.ActiveReports.PictureAlignment.BottomLeft;
      this.picLetterheadLogo.SizeMode = DataDynamics.ActiveReports.SizeModes.Zoom;
      this.picLetterheadLogo.Top = 0F;
      this.picLetterheadLogo.Width = 2.94F;
      // 
      // txtLetterheadText
      // 
      this.txtLetterheadText.CanShrink = true;
      this.txtLetterheadText.DataField = "LetterheadText";
      this.txtLetterheadText.Height = 1.65F;
      this.txtLetterheadText.Left = 4F;
      this.txtLetterheadText.LineSpacing = 1.5F;
      this.txtLetterheadText.Name = "txtLetterheadText";
      this.txtLetterheadText.Text = "txtLetterheadText";
      this.txtLetterheadText.Top = 0.95F;
      this.txtLetterheadText.Width = 2.94F;
      // 
      // txtLetterheadLine
      // 
      this.txtLetterheadLine.CanGrow = false;
      this.txtLetterheadLine.DataField = "LetterheadLine";
      this.txtLetterheadLine.Height = 0.15F;
      this.txtLetterheadLine.Left = 0.06F;
      this.txtLetterheadLine.MultiLine = false;
      this.txtLetterheadLine.Name = "txtLetterheadLine";
      this.txtLetterheadLine.Style = "font-size: 7pt; text-decoration: underline; text-justify: auto";
      this.txtLetterheadLine.Text = "txtLetterheadLine";
      this.txtLetterheadLine.Top = 0.7F;
      this.txtLetterheadLine.Width = 3.35F;
      // 
      // txtCustomerAddress
      // 
      this.txtCustomerAddress.CanGrow = false;
      this.txtCustomerAddress.DataField = "CustomerAddress";
      this.txtCustomerAddress.Height = 1.2F;
      this.txtCustomerAddress.Left = 0.06F;
      this.txtCustomerAddress.LineSpacing = 1.5F;
      this.txtCustomerAddress.Name = "txtCustomerAddress";
      this.txtCustomerAddress.Text = "txtCustomerAddress";
      this.txtCustomerAddress.Top = 0.95F;
      this.txtCustomerAddress.Width = 3.35F;
      // 
      // overViewGroupFooter
      // 
      this.overViewGroupFooter.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtLegalNotice,
            this.txtVersion,
            this.txtSignatureLabel,
            this.line2});
      this.overViewGroupFooter.Height = 1F;
      this.overViewGroupFooter.KeepTogether = true;
      this.overViewGroupFooter.Name = "overViewGroupFooter";
      // 
      // txtLegalNotice
      // 
      this.txtLegalNotice.DataField = "LegalNotice";
      this.txtLegalNotice.Height = 0.15F;
      this.txtLegalNotice.Left = 0.06F;
      this.txtLegalNotice.Name = "txtLegalNotice";
      this.txtLegalNotice.Style = "font-size: 7pt";
      this.txtLegalNotice.Text = "txtLegalNotice\r\n";
      this.txtLegalNotice.Top = 0.85F;
      this.txtLegalNotice.Width = 6.88F;
      // 
      // txtVersion
      // 
      this.txtVersion.DataField = "Version";
      this.txtVersion.Height = 0.17F;
      this.txtVersion.Left = 4.885F;
      this.txtVersion.Name = "txtVersion";
      this.txtVersion.Style = "color: #BEBEBE; font-size: 8pt; text-align: right";
      this.txtVersion.Text = "txtVersion";
      this.txtVersion.Top = 0.04F;
      this.txtVersion.Width = 2.115F;
      // 
      // txtSignatureLabel
      // 
      this.txtSignatureLabel.DataField = "SignatureLabel";
      this.txtSignatureLabel.Height = 0.2F;
      this.txtSignatureLabel.Left = 4F;
      this.txtSignatureLabel.Name = "txtSignatureLabel";
      this.txtSignatureLabel.Text = "txtSignatureLabel";
      this.txtSignatureLabel.Top = 0.55F;
      this.txtSignatureLabel.Width = 2.115F;
      // 
      // line2
      // 
      this.line2.Height = 0F;
      this.line2.Left = 4F;
      this.line2.LineWeight = 1F;
      this.line2.Name = "line2";
      this.line2.Top = 0.55F;
      this.line2.Width = 2.114998F;
      this.line2.X1 = 4F;
      this.line2.X2 = 6.114998F;
      this.line2.Y1 = 0.55F;
      this.line2.Y2 = 0.55F;
      // 
      // OverviewSubReport
      // 
      this.MasterReport = false;
      this.PageSettings.PaperHeight = 11F;
      this.PageSettings.PaperWidth = 8.5F;
      this.PrintWidth = 7F;
      this.Sections.Add(this.overViewGroupHeader);
      this.Sections.Add(this.projectInfoGroupHeader);
      this.Sections.Add(this.subProjectsGroupHeader);
      this.Sections.Add(this.subProjectsDetail);
      this.Sections.Add(this.subProjectsGroupFooter);
      this.Sections.Add(this.projectInfoGroupFooter);
      this.Sections.Add(this.overViewGroupFooter);
      this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Bla" +
                    "ck; font-family: \"Tahoma\"; ddo-char-set: 186", "Normal"));
      this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-family: \"Tahoma\"; font-weight: bold; color" +
                    ": White; background-color: #828EA4; font-size: 10pt; ddo-char-set: 186", "TableHeading", "Normal"));
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectName)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectNumber)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectFile)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tctProjectLocation)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtLocationVoltage)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectNameLabel)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectNumberLabel)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectFileLabel)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtImportetWeatherData)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectNotesLabel)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtProjectNotes)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.picLetterheadLogo)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtLetterheadText)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtLetterheadLine)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtCustomerAddress)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtLegalNotice)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtVersion)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtSignatureLabel)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

    }

    #endregion


    /// <summary>
    /// Each time the detail is formatted, a new child report is built from the first adapter's
    /// SubProjects, whichever record is current.
    /// </summary>
    private void subProjectsDetail_Format(object sender, System.EventArgs e)
    {
      rptSubProjectsSubReport.Report = new SubProjectsSubReport(overviewPrintAdapterList[0].SubProjects);
    }

    private void subProjectsGroupFooter_Format(object sender, System.EventArgs e)
    {
      // Same pattern as the detail: the results report always gets the first adapter's
      // ResultFields.
      rptResultsSubReport.Report = new ResultsSubReport(overviewPrintAdapterList[0].ResultFields);
    }

    private void projectInfoGroupFooter_Format(object sender, System.EventArgs e)
    {
      // A null or empty ProjectNotes, for example "", hides the whole notes footer, label
      // included.
      projectInfoGroupFooter.Visible = !string.IsNullOrEmpty(overviewPrintAdapterList[0].ProjectNotes);
    }
  }
}

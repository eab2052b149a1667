/*
 * Lays out a printable checklist in ActiveReports from a list of ChecklistPrintAdapter records,
 * which the constructor binds both as the report data source and as a list kept for direct
 * indexing. Sections stack as checklist header, inverter header, details header, detail, then the
 * three footers. The checklist group breaks on ChecklistID, and its hidden, zero-height footer
 * starts a new page after each group. The detail Format handler fills two nested subreports from
 * the list entry at a shared counter and then advances that counter. The inverter header Format
 * handler reads the same counter before the detail advances it, and uses that entry to collapse
 * the AC power cutoff row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using RENMENO.EvbeZa.Reporting.Adapters;

namespace RENMENO.EvbeZa.Reporting.ActiveReports
{
	/// <summary>
	/// Summary description for ChecklistSubReport.
	/// </summary>
	public class ChecklistSubReport : ActiveReportBase
	{
		private Detail checklistDetail;
		private SubReport rptStringsSubReport;
		private TextBox txtStringQuantityLabel;
		private TextBox txtStringModuleCountLabel;
		private TextBox txtStringPowerLabel;
		private TextBox txtStringLowTempMppVoltageLabel;
		private TextBox txtStringMidTempMppVoltageLabel;
		private TextBox txtStringMinMppVoltageLabel;
		private TextBox txtStringNeutralVoltageLabel;
		private TextBox txtStringMaxDcVoltageLabel;
		private TextBox txtStringMaxGeneratorPowerLabel;
		private TextBox txtStringMaxDcPowerLabel;
		private TextBox txtSubinstallationGeneratorPeakLabel;
		private TextBox txtSubinstallationModuleCountLabel;
		private TextBox txtSubinstallationInverterCountLabel;
		private TextBox txtSubinstallationMaxDCPowerLabel;
		private TextBox txtSubinstallationMaxACPowerLabel;
		private TextBox txtSubinstallationGridVoltageLabel;
		private TextBox txtSubinstallationNomPowerRatioLabel;
		private TextBox txtSubinstallationPowerFactorLabel;
		private TextBox txtSubinstallationGeneratorPeak;
		private TextBox txtSubinstallationModuleCount;
		private TextBox txtSubinstallationInverterCount;
		private TextBox txtSubinstallationMaxDCPower;
		private TextBox txtSubinstallationMaxACPower;
		private TextBox txtSubinstallationGridVoltage;
		private TextBox txtSubinstallationNomPowerRatio;
		private TextBox txtSubinstallationPowerFactor;
		private GroupHeader checklistDetailsGroupHeader;
		private GroupFooter checklistDetailsGroupFooter;
		private TextBox txtChecklistDetailsLabel;
		private GroupHeader inverterGroupHeader;
		private GroupFooter inverterGroupFooter;
		private GroupHeader checklistGroupHeader;
		private GroupFooter checklistGroupFooter;
		private TextBox txtprojectName;
		private TextBox txtProjectNumber;
		private TextBox txtProjectFile;
		private TextBox txtProjectLocation;
		private TextBox txtPvTemperaturLow;
		private TextBox txtPvTemperaturMid;
		private TextBox txtPvTemperaturHigh;
		private TextBox txtSubProjectName;
		private TextBox txtPvTemperaturLabel;
		private TextBox txtChecklistLabel;
		private Line line1;
		private TextBox txtInverterHeadline;
		private SubReport rptSubInstallationSubReport;
		private Shape shape1;
		private TextBox txtNoteNomPowerRatio;
		private TextBox txtNoteGeneratorConfiguration;
		private Picture picSubinstallationStateImage;
		private TextBox txtVersion;
		private Shape shape3;
		private Picture picSubinstallationNomPowerRatioState;
		private Picture picInverterImage;
		private TextBox txtInverterName;
		private Shape shape2;
		private Shape shape5;
		private Shape shape4;
		private Shape shape9;
		private Shape shape7;
		private Shape shape6;
		private Shape shape8;
		private TextBox txtStringInvShortPowerLabel;
		private TextBox txtSubinstallationACPowerCutoffLabel;
		private TextBox txtSubinstallationACPowerCutoff;

		/// <summary>
		/// List of SubInstallations
		/// </summary>
		private IList<ChecklistPrintAdapter> checklistPrintAdapterList;

		/// <summary>
		/// currently proceeded SubInstallation
		/// </summary>
		private int currentSubInstallation;

		protected override void Dispose(bool disposing)
		{
			base.Dispose( disposing );
		}
		#region ActiveReports-Designer generierter Code
		/// <summary>
		/// Builds every control at fixed positions on a 7-inch print width. The Top values of the
		/// inverter header rows set here are repeated as literals in inverterGroupHeader_Format, so
		/// moving one of those rows in the designer means updating both places.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ChecklistSubReport));
			this.checklistDetail = new DataDynamics.ActiveReports.Detail();
			this.rptStringsSubReport = new DataDynamics.ActiveReports.SubReport();
			this.shape9 = new DataDynamics.ActiveReports.Shape();
			this.shape7 = new DataDynamics.ActiveReports.Shape();
			this.txtStringNeutralVoltageLabel = new DataDynamics.ActiveReports.TextBox();
			this.shape5 = new DataDynamics.ActiveReports.Shape();
			this.txtStringMinMppVoltageLabel = new DataDynamics.ActiveReports.TextBox();
			this.shape6 = new DataDynamics.ActiveReports.Shape();
			this.shape1 = new DataDynamics.ActiveReports.Shape();
			this.txtStringQuantityLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtStringModuleCountLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtStringPowerLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtStringLowTempMppVoltageLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtStringMidTempMppVoltageLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtStringMaxDcVoltageLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtStringMaxGeneratorPowerLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtStringMaxDcPowerLabel = new DataDynamics.ActiveReports.TextBox();
			this.rptSubInstallationSubReport = new DataDynamics.ActiveReports.SubReport();
			this.shape4 = new DataDynamics.ActiveReports.Shape();
			this.shape8 = new DataDynamics.ActiveReports.Shape();
			this.shape3 = new DataDynamics.ActiveReports.Shape();
			this.txtStringInvShortPowerLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationGeneratorPeakLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationModuleCountLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationInverterCountLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationMaxDCPowerLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationMaxACPowerLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationGridVoltageLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationNomPowerRatioLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationPowerFactorLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationGeneratorPeak = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationModuleCount = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationInverterCount = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationMaxDCPower = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationMaxACPower = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationGridVoltage = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationNomPowerRatio = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationPowerFactor = new DataDynamics.ActiveReports.TextBox();
			this.checklistDetailsGroupHeader = new DataDynamics.ActiveReports.GroupHeader();
			this.txtChecklistDetailsLabel = new DataDynamics.ActiveReports.TextBox();
			this.checklistDetailsGroupFooter = new DataDynamics.ActiveReports.GroupFooter();
			this.txtNoteNomPowerRatio = new DataDynamics.ActiveReports.TextBox();
			this.txtNoteGeneratorConfiguration = new DataDynamics.ActiveReports.TextBox();
			this.picSubinstallationStateImage = new DataDynamics.ActiveReports.Picture();
			this.inverterGroupHeader = new DataDynamics.ActiveReports.GroupHeader();
			this.shape2 = new DataDynamics.ActiveReports.Shape();
			this.txtInverterHeadline = new DataDynamics.ActiveReports.TextBox();
			this.picSubinstallationNomPowerRatioState = new DataDynamics.ActiveReports.Picture();
			this.picInverterImage = new DataDynamics.ActiveReports.Picture();
			this.txtInverterName = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationACPowerCutoffLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtSubinstallationACPowerCutoff = new DataDynamics.ActiveReports.TextBox();
			this.inverterGroupFooter = new DataDynamics.ActiveReports.GroupFooter();
			this.txtVersion = new DataDynamics.ActiveReports.TextBox();
			this.checklistGroupHeader = new DataDynamics.ActiveReports.GroupHeader();
			this.txtprojectName = new DataDynamics.ActiveReports.TextBox();
			this.txtProjectNumber = new DataDynamics.ActiveReports.TextBox();
			this.txtProjectFile = new DataDynamics.ActiveReports.TextBox();
			this.txtProjectLocation = new DataDynamics.ActiveReports.TextBox();
			this.txtPvTemperaturLow = new DataDynamics.ActiveReports.TextBox();
			this.txtPvTemperaturMid = new DataDynamics.ActiveReports.TextBox();
			this.txtPvTemperaturHigh = new DataDynamics.ActiveReports.TextBox();
			this.txtSubProjectName = new DataDynamics.ActiveReports.TextBox();
			this.txtPvTemperaturLabel = new DataDynamics.ActiveReports.TextBox();
			this.txtChecklistLabel = new DataDynamics.ActiveReports.TextBox();
			this.line1 = new DataDynamics.ActiveReports.Line();
			this.checklistGroupFooter = new DataDynamics.ActiveReports.GroupFooter();
			((System.ComponentModel.ISupportInitialize)(this.txtStringNeutralVoltageLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMinMppVoltageLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringQuantityLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringModuleCountLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringPowerLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringLowTempMppVoltageLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMidTempMppVoltageLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMaxDcVoltageLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMaxGeneratorPowerLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMaxDcPowerLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringInvShortPowerLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationGeneratorPeakLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationModuleCountLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationInverterCountLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationMaxDCPowerLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationMaxACPowerLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationGridVoltageLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationNomPowerRatioLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationPowerFactorLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationGeneratorPeak)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationModuleCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationInverterCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationMaxDCPower)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationMaxACPower)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationGridVoltage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationNomPowerRatio)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationPowerFactor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtChecklistDetailsLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtNoteNomPowerRatio)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtNoteGeneratorConfiguration)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picSubinstallationStateImage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtInverterHeadline)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picSubinstallationNomPowerRatioState)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picInverterImage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtInverterName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationACPowerCutoffLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationACPowerCutoff)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtVersion)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtprojectName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtProjectNumber)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtProjectFile)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtProjectLocation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPvTemperaturLow)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPvTemperaturMid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPvTemperaturHigh)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubProjectName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPvTemperaturLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtChecklistLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// checklistDetail
			// 
			this.checklistDetail.ColumnSpacing = 0F;
			this.checklistDetail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.rptStringsSubReport,
            this.shape9,
            this.shape7,
            this.txtStringNeutralVoltageLabel,
            this.shape5,
            this.txtStringMinMppVoltageLabel,
            this.shape6,
            this.shape1,
            this.txtStringQuantityLabel,
            this.txtStringModuleCountLabel,
            this.txtStringPowerLabel,
            this.txtStringLowTempMppVoltageLabel,
            this.txtStringMidTempMppVoltageLabel,
            this.txtStringMaxDcVoltageLabel,
            this.txtStringMaxGeneratorPowerLabel,
            this.txtStringMaxDcPowerLabel,
            this.rptSubInstallationSubReport,
            this.shape4,
            this.shape8,
            this.shape3,
            this.txtStringInvShortPowerLabel});
			this.checklistDetail.Height = 3.14625F;
			this.checklistDetail.Name = "checklistDetail";
			this.checklistDetail.Format += new System.EventHandler(this.checklistDetail_Format);
			// 
			// rptStringsSubReport
			// 
			this.rptStringsSubReport.CanGrow = false;
			this.rptStringsSubReport.CanShrink = false;
			this.rptStringsSubReport.CloseBorder = false;
			this.rptStringsSubReport.Height = 2.857F;
			this.rptStringsSubReport.Left = 2.8F;
			this.rptStringsSubReport.Name = "rptStringsSubReport";
			this.rptStringsSubReport.Report = null;
			this.rptStringsSubReport.ReportName = "rptStringsSubReport";
			this.rptStringsSubReport.Top = 0.24F;
			this.rptStringsSubReport.Width = 4.2F;
			// 
			// shape9
			// 
			this.shape9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
			this.shape9.Height = 0.6810003F;
			this.shape9.Left = 0F;
			this.shape9.LineStyle = DataDynamics.ActiveReports.LineStyle.Solid;
			this.shape9.Name = "shape9";
			this.shape9.RoundingRadius = 9.999999F;
			this.shape9.Top = 2.416F;
			this.shape9.Width = 2.8F;
			// 
			// shape7
			// 
			this.shape7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
			this.shape7.Height = 0.4930001F;
			this.shape7.Left = 0F;
			this.shape7.LineStyle = DataDynamics.ActiveReports.LineStyle.Solid;
			this.shape7.Name = "shape7";
			this.shape7.RoundingRadius = 9.999999F;
			this.shape7.Top = 1.883F;
			this.shape7.Width = 2.8F;
			// 
			// txtStringNeutralVoltageLabel
			// 
			this.txtStringNeutralVoltageLabel.CanGrow = false;
			this.txtStringNeutralVoltageLabel.ClassName = "Checklist";
			this.txtStringNeutralVoltageLabel.DataField = "SubinstallationStringLabels.StringNeutralVoltage";
			this.txtStringNeutralVoltageLabel.Height = 0.17F;
			this.txtStringNeutralVoltageLabel.Left = 0.06F;
			this.txtStringNeutralVoltageLabel.Name = "txtStringNeutralVoltageLabel";
			this.txtStringNeutralVoltageLabel.Text = "txtStringNeutralVoltageLabel";
			this.txtStringNeutralVoltageLabel.Top = 1.943363F;
			this.txtStringNeutralVoltageLabel.Width = 2.68F;
			// 
			// shape5
			// 
			this.shape5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
			this.shape5.Height = 0.693F;
			this.shape5.Left = 0F;
			this.shape5.LineStyle = DataDynamics.ActiveReports.LineStyle.Solid;
			this.shape5.Name = "shape5";
			this.shape5.RoundingRadius = 9.999999F;
			this.shape5.Top = 1.15F;
			this.shape5.Width = 2.8F;
			// 
			// txtStringMinMppVoltageLabel
			// 
			this.txtStringMinMppVoltageLabel.CanGrow = false;
			this.txtStringMinMppVoltageLabel.ClassName = "Checklist";
			this.txtStringMinMppVoltageLabel.DataField = "SubinstallationStringLabels.StringMinMppVoltage";
			this.txtStringMinMppVoltageLabel.Height = 0.17F;
			this.txtStringMinMppVoltageLabel.Left = 0.06F;
			this.txtStringMinMppVoltageLabel.Name = "txtStringMinMppVoltageLabel";
			this.txtStringMinMppVoltageLabel.Text = "txtStringMinMppVoltageLabel";
			this.txtStringMinMppVoltageLabel.Top = 1.608F;
			this.txtStringMinMppVoltageLabel.Width = 2.68F;
			// 
			// shape6
			// 
			this.shape6.Height = 0.04F;
			this.shape6.Left = 0F;
			this.shape6.LineStyle = DataDynamics.ActiveReports.LineStyle.Solid;
			this.shape6.Name = "shape6";
			this.shape6.RoundingRadius = 9.999999F;
			this.shape6.Top = 1.843F;
			this.shape6.Width = 2.8F;
			// 
			// shape1
			// 
			this.shape1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
			this.shape1.Height = 0.87F;
			this.shape1.Left = 0F;
			this.shape1.LineStyle = DataDynamics.ActiveReports.LineStyle.Solid;
			this.shape1.Name = "shape1";
			this.shape1.RoundingRadius = 9.999999F;
			this.shape1.Top = 0.24F;
			this.shape1.Width = 2.8F;
			// 
			// txtStringQuantityLabel
			// 
			this.txtStringQuantityLabel.CanGrow = false;
			this.txtStringQuantityLabel.ClassName = "Checklist";
			this.txtStringQuantityLabel.DataField = "SubinstallationStringLabels.StringQuantity";
			this.txtStringQuantityLabel.Height = 0.17F;
			this.txtStringQuantityLabel.Left = 0.06F;
			this.txtStringQuantityLabel.Name = "txtStringQuantityLabel";
			this.txtStringQuantityLabel.Text = "txtStringQuantityLabel";
			this.txtStringQuantityLabel.Top = 0.479F;
			this.txtStringQuantityLabel.Width = 2.68F;
			// 
			// txtStringModuleCountLabel
			// 
			this.txtStringModuleCountLabel.CanGrow = false;
			this.txtStringModuleCountLabel.ClassName = "Checklist";
			this.txtStringModuleCountLabel.DataField = "SubinstallationStringLabels.StringModuleCount";
			this.txtStringModuleCountLabel.Height = 0.17F;
			this.txtStringModuleCountLabel.Left = 0.06F;
			this.txtStringModuleCountLabel.Name = "txtStringModuleCountLabel";
			this.txtStringModuleCountLabel.Text = "txtStringModuleCountLabel";
			this.txtStringModuleCountLabel.Top = 0.6745456F;
			this.txtStringModuleCountLabel.Width = 2.68F;
			// 
			// txtStringPowerLabel
			// 
			this.txtStringPowerLabel.CanGrow = false;
			this.txtStringPowerLabel.ClassName = "Checklist";
			this.txtStringPowerLabel.DataField = "SubinstallationStringLabels.StringPower";
			this.txtStringPowerLabel.Height = 0.17F;
			this.txtStringPowerLabel.Left = 0.06F;
			this.txtStringPowerLabel.Name = "txtStringPowerLabel";
			this.txtStringPowerLabel.Text = "txtStringPowerLabel";
			this.txtStringPowerLabel.Top = 0.8700911F;
			this.txtStringPowerLabel.Width = 2.68F;
			// 
			// txtStringLowTempMppVoltageLabel
			// 
			this.txtStringLowTempMppVoltageLabel.CanGrow = false;
			this.txtStringLowTempMppVoltageLabel.ClassName = "Checklist";
			this.txtStringLowTempMppVoltageLabel.DataField = "SubinstallationStringLabels.StringLowTempMppVoltage";
			this.txtStringLowTempMppVoltageLabel.Height = 0.17F;
			this.txtStringLowTempMppVoltageLabel.Left = 0.06F;
			this.txtStringLowTempMppVoltageLabel.Name = "txtStringLowTempMppVoltageLabel";
			this.txtStringLowTempMppVoltageLabel.Text = "txtStringLowTempMppVoltageLabel";
			this.txtStringLowTempMppVoltageLabel.Top = 1.411546F;
			this.txtStringLowTempMppVoltageLabel.Width = 2.68F;
			// 
			// txtStringMidTempMppVoltageLabel
			// 
			this.txtStringMidTempMppVoltageLabel.CanGrow = false;
			this.txtStringMidTempMppVoltageLabel.ClassName = "Checklist";
			this.txtStringMidTempMppVoltageLabel.DataField = "SubinstallationStringLabels.StringMidTempMppVoltage";
			this.txtStringMidTempMppVoltageLabel.Height = 0.17F;
			this.txtStringMidTempMppVoltageLabel.Left = 0.06F;
			this.txtStringMidTempMppVoltageLabel.Name = "txtStringMidTempMppVoltageLabel";
			this.txtStringMidTempMppVoltageLabel.Text = "txtStringMidTempMppVoltageLabel";
			this.txtStringMidTempMppVoltageLabel.Top = 1.216F;
			this.txtStringMidTempMppVoltageLabel.Width = 2.68F;
			// 
			// txtStringMaxDcVoltageLabel
			// 
			this.txtStringMaxDcVoltageLabel.CanGrow = false;
			this.txtStringMaxDcVoltageLabel.ClassName = "Checklist";
			this.txtStringMaxDcVoltageLabel.DataField = "SubinstallationStringLabels.StringMaxDcVoltage";
			this.txtStringMaxDcVoltageLabel.Height = 0.17F;
			this.txtStringMaxDcVoltageLabel.Left = 0.06F;
			this.txtStringMaxDcVoltageLabel.Name = "txtStringMaxDcVoltageLabel";
			this.txtStringMaxDcVoltageLabel.Text = "txtStringMaxDcVoltageLabel";
			this.txtStringMaxDcVoltageLabel.Top = 2.138909F;
			this.txtStringMaxDcVoltageLabel.Width = 2.68F;
			// 
			// txtStringMaxGeneratorPowerLabel
			// 
			this.txtStringMaxGeneratorPowerLabel.CanGrow = false;
			this.txtStringMaxGeneratorPowerLabel.ClassName = "Checklist";
			this.txtStringMaxGeneratorPowerLabel.DataField = "SubinstallationStringLabels.StringMaxGeneratorPower";
			this.txtStringMaxGeneratorPowerLabel.Height = 0.17F;
			this.txtStringMaxGeneratorPowerLabel.Left = 0.06F;
			this.txtStringMaxGeneratorPowerLabel.Name = "txtStringMaxGeneratorPowerLabel";
			this.txtStringMaxGeneratorPowerLabel.Text = "txtStringMaxGeneratorPowerLabel";
			this.txtStringMaxGeneratorPowerLabel.Top = 2.475F;
			this.txtStringMaxGeneratorPowerLabel.Width = 2.68F;
			// 
			// txtStringMaxDcPowerLabel
			// 
			this.txtStringMaxDcPowerLabel.CanGrow = false;
			this.txtStringMaxDcPowerLabel.ClassName = "Checklist";
			this.txtStringMaxDcPowerLabel.DataField = "SubinstallationStringLabels.StringMaxDcPower";
			this.txtStringMaxDcPowerLabel.Height = 0.17F;
			this.txtStringMaxDcPowerLabel.Left = 0.06F;
			this.txtStringMaxDcPowerLabel.Name = "txtStringMaxDcPowerLabel";
			this.txtStringMaxDcPowerLabel.Text = "txtStringMaxDcPowerLabel";
			this.txtStringMaxDcPowerLabel.Top = 2.670545F;
			this.txtStringMaxDcPowerLabel.Width = 2.68F;
			// 
			// rptSubInstallationSubReport
			// 
			this.rptSubInstallationSubReport.CloseBorder = false;
			this.rptSubInstallationSubReport.Height = 0.2F;
			this.rptSubInstallationSubReport.Left = 0F;
			this.rptSubInstallationSubReport.Name = "rptSubInstallationSubReport";
			this.rptSubInstallationSubReport.Report = null;
			this.rptSubInstallationSubReport.ReportName = "rptSubInstallationSubReport";
			this.rptSubInstallationSubReport.Top = 0F;
			this.rptSubInstallationSubReport.Width = 7F;
			// 
			// shape4
			// 
			this.shape4.Height = 0.04F;
			this.shape4.Left = 0F;
			this.shape4.LineStyle = DataDynamics.ActiveReports.LineStyle.Solid;
			this.shape4.Name = "shape4";
			this.shape4.RoundingRadius = 9.999999F;
			this.shape4.Top = 1.11F;
			this.shape4.Width = 2.8F;
			// 
			// shape8
			// 
			this.shape8.Height = 0.04F;
			this.shape8.Left = 0F;
			this.shape8.LineStyle = DataDynamics.ActiveReports.LineStyle.Solid;
			this.shape8.Name = "shape8";
			this.shape8.RoundingRadius = 9.999999F;
			this.shape8.Top = 2.376F;
			this.shape8.Width = 2.8F;
			// 
			// shape3
			// 
			this.shape3.Height = 0.04F;
			this.shape3.Left = 0F;
			this.shape3.LineStyle = DataDynamics.ActiveReports.LineStyle.Solid;
			this.shape3.Name = "shape3";
			this.shape3.RoundingRadius = 9.999999F;
			this.shape3.Top = 3.09F;
			this.shape3.Width = 7F;
			// 
			// txtStringInvShortPowerLabel
			// 
			this.txtStringInvShortPowerLabel.CanGrow = false;
			this.txtStringInvShortPowerLabel.ClassName = "Checklist";
			this.txtStringInvShortPowerLabel.DataField = "SubinstallationStringLabels.StringInvShortPower";
			this.txtStringInvShortPowerLabel.Height = 0.17F;
			this.txtStringInvShortPowerLabel.Left = 0.06F;
			this.txtStringInvShortPowerLabel.Name = "txtStringInvShortPowerLabel";
			this.txtStringInvShortPowerLabel.Text = "txtStringInvShortPowerLabel";
			this.txtStringInvShortPowerLabel.Top = 2.851F;
			this.txtStringInvShortPowerLabel.Width = 2.68F;
			// 
			// txtSubinstallationGeneratorPeakLabel
			// 
			this.txtSubinstallationGeneratorPeakLabel.CanGrow = false;
			this.txtSubinstallationGeneratorPeakLabel.ClassName = "Checklist";
			this.txtSubinstallationGeneratorPeakLabel.DataField = "SubinstallationGeneratorPeakLabel";
			this.txtSubinstallationGeneratorPeakLabel.Height = 0.17F;
			this.txtSubinstallationGeneratorPeakLabel.Left = 0.06F;
			this.txtSubinstallationGeneratorPeakLabel.Name = "txtSubinstallationGeneratorPeakLabel";
			this.txtSubinstallationGeneratorPeakLabel.Text = "txtSubinstallationGeneratorPeakLabel";
			this.txtSubinstallationGeneratorPeakLabel.Top = 0.391F;
			this.txtSubinstallationGeneratorPeakLabel.Width = 2.68F;
			// 
			// txtSubinstallationModuleCountLabel
			// 
			this.txtSubinstallationModuleCountLabel.CanGrow = false;
			this.txtSubinstallationModuleCountLabel.ClassName = "Checklist";
			this.txtSubinstallationModuleCountLabel.DataField = "SubinstallationModuleCountLabel";
			this.txtSubinstallationModuleCountLabel.Height = 0.17F;
			this.txtSubinstallationModuleCountLabel.Left = 0.06F;
			this.txtSubinstallationModuleCountLabel.Name = "txtSubinstallationModuleCountLabel";
			this.txtSubinstallationModuleCountLabel.Text = "txtSubinstallationModuleCountLabel";
			this.txtSubinstallationModuleCountLabel.Top = 0.5822858F;
			this.txtSubinstallationModuleCountLabel.Width = 2.68F;
			// 
			// txtSubinstallationInverterCountLabel
			// 
			this.txtSubinstallationInverterCountLabel.CanGrow = false;
			this.txtSubinstallationInverterCountLabel.ClassName = "Checklist";
			this.txtSubinstallationInverterCountLabel.DataField = "SubinstallationInverterCountLabel";
			this.txtSubinstallationInverterCountLabel.Height = 0.17F;
			this.txtSubinstallationInverterCountLabel.Left = 0.06F;
			this.txtSubinstallationInverterCountLabel.Name = "txtSubinstallationInverterCountLabel";
			this.txtSubinstallationInverterCountLabel.Text = "txtSubinstallationInverterCountLabel";
			this.txtSubinstallationInverterCountLabel.Top = 0.7735715F;
			this.txtSubinstallationInverterCountLabel.Width = 2.68F;
			// 
			// txtSubinstallationMaxDCPowerLabel
			// 
			this.txtSubinstallationMaxDCPowerLabel.CanGrow = false;
			this.txtSubinstallationMaxDCPowerLabel.ClassName = "Checklist";
			this.txtSubinstallationMaxDCPowerLabel.DataField = "SubinstallationMaxDCPowerLabel";
			this.txtSubinstallationMaxDCPowerLabel.Height = 0.17F;
			this.txtSubinstallationMaxDCPowerLabel.Left = 0.06F;
			this.txtSubinstallationMaxDCPowerLabel.Name = "txtSubinstallationMaxDCPowerLabel";
			this.txtSubinstallationMaxDCPowerLabel.Text = "txtSubinstallationMaxDCPowerLabel";
			this.txtSubinstallationMaxDCPowerLabel.Top = 0.9648572F;
			this.txtSubinstallationMaxDCPowerLabel.Width = 2.68F;
			// 
			// txtSubinstallationMaxACPowerLabel
			// 
			this.txtSubinstallationMaxACPowerLabel.CanGrow = false;
			this.txtSubinstallationMaxACPowerLabel.ClassName = "Checklist";
			this.txtSubinstallationMaxACPowerLabel.DataField = "SubinstallationMaxACPowerLabel";
			this.txtSubinstallationMaxACPowerLabel.Height = 0.17F;
			this.txtSubinstallationMaxACPowerLabel.Left = 0.06F;
			this.txtSubinstallationMaxACPowerLabel.Name = "txtSubinstallationMaxACPowerLabel";
			this.txtSubinstallationMaxACPowerLabel.Text = "txtSubinstallationMaxACPowerLabel";
			this.txtSubinstallationMaxACPowerLabel.Top = 1.367143F;
			this.txtSubinstallationMaxACPowerLabel.Width = 2.68F;
			// 
			// txtSubinstallationGridVoltageLabel
			// 
			this.txtSubinstallationGridVoltageLabel.CanGrow = false;
			this.txtSubinstallationGridVoltageLabel.ClassName = "Checklist";
			this.txtSubinstallationGridVoltageLabel.DataField = "SubinstallationGridVoltageLabel";
			this.txtSubinstallationGridVoltageLabel.Height = 0.17F;
			this.txtSubinstallationGridVoltageLabel.Left = 0.06F;
			this.txtSubinstallationGridVoltageLabel.Name = "txtSubinstallationGridVoltageLabel";
			this.txtSubinstallationGridVoltageLabel.Text = "txtSubinstallationGridVoltageLabel";
			this.txtSubinstallationGridVoltageLabel.Top = 1.558429F;
			this.txtSubinstallationGridVoltageLabel.Width = 2.68F;
			// 
			// txtSubinstallationNomPowerRatioLabel
			// 
			this.txtSubinstallationNomPowerRatioLabel.CanGrow = false;
			this.txtSubinstallationNomPowerRatioLabel.ClassName = "Checklist";
			this.txtSubinstallationNomPowerRatioLabel.DataField = "SubinstallationNomPowerRatioLabel";
			this.txtSubinstallationNomPowerRatioLabel.Height = 0.17F;
			this.txtSubinstallationNomPowerRatioLabel.Left = 0.06F;
			this.txtSubinstallationNomPowerRatioLabel.Name = "txtSubinstallationNomPowerRatioLabel";
			this.txtSubinstallationNomPowerRatioLabel.Text = "txtSubinstallationNomPowerRatioLabel";
			this.txtSubinstallationNomPowerRatioLabel.Top = 1.749714F;
			this.txtSubinstallationNomPowerRatioLabel.Width = 2.68F;
			// 
			// txtSubinstallationPowerFactorLabel
			// 
			this.txtSubinstallationPowerFactorLabel.CanGrow = false;
			this.txtSubinstallationPowerFactorLabel.ClassName = "Checklist";
			this.txtSubinstallationPowerFactorLabel.DataField = "SubinstallationPowerFactorLabel";
			this.txtSubinstallationPowerFactorLabel.Height = 0.17F;
			this.txtSubinstallationPowerFactorLabel.Left = 0.06F;
			this.txtSubinstallationPowerFactorLabel.Name = "txtSubinstallationPowerFactorLabel";
			this.txtSubinstallationPowerFactorLabel.Text = "txtSubinstallationPowerFactorLabel";
			this.txtSubinstallationPowerFactorLabel.Top = 1.941F;
			this.txtSubinstallationPowerFactorLabel.Width = 2.68F;
			// 
			// txtSubinstallationGeneratorPeak
			// 
			this.txtSubinstallationGeneratorPeak.CanGrow = false;
			this.txtSubinstallationGeneratorPeak.ClassName = "Checklist";
			this.txtSubinstallationGeneratorPeak.DataField = "SubinstallationGeneratorPeak";
			this.txtSubinstallationGeneratorPeak.Height = 0.17F;
			this.txtSubinstallationGeneratorPeak.Left = 2.9F;
			this.txtSubinstallationGeneratorPeak.Name = "txtSubinstallationGeneratorPeak";
			this.txtSubinstallationGeneratorPeak.Text = "txtSubinstallationGeneratorPeak";
			this.txtSubinstallationGeneratorPeak.Top = 0.3910002F;
			this.txtSubinstallationGeneratorPeak.Width = 1.2F;
			// 
			// txtSubinstallationModuleCount
			// 
			this.txtSubinstallationModuleCount.CanGrow = false;
			this.txtSubinstallationModuleCount.ClassName = "Checklist";
			this.txtSubinstallationModuleCount.DataField = "SubinstallationModuleCount";
			this.txtSubinstallationModuleCount.Height = 0.17F;
			this.txtSubinstallationModuleCount.Left = 2.9F;
			this.txtSubinstallationModuleCount.Name = "txtSubinstallationModuleCount";
			this.txtSubinstallationModuleCount.Text = "txtSubinstallationModuleCount";
			this.txtSubinstallationModuleCount.Top = 0.5821429F;
			this.txtSubinstallationModuleCount.Width = 1.2F;
			// 
			// txtSubinstallationInverterCount
			// 
			this.txtSubinstallationInverterCount.CanGrow = false;
			this.txtSubinstallationInverterCount.ClassName = "Checklist";
			this.txtSubinstallationInverterCount.DataField = "SubinstallationInverterCount";
			this.txtSubinstallationInverterCount.Height = 0.17F;
			this.txtSubinstallationInverterCount.Left = 2.9F;
			this.txtSubinstallationInverterCount.Name = "txtSubinstallationInverterCount";
			this.txtSubinstallationInverterCount.Text = "txtSubinstallationInverterCount";
			this.txtSubinstallationInverterCount.Top = 0.7734287F;
			this.txtSubinstallationInverterCount.Width = 1.2F;
			// 
			// txtSubinstallationMaxDCPower
			// 
			this.txtSubinstallationMaxDCPower.CanGrow = false;
			this.txtSubinstallationMaxDCPower.ClassName = "Checklist";
			this.txtSubinstallationMaxDCPower.DataField = "SubinstallationMaxDCPower";
			this.txtSubinstallationMaxDCPower.Height = 0.17F;
			this.txtSubinstallationMaxDCPower.Left = 2.9F;
			this.txtSubinstallationMaxDCPower.Name = "txtSubinstallationMaxDCPower";
			this.txtSubinstallationMaxDCPower.Text = "txtSubinstallationMaxDCPower";
			this.txtSubinstallationMaxDCPower.Top = 0.9647144F;
			this.txtSubinstallationMaxDCPower.Width = 1.2F;
			// 
			// txtSubinstallationMaxACPower
			// 
			this.txtSubinstallationMaxACPower.CanGrow = false;
			this.txtSubinstallationMaxACPower.ClassName = "Checklist";
			this.txtSubinstallationMaxACPower.DataField = "SubinstallationMaxACPower";
			this.txtSubinstallationMaxACPower.Height = 0.17F;
			this.txtSubinstallationMaxACPower.Left = 2.9F;
			this.txtSubinstallationMaxACPower.Name = "txtSubinstallationMaxACPower";
			this.txtSubinstallationMaxACPower.Text = "txtSubinstallationMaxACPower";
			this.txtSubinstallationMaxACPower.Top = 1.367F;
			this.txtSubinstallationMaxACPower.Width = 1.2F;
			// 
			// txtSubinstallationGridVoltage
			// 
			this.txtSubinstallationGridVoltage.CanGrow = false;
			this.txtSubinstallationGridVoltage.ClassName = "Checklist";
			this.txtSubinstallationGridVoltage.DataField = "SubinstallationGridVoltage";
			this.txtSubinstallationGridVoltage.Height = 0.17F;
			this.txtSubinstallationGridVoltage.Left = 2.9F;
			this.txtSubinstallationGridVoltage.Name = "txtSubinstallationGridVoltage";
			this.txtSubinstallationGridVoltage.Text = "txtSubinstallationGridVoltage";
			this.txtSubinstallationGridVoltage.Top = 1.558286F;
			this.txtSubinstallationGridVoltage.Width = 1.2F;
			// 
			// txtSubinstallationNomPowerRatio
			// 
			this.txtSubinstallationNomPowerRatio.CanGrow = false;
			this.txtSubinstallationNomPowerRatio.ClassName = "Checklist";
			this.txtSubinstallationNomPowerRatio.DataField = "SubinstallationNomPowerRatio";
			this.txtSubinstallationNomPowerRatio.Height = 0.17F;
			this.txtSubinstallationNomPowerRatio.Left = 2.9F;
			this.txtSubinstallationNomPowerRatio.Name = "txtSubinstallationNomPowerRatio";
			this.txtSubinstallationNomPowerRatio.Text = "txtSubinstallationNomPowerRatio";
			this.txtSubinstallationNomPowerRatio.Top = 1.749571F;
			this.txtSubinstallationNomPowerRatio.Width = 1.2F;
			// 
			// txtSubinstallationPowerFactor
			// 
			this.txtSubinstallationPowerFactor.CanGrow = false;
			this.txtSubinstallationPowerFactor.ClassName = "Checklist";
			this.txtSubinstallationPowerFactor.DataField = "SubinstallationPowerFactor";
			this.txtSubinstallationPowerFactor.Height = 0.17F;
			this.txtSubinstallationPowerFactor.Left = 2.9F;
			this.txtSubinstallationPowerFactor.Name = "txtSubinstallationPowerFactor";
			this.txtSubinstallationPowerFactor.Text = "txtSubinstallationPowerFactor";
			this.txtSubinstallationPowerFactor.Top = 1.941F;
			this.txtSubinstallationPowerFactor.Width = 1.2F;
			// 
			// checklistDetailsGroupHeader
			// 
			this.checklistDetailsGroupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtChecklistDetailsLabel});
			this.checklistDetailsGroupHeader.Height = 0.39F;
			this.checklistDetailsGroupHeader.Name = "checklistDetailsGroupHeader";
			// 
			// txtChecklistDetailsLabel
			// 
			this.txtChecklistDetailsLabel.ClassName = "TableHeading";
			this.txtChecklistDetailsLabel.DataField = "ChecklistDetailsLabel";
			this.txtChecklistDetailsLabel.Height = 0.3F;
			this.txtChecklistDetailsLabel.Left = 0F;
			this.txtChecklistDetailsLabel.Name = "txtChecklistDetailsLabel";
			this.txtChecklistDetailsLabel.Padding = new DataDynamics.ActiveReports.PaddingEx(5, 4, 5, 4);
			this.txtChecklistDetailsLabel.Text = "txtChecklistDetailsLabel";
			this.txtChecklistDetailsLabel.Top = 0.04F;
			this.txtChecklistDetailsLabel.Width = 8.417001F;
			// 
			// checklistDetailsGroupFooter
			// 
			this.checklistDetailsGroupFooter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
			this.checklistDetailsGroupFooter.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtNoteNomPowerRatio,
            this.txtNoteGeneratorConfiguration,
            this.picSubinstallationStateImage});
			this.checklistDetailsGroupFooter.Height = 2.12F;
			this.checklistDetailsGroupFooter.KeepTogether = true;
			this.checklistDetailsGroupFooter.Name = "checklistDetailsGroupFooter";
			// 
			// txtNoteNomPowerRatio
			// 
			this.txtNoteNomPowerRatio.ClassName = "Checklist";
			this.txtNoteNomPowerRatio.DataField = "NoteNomPowerRatio";
			this.txtNoteNomPowerRatio.Height = 0.17F;
			this.txtNoteNomPowerRatio.Left = 3.14F;
			this.txtNoteNomPowerRatio.Name = "txtNoteNomPowerRatio";
			this.txtNoteNomPowerRatio.Style = "font-weight: bold";
			this.txtNoteNomPowerRatio.Text = "txtNoteNomPowerRatio";
			this.txtNoteNomPowerRatio.Top = 0.06F;
			this.txtNoteNomPowerRatio.Width = 3.8F;
			// 
			// txtNoteGeneratorConfiguration
			// 
			this.txtNoteGeneratorConfiguration.CanGrow = false;
			this.txtNoteGeneratorConfiguration.ClassName = "Checklist";
			this.txtNoteGeneratorConfiguration.DataField = "NoteGeneratorConfiguration";
			this.txtNoteGeneratorConfiguration.Height = 1.76F;
			this.txtNoteGeneratorConfiguration.Left = 3.14F;
			this.txtNoteGeneratorConfiguration.Name = "txtNoteGeneratorConfiguration";
			this.txtNoteGeneratorConfiguration.Text = "txtNoteGeneratorConfiguration";
			this.txtNoteGeneratorConfiguration.Top = 0.3F;
			this.txtNoteGeneratorConfiguration.Width = 3.8F;
			// 
			// picSubinstallationStateImage
			// 
			this.picSubinstallationStateImage.DataField = "SubinstallationStateImage";
			this.picSubinstallationStateImage.Height = 2F;
			this.picSubinstallationStateImage.HyperLink = null;
			this.picSubinstallationStateImage.ImageData = null;
			this.picSubinstallationStateImage.Left = 0.06F;
			this.picSubinstallationStateImage.Name = "picSubinstallationStateImage";
			this.picSubinstallationStateImage.SizeMode = DataDynamics.ActiveReports.SizeModes.Stretch;
			this.picSubinstallationStateImage.Top = 0.06F;
			this.picSubinstallationStateImage.Width = 3F;
			// 
			// inverterGroupHeader
			// 
			this.inverterGroupHeader.CanGrow = false;
			this.inverterGroupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shape2,
            this.txtInverterHeadline,
            this.txtSubinstallationGeneratorPeakLabel,
            this.txtSubinstallationModuleCountLabel,
            this.txtSubinstallationInverterCountLabel,
            this.txtSubinstallationMaxDCPowerLabel,
            this.txtSubinstallationMaxACPowerLabel,
            this.txtSubinstallationGridVoltageLabel,
            this.txtSubinstallationNomPowerRatioLabel,
            this.txtSubinstallationPowerFactorLabel,
            this.txtSubinstallationGeneratorPeak,
            this.txtSubinstallationModuleCount,
            this.txtSubinstallationInverterCount,
            this.txtSubinstallationMaxDCPower,
            this.txtSubinstallationMaxACPower,
            this.txtSubinstallationGridVoltage,
            this.txtSubinstallationNomPowerRatio,
            this.txtSubinstallationPowerFactor,
            this.picSubinstallationNomPowerRatioState,
            this.picInverterImage,
            this.txtInverterName,
            this.txtSubinstallationACPowerCutoffLabel,
            this.txtSubinstallationACPowerCutoff});
			this.inverterGroupHeader.Height = 2.18F;
			this.inverterGroupHeader.Name = "inverterGroupHeader";
			this.inverterGroupHeader.Format += new System.EventHandler(this.inverterGroupHeader_Format);
			// 
			// shape2
			// 
			this.shape2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(231)))), ((int)(((byte)(232)))));
			this.shape2.Height = 1.831F;
			this.shape2.Left = 0F;
			this.shape2.LineStyle = DataDynamics.ActiveReports.LineStyle.Solid;
			this.shape2.Name = "shape2";
			this.shape2.RoundingRadius = 9.999999F;
			this.shape2.Top = 0.34F;
			this.shape2.Width = 7F;
			// 
			// txtInverterHeadline
			// 
			this.txtInverterHeadline.ClassName = "TableHeading";
			this.txtInverterHeadline.DataField = "GeneratorsInverter";
			this.txtInverterHeadline.Height = 0.3F;
			this.txtInverterHeadline.Left = 0F;
			this.txtInverterHeadline.Name = "txtInverterHeadline";
			this.txtInverterHeadline.Padding = new DataDynamics.ActiveReports.PaddingEx(5, 4, 5, 4);
			this.txtInverterHeadline.Text = "txtInverterHeadline";
			this.txtInverterHeadline.Top = 0F;
			this.txtInverterHeadline.Width = 8.417001F;
			// 
			// picSubinstallationNomPowerRatioState
			// 
			this.picSubinstallationNomPowerRatioState.DataField = "SubinstallationNomPowerRatioState";
			this.picSubinstallationNomPowerRatioState.Height = 0.17F;
			this.picSubinstallationNomPowerRatioState.HyperLink = null;
			this.picSubinstallationNomPowerRatioState.ImageData = null;
			this.picSubinstallationNomPowerRatioState.Left = 3.69F;
			this.picSubinstallationNomPowerRatioState.Name = "picSubinstallationNomPowerRatioState";
			this.picSubinstallationNomPowerRatioState.Top = 1.75F;
			this.picSubinstallationNomPowerRatioState.Width = 0.17F;
			// 
			// picInverterImage
			// 
			this.picInverterImage.DataField = "InverterImage";
			this.picInverterImage.Height = 1.25F;
			this.picInverterImage.ImageData = null;
			this.picInverterImage.Left = 4.975F;
			this.picInverterImage.Name = "picInverterImage";
			this.picInverterImage.SizeMode = DataDynamics.ActiveReports.SizeModes.Stretch;
			this.picInverterImage.Top = 0.391F;
			this.picInverterImage.Width = 1.25F;
			// 
			// txtInverterName
			// 
			this.txtInverterName.CanGrow = false;
			this.txtInverterName.ClassName = "Checklist";
			this.txtInverterName.DataField = "InverterName";
			this.txtInverterName.Height = 0.17F;
			this.txtInverterName.Left = 4.6F;
			this.txtInverterName.Name = "txtInverterName";
			this.txtInverterName.Style = "font-weight: bold; text-align: center";
			this.txtInverterName.Text = "txtInverterName";
			this.txtInverterName.Top = 1.73F;
			this.txtInverterName.Width = 2F;
			// 
			// txtSubinstallationACPowerCutoffLabel
			// 
			this.txtSubinstallationACPowerCutoffLabel.CanGrow = false;
			this.txtSubinstallationACPowerCutoffLabel.CanShrink = true;
			this.txtSubinstallationACPowerCutoffLabel.ClassName = "Checklist";
			this.txtSubinstallationACPowerCutoffLabel.DataField = "SubinstallationACPowerCutoffLabel";
			this.txtSubinstallationACPowerCutoffLabel.Height = 0.17F;
			this.txtSubinstallationACPowerCutoffLabel.Left = 0.06F;
			this.txtSubinstallationACPowerCutoffLabel.Name = "txtSubinstallationACPowerCutoffLabel";
			this.txtSubinstallationACPowerCutoffLabel.Text = "txtSubinstallationACPowerCutoffLabel";
			this.txtSubinstallationACPowerCutoffLabel.Top = 1.167F;
			this.txtSubinstallationACPowerCutoffLabel.Width = 2.68F;
			// 
			// txtSubinstallationACPowerCutoff
			// 
			this.txtSubinstallationACPowerCutoff.CanGrow = false;
			this.txtSubinstallationACPowerCutoff.CanShrink = true;
			this.txtSubinstallationACPowerCutoff.ClassName = "Checklist";
			this.txtSubinstallationACPowerCutoff.DataField = "SubinstallationACPowerCutoff";
			this.txtSubinstallationACPowerCutoff.Height = 0.17F;
			this.txtSubinstallationACPowerCutoff.Left = 2.9F;
			this.txtSubinstallationACPowerCutoff.Name = "txtSubinstallationACPowerCutoff";
			this.txtSubinstallationACPowerCutoff.Text = "txtSubinstallationACPowerCutoff";
			this.txtSubinstallationACPowerCutoff.Top = 1.166858F;
			this.txtSubinstallationACPowerCutoff.Width = 1.2F;
			// 
			// inverterGroupFooter
			// 
			this.inverterGroupFooter.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtVersion});
			this.inverterGroupFooter.Height = 0.21F;
			this.inverterGroupFooter.Name = "inverterGroupFooter";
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
			// checklistGroupHeader
			// 
			this.checklistGroupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.txtprojectName,
            this.txtProjectNumber,
            this.txtProjectFile,
            this.txtProjectLocation,
            this.txtPvTemperaturLow,
            this.txtPvTemperaturMid,
            this.txtPvTemperaturHigh,
            this.txtSubProjectName,
            this.txtPvTemperaturLabel,
            this.txtChecklistLabel,
            this.line1});
			this.checklistGroupHeader.DataField = "ChecklistID";
			this.checklistGroupHeader.GroupKeepTogether = DataDynamics.ActiveReports.GroupKeepTogether.All;
			this.checklistGroupHeader.Height = 1.35F;
			this.checklistGroupHeader.Name = "checklistGroupHeader";
			// 
			// txtprojectName
			// 
			this.txtprojectName.CanGrow = false;
			this.txtprojectName.ClassName = "Checklist";
			this.txtprojectName.DataField = "ProjectName";
			this.txtprojectName.Height = 0.17F;
			this.txtprojectName.Left = 0.06F;
			this.txtprojectName.Name = "txtprojectName";
			this.txtprojectName.Style = "font-weight: bold";
			this.txtprojectName.Text = "txtProjectName";
			this.txtprojectName.Top = 0.4F;
			this.txtprojectName.Width = 3F;
			// 
			// txtProjectNumber
			// 
			this.txtProjectNumber.CanGrow = false;
			this.txtProjectNumber.ClassName = "Checklist";
			this.txtProjectNumber.DataField = "ProjectNumber";
			this.txtProjectNumber.Height = 0.17F;
			this.txtProjectNumber.Left = 0.06F;
			this.txtProjectNumber.Name = "txtProjectNumber";
			this.txtProjectNumber.Text = "txtProjectNumber";
			this.txtProjectNumber.Top = 0.57F;
			this.txtProjectNumber.Width = 3F;
			// 
			// txtProjectFile
			// 
			this.txtProjectFile.CanGrow = false;
			this.txtProjectFile.ClassName = "Checklist";
			this.txtProjectFile.DataField = "ProjectFile";
			this.txtProjectFile.Height = 0.17F;
			this.txtProjectFile.Left = 0.06F;
			this.txtProjectFile.Name = "txtProjectFile";
			this.txtProjectFile.Text = "txtProjectFile";
			this.txtProjectFile.Top = 0.7400001F;
			this.txtProjectFile.Width = 3F;
			// 
			// txtProjectLocation
			// 
			this.txtProjectLocation.CanGrow = false;
			this.txtProjectLocation.ClassName = "Checklist";
			this.txtProjectLocation.DataField = "ProjectLocation";
			this.txtProjectLocation.Height = 0.17F;
			this.txtProjectLocation.Left = 3.94F;
			this.txtProjectLocation.Name = "txtProjectLocation";
			this.txtProjectLocation.Style = "font-weight: bold";
			this.txtProjectLocation.Text = "txtProjectLocation";
			this.txtProjectLocation.Top = 0.4F;
			this.txtProjectLocation.Width = 3F;
			// 
			// txtPvTemperaturLow
			// 
			this.txtPvTemperaturLow.CanGrow = false;
			this.txtPvTemperaturLow.ClassName = "Checklist";
			this.txtPvTemperaturLow.DataField = "PvTemperaturLow";
			this.txtPvTemperaturLow.Height = 0.17F;
			this.txtPvTemperaturLow.Left = 3.94F;
			this.txtPvTemperaturLow.Name = "txtPvTemperaturLow";
			this.txtPvTemperaturLow.Text = "txtPvTemperaturLow";
			this.txtPvTemperaturLow.Top = 0.7400001F;
			this.txtPvTemperaturLow.Width = 3F;
			// 
			// txtPvTemperaturMid
			// 
			this.txtPvTemperaturMid.CanGrow = false;
			this.txtPvTemperaturMid.ClassName = "Checklist";
			this.txtPvTemperaturMid.DataField = "PvTemperaturMid";
			this.txtPvTemperaturMid.Height = 0.17F;
			this.txtPvTemperaturMid.Left = 3.94F;
			this.txtPvTemperaturMid.Name = "txtPvTemperaturMid";
			this.txtPvTemperaturMid.Text = "txtPvTemperaturMid";
			this.txtPvTemperaturMid.Top = 0.91F;
			this.txtPvTemperaturMid.Width = 3F;
			// 
			// txtPvTemperaturHigh
			// 
			this.txtPvTemperaturHigh.CanGrow = false;
			this.txtPvTemperaturHigh.ClassName = "Checklist";
			this.txtPvTemperaturHigh.DataField = "PvTemperaturHigh";
			this.txtPvTemperaturHigh.Height = 0.17F;
			this.txtPvTemperaturHigh.Left = 3.94F;
			this.txtPvTemperaturHigh.Name = "txtPvTemperaturHigh";
			this.txtPvTemperaturHigh.Text = "txtPvTemperaturHigh";
			this.txtPvTemperaturHigh.Top = 1.08F;
			this.txtPvTemperaturHigh.Width = 3F;
			// 
			// txtSubProjectName
			// 
			this.txtSubProjectName.CanGrow = false;
			this.txtSubProjectName.ClassName = "Checklist";
			this.txtSubProjectName.DataField = "SubProjectName";
			this.txtSubProjectName.Height = 0.17F;
			this.txtSubProjectName.Left = 0.06F;
			this.txtSubProjectName.Name = "txtSubProjectName";
			this.txtSubProjectName.Style = "font-weight: bold";
			this.txtSubProjectName.Text = "txtSubProjectName";
			this.txtSubProjectName.Top = 1.08F;
			this.txtSubProjectName.Width = 3F;
			// 
			// txtPvTemperaturLabel
			// 
			this.txtPvTemperaturLabel.CanGrow = false;
			this.txtPvTemperaturLabel.ClassName = "Checklist";
			this.txtPvTemperaturLabel.DataField = "PvTemperaturLabel";
			this.txtPvTemperaturLabel.Height = 0.17F;
			this.txtPvTemperaturLabel.Left = 3.94F;
			this.txtPvTemperaturLabel.Name = "txtPvTemperaturLabel";
			this.txtPvTemperaturLabel.Style = "font-weight: bold";
			this.txtPvTemperaturLabel.Text = "txtPvTemperaturLabel";
			this.txtPvTemperaturLabel.Top = 0.57F;
			this.txtPvTemperaturLabel.Width = 3F;
			// 
			// txtChecklistLabel
			// 
			this.txtChecklistLabel.DataField = "ChecklistLabel";
			this.txtChecklistLabel.Height = 0.26F;
			this.txtChecklistLabel.Left = 0.06F;
			this.txtChecklistLabel.Name = "txtChecklistLabel";
			this.txtChecklistLabel.Style = "font-size: 14pt";
			this.txtChecklistLabel.Text = "txtChecklistLabel";
			this.txtChecklistLabel.Top = 0F;
			this.txtChecklistLabel.Width = 6.880001F;
			// 
			// line1
			// 
			this.line1.Height = 0.003999889F;
			this.line1.Left = 3.72529E-09F;
			this.line1.LineColor = System.Drawing.Color.DarkGray;
			this.line1.LineWeight = 1F;
			this.line1.Name = "line1";
			this.line1.Top = 0.256F;
			this.line1.Width = 6.999999F;
			this.line1.X1 = 3.72529E-09F;
			this.line1.X2 = 6.999999F;
			this.line1.Y1 = 0.256F;
			this.line1.Y2 = 0.2599999F;
			// 
			// checklistGroupFooter
			// 
			this.checklistGroupFooter.CanGrow = false;
			this.checklistGroupFooter.Height = 0F;
			this.checklistGroupFooter.Name = "checklistGroupFooter";
			this.checklistGroupFooter.NewPage = DataDynamics.ActiveReports.NewPage.After;
			this.checklistGroupFooter.Visible = false;
			// 
			// ChecklistSubReport
			// 
			this.MasterReport = false;
			this.PageSettings.PaperHeight = 11F;
			this.PageSettings.PaperWidth = 8.5F;
			this.PrintWidth = 7F;
			this.Sections.Add(this.checklistGroupHeader);
			this.Sections.Add(this.inverterGroupHeader);
			this.Sections.Add(this.checklistDetailsGroupHeader);
			this.Sections.Add(this.checklistDetail);
			this.Sections.Add(this.checklistDetailsGroupFooter);
			this.Sections.Add(this.inverterGroupFooter);
			this.Sections.Add(this.checklistGroupFooter);
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color" +
                        ": Black; font-family: \"Tahoma\"; ddo-char-set: 186", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-family: \"Tahoma\"; font-weight: bold; col" +
                        "or: White; background-color: #828EA4; font-size: 10pt; ddo-char-set: 186", "TableHeading", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-weight: normal; color: Black; font-family" +
                        ": \"Tahoma\"; font-size: 8pt; ddo-char-set: 186", "Checklist"));
			((System.ComponentModel.ISupportInitialize)(this.txtStringNeutralVoltageLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMinMppVoltageLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringQuantityLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringModuleCountLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringPowerLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringLowTempMppVoltageLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMidTempMppVoltageLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMaxDcVoltageLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMaxGeneratorPowerLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMaxDcPowerLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringInvShortPowerLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationGeneratorPeakLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationModuleCountLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationInverterCountLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationMaxDCPowerLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationMaxACPowerLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationGridVoltageLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationNomPowerRatioLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationPowerFactorLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationGeneratorPeak)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationModuleCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationInverterCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationMaxDCPower)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationMaxACPower)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationGridVoltage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationNomPowerRatio)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationPowerFactor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtChecklistDetailsLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtNoteNomPowerRatio)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtNoteGeneratorConfiguration)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picSubinstallationStateImage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtInverterHeadline)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picSubinstallationNomPowerRatioState)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picInverterImage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtInverterName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationACPowerCutoffLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubinstallationACPowerCutoff)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtVersion)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtprojectName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtProjectNumber)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtProjectFile)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtProjectLocation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPvTemperaturLow)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPvTemperaturMid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPvTemperaturHigh)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSubProjectName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPvTemperaturLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtChecklistLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
		#endregion

		/// <summary>
		/// Both fields reference the same list. DataSource drives record iteration and the
		/// DataField bindings, while checklistPrintAdapterList lets the Format handlers index the
		/// entry for the record being laid out.
		/// </summary>
		public ChecklistSubReport(IList<ChecklistPrintAdapter> dataSource)
		{
			InitializeComponent();
			InitializeAsianLanguages();

			checklistPrintAdapterList = dataSource;
			this.DataSource = dataSource;
		}

		/// <summary>
		/// Fires for every record formatted in the detail section
		/// </summary>
		private void checklistDetail_Format(object sender, EventArgs e)
		{
			// load subreport with the current subinstallation record
			rptSubInstallationSubReport.Report = new SubInstallationSubReport(checklistPrintAdapterList[currentSubInstallation].SubinstallationStrings);

			// load string subreport with the subinstallation values records
			rptStringsSubReport.Report = new StringsSubReport(checklistPrintAdapterList[currentSubInstallation].SubinstallationStrings);

			// Advancing only after both subreports are built ties list entry N to the Nth detail
			// record. The counter is never reset, so it counts detail records across the whole
			// run.
			currentSubInstallation++;
		}

		#region layout changes

		/// <summary>
		/// Fires every Header Format Event
		/// </summary>        
		private void inverterGroupHeader_Format(object sender, EventArgs e)
		{
			// Each shifted row moves up by one row pitch. For example, MaxACPowerLabel goes from
			// 1.367143 to 1.167143, which is the Top of the AC power cutoff row (1.167), so the
			// rows below close up into that slot.
			float changeHeight = 0.2F;

			// start every group from the designer layout
			this.txtSubinstallationMaxACPowerLabel.Top = 1.367143F;
			this.txtSubinstallationMaxACPower.Top = 1.367F;
			this.txtSubinstallationGridVoltageLabel.Top = 1.558429F;
			this.txtSubinstallationGridVoltage.Top = 1.558286F;
			this.txtSubinstallationNomPowerRatioLabel.Top = 1.749714F;
			this.txtSubinstallationNomPowerRatio.Top = 1.749571F;
			this.txtSubinstallationPowerFactorLabel.Top = 1.941F;
			this.txtSubinstallationPowerFactor.Top = 1.941F;
			this.picSubinstallationNomPowerRatioState.Top = 1.75F;
			// The height is reset as well as the row positions. Otherwise a reduction made for an
			// earlier group would carry into this one, and 2.18 would drop to 1.98, then 1.78, and
			// keep falling.
			this.inverterGroupHeader.Height = 2.18F;

			//--------------------------------------
			// reduce height because of AC power cutoff not existing
			//--------------------------------------
			if (!checklistPrintAdapterList[currentSubInstallation].ApplyEffectivePowerCutoff)
			{
				// change y position for labels
				this.txtSubinstallationMaxACPowerLabel.Top = this.txtSubinstallationMaxACPowerLabel.Top - changeHeight;
				this.txtSubinstallationMaxACPower.Top = this.txtSubinstallationMaxACPower.Top - changeHeight;
				this.txtSubinstallationGridVoltageLabel.Top = this.txtSubinstallationGridVoltageLabel.Top - changeHeight;
				this.txtSubinstallationGridVoltage.Top = this.txtSubinstallationGridVoltage.Top - changeHeight;
				this.txtSubinstallationNomPowerRatioLabel.Top = this.txtSubinstallationNomPowerRatioLabel.Top - changeHeight;
				this.txtSubinstallationNomPowerRatio.Top = this.txtSubinstallationNomPowerRatio.Top - changeHeight;
				this.txtSubinstallationPowerFactorLabel.Top = this.txtSubinstallationPowerFactorLabel.Top - changeHeight;
				this.txtSubinstallationPowerFactor.Top = this.txtSubinstallationPowerFactor.Top - changeHeight;
				this.picSubinstallationNomPowerRatioState.Top = this.picSubinstallationNomPowerRatioState.Top - changeHeight;
			}

			// The section shrinks by 0.2 when either flag is false. With the cutoff applied but no
			// reactive power use, the rows keep their designer Tops and only the section height
			// drops to 1.98.
			if (!checklistPrintAdapterList[currentSubInstallation].ApplyEffectivePowerCutoff ||
				!checklistPrintAdapterList[currentSubInstallation].SubinstallationIsUtilizingReacPower)
			{
				// change y size for section
				this.inverterGroupHeader.Height = this.inverterGroupHeader.Height - changeHeight;
			}
		}

		#endregion
	}
}

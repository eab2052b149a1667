 namespace RENMENO.EvbeZa.Reporting.ActiveReports
{
	using System.Collections.Generic;
	using RENMENO.EvbeZa.Reporting.Adapters;

	/// <summary>
	/// Strings sub report.
	/// </summary>
	public class StringsSubReport : ActiveReportBase
	{
		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"> <see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#region ActiveReport Designer generated code
		private DataDynamics.ActiveReports.Detail detail;
		private DataDynamics.ActiveReports.TextBox txtStringHeadline;
		private DataDynamics.ActiveReports.TextBox txtStringQuantity;
		private DataDynamics.ActiveReports.TextBox txtStringModuleCount;
		private DataDynamics.ActiveReports.TextBox txtStringPower;
		private DataDynamics.ActiveReports.TextBox txtStringLowTempMppVoltage;
		private DataDynamics.ActiveReports.TextBox txtStringMidTempMppVoltage;
		private DataDynamics.ActiveReports.TextBox txtStringMinMppVoltage;
		private DataDynamics.ActiveReports.TextBox txtStringNeutralVoltage;
		private DataDynamics.ActiveReports.TextBox txtStringMaxDcVoltage;
		private DataDynamics.ActiveReports.TextBox txtStringMaxGeneratorPower;
		private DataDynamics.ActiveReports.TextBox txtStringMaxDcPower;
		private DataDynamics.ActiveReports.Picture picStringLowTempMppVoltageState;
		private DataDynamics.ActiveReports.Picture picStringMidTempMppVoltageState;
		private DataDynamics.ActiveReports.Picture picStringNeutralVoltageState;
		private DataDynamics.ActiveReports.Picture picStringMaxGeneratorPowerState;
		private DataDynamics.ActiveReports.GroupHeader groupHeader1;
		private DataDynamics.ActiveReports.GroupFooter groupFooter1;
		private DataDynamics.ActiveReports.Shape shape1;
		private DataDynamics.ActiveReports.Shape shape7;
		private DataDynamics.ActiveReports.Shape shape6;
		private DataDynamics.ActiveReports.Shape shape5;
		private DataDynamics.ActiveReports.Shape shape4;
		private DataDynamics.ActiveReports.Shape shape2;
		private DataDynamics.ActiveReports.Shape shape3;
		private DataDynamics.ActiveReports.TextBox txtStringInvShortPower;

		private void InitializeComponent() {
			new System.Resources.ResourceManager(typeof(StringsSubReport));
			this.detail = new DataDynamics.ActiveReports.Detail();
			this.shape7 = new DataDynamics.ActiveReports.Shape();
			this.shape6 = new DataDynamics.ActiveReports.Shape();
			this.txtStringNeutralVoltage = new DataDynamics.ActiveReports.TextBox();
			this.shape5 = new DataDynamics.ActiveReports.Shape();
			this.shape1 = new DataDynamics.ActiveReports.Shape();
			this.txtStringHeadline = new DataDynamics.ActiveReports.TextBox();
			this.txtStringQuantity = new DataDynamics.ActiveReports.TextBox();
			this.txtStringModuleCount = new DataDynamics.ActiveReports.TextBox();
			this.txtStringPower = new DataDynamics.ActiveReports.TextBox();
			this.txtStringLowTempMppVoltage = new DataDynamics.ActiveReports.TextBox();
			this.txtStringMidTempMppVoltage = new DataDynamics.ActiveReports.TextBox();
			this.txtStringMinMppVoltage = new DataDynamics.ActiveReports.TextBox();
			this.txtStringMaxDcVoltage = new DataDynamics.ActiveReports.TextBox();
			this.txtStringMaxGeneratorPower = new DataDynamics.ActiveReports.TextBox();
			this.txtStringMaxDcPower = new DataDynamics.ActiveReports.TextBox();
			this.picStringLowTempMppVoltageState = new DataDynamics.ActiveReports.Picture();
			this.picStringMidTempMppVoltageState = new DataDynamics.ActiveReports.Picture();
			this.picStringNeutralVoltageState = new DataDynamics.ActiveReports.Picture();
			this.picStringMaxGeneratorPowerState = new DataDynamics.ActiveReports.Picture();
			this.shape4 = new DataDynamics.ActiveReports.Shape();
			this.shape2 = new DataDynamics.ActiveReports.Shape();
			this.shape3 = new DataDynamics.ActiveReports.Shape();
			this.txtStringInvShortPower = new DataDynamics.ActiveReports.TextBox();
			this.groupHeader1 = new DataDynamics.ActiveReports.GroupHeader();
			this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
			((System.ComponentModel.ISupportInitialize)(this.txtStringNeutralVoltage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringHeadline)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringQuantity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringModuleCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringPower)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringLowTempMppVoltage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMidTempMppVoltage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMinMppVoltage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMaxDcVoltage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMaxGeneratorPower)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMaxDcPower)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picStringLowTempMppVoltageState)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picStringMidTempMppVoltageState)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picStringNeutralVoltageState)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picStringMaxGeneratorPowerState)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringInvShortPower)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// detail
			// 
			this.detail.ColumnCount = 3;
			this.detail.ColumnDirection = DataDynamics.ActiveReports.ColumnDirection.AcrossDown;
			this.detail.ColumnSpacing = 0F;
			this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
						this.shape7,
						this.shape6,
						this.txtStringNeutralVoltage,
						this.shape5,
						this.shape1,
						this.txtStringHeadline,
						this.txtStringQuantity,
						this.txtStringModuleCount,
						this.txtStringPower,
						this.txtStringLowTempMppVoltage,
						this.txtStringMidTempMppVoltage,
						this.txtStringMinMppVoltage,
						this.txtStringMaxDcVoltage,
						this.txtStringMaxGeneratorPower,
						this.txtStringMaxDcPower,
						this.picStringLowTempMppVoltageState,
						this.picStringMidTempMppVoltageState,
						this.picStringNeutralVoltageState,
						this.picStringMaxGeneratorPowerState,
						this.shape4,
						this.shape2,
						this.shape3,
						this.txtStringInvShortPower});
			this.detail.Height = 2.939167F;
			this.detail.Name = "detail";
			// 
			// shape7
			// 
			this.shape7.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(231)), ((System.Byte)(232)));
			this.shape7.Height = 0.7F;
			this.shape7.Left = 0.04F;
			this.shape7.LineStyle = DataDynamics.ActiveReports.LineStyle.Transparent;
			this.shape7.Name = "shape7";
			this.shape7.RoundingRadius = 9.999999F;
			this.shape7.Top = 2.171F;
			this.shape7.Width = 1.36F;
			// 
			// shape6
			// 
			this.shape6.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(231)), ((System.Byte)(232)));
			this.shape6.Height = 0.4829999F;
			this.shape6.Left = 0.04F;
			this.shape6.LineStyle = DataDynamics.ActiveReports.LineStyle.Transparent;
			this.shape6.Name = "shape6";
			this.shape6.RoundingRadius = 9.999999F;
			this.shape6.Top = 1.648F;
			this.shape6.Width = 1.36F;
			// 
			// txtStringNeutralVoltage
			// 
			this.txtStringNeutralVoltage.CanGrow = false;
			this.txtStringNeutralVoltage.ClassName = "Checklist";
			this.txtStringNeutralVoltage.DataField = "StringNeutralVoltage";
			this.txtStringNeutralVoltage.Height = 0.17F;
			this.txtStringNeutralVoltage.Left = 0.1000001F;
			this.txtStringNeutralVoltage.Name = "txtStringNeutralVoltage";
			this.txtStringNeutralVoltage.Style = "font-family: Tahoma; font-size: 8.25pt; ddo-char-set: 0";
			this.txtStringNeutralVoltage.Text = "txtStringNeutralVoltage";
			this.txtStringNeutralVoltage.Top = 1.704273F;
			this.txtStringNeutralVoltage.Width = 1.24F;
			// 
			// shape5
			// 
			this.shape5.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(231)), ((System.Byte)(232)));
			this.shape5.Height = 0.7F;
			this.shape5.Left = 0.04F;
			this.shape5.LineStyle = DataDynamics.ActiveReports.LineStyle.Transparent;
			this.shape5.Name = "shape5";
			this.shape5.RoundingRadius = 9.999999F;
			this.shape5.Top = 0.905F;
			this.shape5.Width = 1.36F;
			// 
			// shape1
			// 
			this.shape1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(231)), ((System.Byte)(232)));
			this.shape1.Height = 0.87F;
			this.shape1.Left = 0.04F;
			this.shape1.LineStyle = DataDynamics.ActiveReports.LineStyle.Transparent;
			this.shape1.Name = "shape1";
			this.shape1.RoundingRadius = 9.999999F;
			this.shape1.Top = 0F;
			this.shape1.Width = 1.36F;
			// 
			// txtStringHeadline
			// 
			this.txtStringHeadline.CanGrow = false;
			this.txtStringHeadline.ClassName = "Checklist";
			this.txtStringHeadline.DataField = "StringHeadline";
			this.txtStringHeadline.Height = 0.17F;
			this.txtStringHeadline.Left = 0.1F;
			this.txtStringHeadline.Name = "txtStringHeadline";
			this.txtStringHeadline.Style = "font-weight: bold";
			this.txtStringHeadline.Text = "txtStringHeadline";
			this.txtStringHeadline.Top = 0.04F;
			this.txtStringHeadline.Width = 1.24F;
			// 
			// txtStringQuantity
			// 
			this.txtStringQuantity.CanGrow = false;
			this.txtStringQuantity.ClassName = "Checklist";
			this.txtStringQuantity.DataField = "StringQuantity";
			this.txtStringQuantity.Height = 0.17F;
			this.txtStringQuantity.Left = 0.1F;
			this.txtStringQuantity.Name = "txtStringQuantity";
			this.txtStringQuantity.Style = "font-family: Tahoma; font-size: 8.25pt; ddo-char-set: 0";
			this.txtStringQuantity.Text = "txtStringQuantity";
			this.txtStringQuantity.Top = 0.2410001F;
			this.txtStringQuantity.Width = 1.24F;
			// 
			// txtStringModuleCount
			// 
			this.txtStringModuleCount.CanGrow = false;
			this.txtStringModuleCount.ClassName = "Checklist";
			this.txtStringModuleCount.DataField = "StringModuleCount";
			this.txtStringModuleCount.Height = 0.17F;
			this.txtStringModuleCount.Left = 0.1F;
			this.txtStringModuleCount.Name = "txtStringModuleCount";
			this.txtStringModuleCount.Style = "font-family: Tahoma; font-size: 8.25pt; ddo-char-set: 0";
			this.txtStringModuleCount.Text = "txtStringModuleCount";
			this.txtStringModuleCount.Top = 0.4365456F;
			this.txtStringModuleCount.Width = 1.24F;
			// 
			// txtStringPower
			// 
			this.txtStringPower.CanGrow = false;
			this.txtStringPower.ClassName = "Checklist";
			this.txtStringPower.DataField = "StringPower";
			this.txtStringPower.Height = 0.17F;
			this.txtStringPower.Left = 0.1F;
			this.txtStringPower.Name = "txtStringPower";
			this.txtStringPower.Style = "font-family: Tahoma; font-size: 8.25pt; ddo-char-set: 0";
			this.txtStringPower.Text = "txtStringPower";
			this.txtStringPower.Top = 0.6320909F;
			this.txtStringPower.Width = 1.24F;
			// 
			// txtStringLowTempMppVoltage
			// 
			this.txtStringLowTempMppVoltage.CanGrow = false;
			this.txtStringLowTempMppVoltage.ClassName = "Checklist";
			this.txtStringLowTempMppVoltage.DataField = "StringLowTempMppVoltage";
			this.txtStringLowTempMppVoltage.Height = 0.17F;
			this.txtStringLowTempMppVoltage.Left = 0.1000001F;
			this.txtStringLowTempMppVoltage.Name = "txtStringLowTempMppVoltage";
			this.txtStringLowTempMppVoltage.Style = "font-family: Tahoma; font-size: 8.25pt; ddo-char-set: 0";
			this.txtStringLowTempMppVoltage.Text = "txtStringLowTempMppVoltage";
			this.txtStringLowTempMppVoltage.Top = 1.173182F;
			this.txtStringLowTempMppVoltage.Width = 1.24F;
			// 
			// txtStringMidTempMppVoltage
			// 
			this.txtStringMidTempMppVoltage.CanGrow = false;
			this.txtStringMidTempMppVoltage.ClassName = "Checklist";
			this.txtStringMidTempMppVoltage.DataField = "StringMidTempMppVoltage";
			this.txtStringMidTempMppVoltage.Height = 0.17F;
			this.txtStringMidTempMppVoltage.Left = 0.1000001F;
			this.txtStringMidTempMppVoltage.Name = "txtStringMidTempMppVoltage";
			this.txtStringMidTempMppVoltage.Style = "font-family: Tahoma; font-size: 8.25pt; ddo-char-set: 0";
			this.txtStringMidTempMppVoltage.Text = "txtStringMidTempMppVoltage";
			this.txtStringMidTempMppVoltage.Top = 0.9776363F;
			this.txtStringMidTempMppVoltage.Width = 1.24F;
			// 
			// txtStringMinMppVoltage
			// 
			this.txtStringMinMppVoltage.CanGrow = false;
			this.txtStringMinMppVoltage.ClassName = "Checklist";
			this.txtStringMinMppVoltage.DataField = "StringMinMppVoltage";
			this.txtStringMinMppVoltage.Height = 0.17F;
			this.txtStringMinMppVoltage.Left = 0.1000001F;
			this.txtStringMinMppVoltage.Name = "txtStringMinMppVoltage";
			this.txtStringMinMppVoltage.Style = "font-family: Tahoma; font-size: 8.25pt; ddo-char-set: 0";
			this.txtStringMinMppVoltage.Text = "txtStringMinMppVoltage";
			this.txtStringMinMppVoltage.Top = 1.368728F;
			this.txtStringMinMppVoltage.Width = 1.24F;
			// 
			// txtStringMaxDcVoltage
			// 
			this.txtStringMaxDcVoltage.CanGrow = false;
			this.txtStringMaxDcVoltage.ClassName = "Checklist";
			this.txtStringMaxDcVoltage.DataField = "StringMaxDcVoltage";
			this.txtStringMaxDcVoltage.Height = 0.17F;
			this.txtStringMaxDcVoltage.Left = 0.1000001F;
			this.txtStringMaxDcVoltage.Name = "txtStringMaxDcVoltage";
			this.txtStringMaxDcVoltage.Style = "font-family: Tahoma; font-size: 8.25pt; ddo-char-set: 0";
			this.txtStringMaxDcVoltage.Text = "txtStringMaxDcVoltage";
			this.txtStringMaxDcVoltage.Top = 1.899819F;
			this.txtStringMaxDcVoltage.Width = 1.24F;
			// 
			// txtStringMaxGeneratorPower
			// 
			this.txtStringMaxGeneratorPower.CanGrow = false;
			this.txtStringMaxGeneratorPower.ClassName = "Checklist";
			this.txtStringMaxGeneratorPower.DataField = "StringMaxGeneratorPower";
			this.txtStringMaxGeneratorPower.Height = 0.17F;
			this.txtStringMaxGeneratorPower.Left = 0.1000001F;
			this.txtStringMaxGeneratorPower.Name = "txtStringMaxGeneratorPower";
			this.txtStringMaxGeneratorPower.Style = "font-family: Tahoma; font-size: 8.25pt; ddo-char-set: 0";
			this.txtStringMaxGeneratorPower.Text = "txtStringMaxGeneratorPower";
			this.txtStringMaxGeneratorPower.Top = 2.235363F;
			this.txtStringMaxGeneratorPower.Width = 1.24F;
			// 
			// txtStringMaxDcPower
			// 
			this.txtStringMaxDcPower.CanGrow = false;
			this.txtStringMaxDcPower.ClassName = "Checklist";
			this.txtStringMaxDcPower.DataField = "StringMaxDcPower";
			this.txtStringMaxDcPower.Height = 0.17F;
			this.txtStringMaxDcPower.Left = 0.1000001F;
			this.txtStringMaxDcPower.Name = "txtStringMaxDcPower";
			this.txtStringMaxDcPower.Style = "font-family: Tahoma; font-size: 8.25pt; ddo-char-set: 0";
			this.txtStringMaxDcPower.Text = "txtStringMaxDcPower";
			this.txtStringMaxDcPower.Top = 2.430909F;
			this.txtStringMaxDcPower.Width = 1.24F;
			// 
			// picStringLowTempMppVoltageState
			// 
			this.picStringLowTempMppVoltageState.DataField = "LowTempMppVoltageStateIcon";
			this.picStringLowTempMppVoltageState.Height = 0.17F;
			this.picStringLowTempMppVoltageState.HyperLink = null;
			this.picStringLowTempMppVoltageState.ImageData = null;
			this.picStringLowTempMppVoltageState.Left = 0.89F;
			this.picStringLowTempMppVoltageState.Name = "picStringLowTempMppVoltageState";
			this.picStringLowTempMppVoltageState.Top = 1.173F;
			this.picStringLowTempMppVoltageState.Width = 0.17F;
			// 
			// picStringMidTempMppVoltageState
			// 
			this.picStringMidTempMppVoltageState.DataField = "MidTempMppVoltageStateIcon";
			this.picStringMidTempMppVoltageState.Height = 0.17F;
			this.picStringMidTempMppVoltageState.HyperLink = null;
			this.picStringMidTempMppVoltageState.ImageData = null;
			this.picStringMidTempMppVoltageState.Left = 0.89F;
			this.picStringMidTempMppVoltageState.Name = "picStringMidTempMppVoltageState";
			this.picStringMidTempMppVoltageState.Top = 0.978F;
			this.picStringMidTempMppVoltageState.Width = 0.17F;
			// 
			// picStringNeutralVoltageState
			// 
			this.picStringNeutralVoltageState.DataField = "NeutralVoltageStateIcon";
			this.picStringNeutralVoltageState.Height = 0.17F;
			this.picStringNeutralVoltageState.HyperLink = null;
			this.picStringNeutralVoltageState.ImageData = null;
			this.picStringNeutralVoltageState.Left = 0.89F;
			this.picStringNeutralVoltageState.Name = "picStringNeutralVoltageState";
			this.picStringNeutralVoltageState.Top = 1.704F;
			this.picStringNeutralVoltageState.Width = 0.17F;
			// 
			// picStringMaxGeneratorPowerState
			// 
			this.picStringMaxGeneratorPowerState.DataField = "MaxGeneratorPowerStateIcon";
			this.picStringMaxGeneratorPowerState.Height = 0.17F;
			this.picStringMaxGeneratorPowerState.HyperLink = null;
			this.picStringMaxGeneratorPowerState.ImageData = null;
			this.picStringMaxGeneratorPowerState.Left = 0.89F;
			this.picStringMaxGeneratorPowerState.Name = "picStringMaxGeneratorPowerState";
			this.picStringMaxGeneratorPowerState.Top = 2.235F;
			this.picStringMaxGeneratorPowerState.Width = 0.17F;
			// 
			// shape4
			// 
			this.shape4.Height = 0.04F;
			this.shape4.Left = 0.04F;
			this.shape4.LineStyle = DataDynamics.ActiveReports.LineStyle.Transparent;
			this.shape4.Name = "shape4";
			this.shape4.RoundingRadius = 9.999999F;
			this.shape4.Top = 0.8745909F;
			this.shape4.Width = 1.36F;
			// 
			// shape2
			// 
			this.shape2.Height = 0.04F;
			this.shape2.Left = 0.04F;
			this.shape2.LineStyle = DataDynamics.ActiveReports.LineStyle.Transparent;
			this.shape2.Name = "shape2";
			this.shape2.RoundingRadius = 9.999999F;
			this.shape2.Top = 1.608F;
			this.shape2.Width = 1.36F;
			// 
			// shape3
			// 
			this.shape3.Height = 0.04F;
			this.shape3.Left = 0.04F;
			this.shape3.LineStyle = DataDynamics.ActiveReports.LineStyle.Transparent;
			this.shape3.Name = "shape3";
			this.shape3.RoundingRadius = 9.999999F;
			this.shape3.Top = 2.131F;
			this.shape3.Width = 1.36F;
			// 
			// txtStringInvShortPower
			// 
			this.txtStringInvShortPower.CanGrow = false;
			this.txtStringInvShortPower.ClassName = "Checklist";
			this.txtStringInvShortPower.DataField = "StringInvShortPower";
			this.txtStringInvShortPower.Height = 0.17F;
			this.txtStringInvShortPower.Left = 0.1F;
			this.txtStringInvShortPower.Name = "txtStringInvShortPower";
			this.txtStringInvShortPower.Style = "font-family: Tahoma; font-size: 8.25pt; ddo-char-set: 0";
			this.txtStringInvShortPower.Text = "txtStringInvShortPower";
			this.txtStringInvShortPower.Top = 2.611F;
			this.txtStringInvShortPower.Width = 1.24F;
			// 
			// groupHeader1
			// 
			this.groupHeader1.DataField = "StringHeadline";
			this.groupHeader1.Height = 0F;
			this.groupHeader1.Name = "groupHeader1";
			this.groupHeader1.Visible = false;
			// 
			// groupFooter1
			// 
			this.groupFooter1.Height = 0F;
			this.groupFooter1.Name = "groupFooter1";
			this.groupFooter1.Visible = false;
			// 
			// StringsSubReport
			// 
			this.MasterReport = false;
			this.PageSettings.PaperHeight = 11F;
			this.PageSettings.PaperWidth = 8.5F;
			this.PrintWidth = 4.2F;
			this.Sections.Add(this.groupHeader1);
			this.Sections.Add(this.detail);
			this.Sections.Add(this.groupFooter1);
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; font-family: \"Tahoma\"; ddo-char-set: 186", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-family: \"Tahoma\"; font-weight: bold; color: White; background-color: #828EA4; font-size: 10pt; ddo-char-set: 186", "TableHeading", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-style: normal; text-decoration: none; font-weight: normal; color: Black; font-family: \"Tahoma\"; font-size: 8pt; ddo-char-set: 186", "Checklist", "Normal"));
			((System.ComponentModel.ISupportInitialize)(this.txtStringNeutralVoltage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringHeadline)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringQuantity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringModuleCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringPower)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringLowTempMppVoltage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMidTempMppVoltage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMinMppVoltage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMaxDcVoltage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMaxGeneratorPower)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringMaxDcPower)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picStringLowTempMppVoltageState)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picStringMidTempMppVoltageState)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picStringNeutralVoltageState)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picStringMaxGeneratorPowerState)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStringInvShortPower)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
		#endregion

		/// <summary>
		/// Initializes a new instance of the <seealso cref="StringsSubReport"/> class.
		/// </summary>
		/// <param name="dataSource">The data source.</param>
		public StringsSubReport(IList<StringPrintAdapter> dataSource) {
			InitializeComponent();
			InitializeAsianLanguages();

			if (dataSource.Count < 3) {
				var tmpDataSource = new List<StringPrintAdapter>(dataSource);

				for (var i = dataSource.Count; i < 3; i++) {
					tmpDataSource.Add(new StringPrintAdapter());
				}

				this.DataSource = tmpDataSource;
			}
			else {
				this.DataSource = dataSource;
			}
		}
	}
}

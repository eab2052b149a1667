using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.Commands;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace BraveVex.Dialogs
{
   /// <summary>
   /// This class represents the dialog for configuring a generator.
   /// </summary>
   public class GeneratorConfigDialog : DialogModel
   {
      private GeneratorPresentationAdapter generator;
      private double? azimuth;
      private double? inclination;
      private double? azimuthProposal;
      private double? inclinationProposal;
      private bool trackingInclination;
      private bool trackingAzimuth;
      private SDPvInstallation installation;
      private string installationDescription;
      private string temperatureHint;
      private ObservableCollection<Tuple<SDPvInstallation, string>> installations;

      /// <summary>
      /// Initializes a new instance of the GeneratorConfigDialog class.
      /// </summary>
      /// <param name="generator">The generator to configure.</param>
      public GeneratorConfigDialog(GeneratorPresentationAdapter generator)
      {
         // Title is set before Generator so the title is in place before any property-change
         // notification reaches the view.
         Title = Translator.TranslateString("dlgMontageText");
         this.Generator = generator;
         CellTemperature = new TemperatureValueContainer { FormatString = "0" };
         // The unit switch must happen before Installation is assigned further down, because that
         // assignment formats the hint with CellTemperature.FullString in the unit chosen here.
         if (App.BusinessAccess.UserSettingsFacade.GetUserSetting().TemperatureScale == TemperatureScale.Fahrenheit)
         {
             CellTemperature.UnitOfMeasure = RENMENO.EvbeZa.Common.UnitsOfMeasure.UnitOfMeasure.DegreesFahrenheit;
         }
         this.Azimuth = Generator.AzimuthMeasuredValue.Value;
         // The proposals come from the location two levels above the generator, so
         // Generator.Parent.Parent must be non-null when the dialog is built.
         this.AzimuthProposal = ((ProjectPresentationAdapter)Generator.Parent.Parent).Location.AzimuthProposal;
         this.TrackingAzimuth = Generator.TrackingAzimuth;
         this.Inclination = Generator.InclinationMeasuredValue.Value;
         this.InclinationProposal = ((ProjectPresentationAdapter)Generator.Parent.Parent).Location.InclinationProposal;
         this.TrackingInclination = Generator.TrackingInclination;
         // Assigning Installation here runs the OnPropertyChanged override, which fills
         // InstallationDescription, CellTemperature and TemperatureHint before the dialog is
         // shown.
         this.Installation = Generator.Installation;

         // Built after the selected Installation is set; the list holds every enum value paired
         // with its translated display text.
         Installations = new ObservableCollection<Tuple<SDPvInstallation, string>>();
         foreach (SDPvInstallation value in Enum.GetValues(typeof(SDPvInstallation)))
         {
            Installations.Add(new Tuple<SDPvInstallation, string>(value, Translator.TranslateObject(value)));
         }
      }

      /// <summary>
      /// Gets the cell temperature.
      /// </summary>
      /// <value>The cell temperature.</value>
      public TemperatureValueContainer CellTemperature { get; private set; }

      /// <summary>
      /// Gets or sets the presentation adapter.
      /// </summary>
      /// <value>The presentation adapter.</value>
      public GeneratorPresentationAdapter Generator
      {
         get
         {
            return generator;
         }
         set
         {
            generator = value;
            OnPropertyChanged(() => Generator);
         }
      }

      /// <summary>
      /// Gets or sets the Azimuth of the generator.
      /// </summary>
      /// <value>The Azimuth of the generator.</value>
      public double? Azimuth
      {
         get
         {
            return azimuth;
         }
         set
         {
            azimuth = value;
            OnPropertyChanged(() => Azimuth);
         }
      }

      /// <summary>
      /// Gets or sets the inclination of the generator.
      /// </summary>
      /// <value>The inclination of the generator.</value>
      public double? Inclination
      {
         get
         {
            return inclination;
         }
         set
         {
            inclination = value;
            OnPropertyChanged(() => Inclination);
         }
      }

      /// <summary>
      /// Gets or sets the azimuth proposal.
      /// </summary>
      /// <value>The azimuth proposal.</value>
      public double? AzimuthProposal
      {
         get { return azimuthProposal; }
         set
         {
            azimuthProposal = value;
            OnPropertyChanged(() => AzimuthProposal);
         }
      }

      /// <summary>
      /// Gets or sets the inclination proposal.
      /// </summary>
      /// <value>The inclination proposal.</value>
      public double? InclinationProposal
      {
         get { return inclinationProposal; }
         set
         {
            inclinationProposal = value;
            OnPropertyChanged(() => InclinationProposal);
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether this generator is tracking or not with 2 axes.
      /// </summary>
      /// <value><c>true</c> if tracking inclination; otherwise, <c>false</c>.</value>
      public bool TrackingInclination
      {
         get { return trackingInclination; }
         set
         {
            trackingInclination = value;
            OnPropertyChanged(() => TrackingInclination);
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether this generator is tracking or not with 1 axis.
      /// </summary>
      /// <value><c>true</c> if tracking azimuth; otherwise, <c>false</c>.</value>
      public bool TrackingAzimuth
      {
         get { return trackingAzimuth; }
         set
         {
            trackingAzimuth = value;
            OnPropertyChanged(() => TrackingAzimuth);
         }
      }

      /// <summary>
      /// Gets or sets the configured installation of the modules.
      /// </summary>
      /// <value>The configured installation of the modules.</value>
      public SDPvInstallation Installation
      {
         get { return installation; }
         set
         {
            installation = value;
            OnPropertyChanged(() => Installation);
         }
      }

      /// <summary>
      /// Gets or sets the description of the selected installation.
      /// </summary>
      /// <value>The description of the selected installation.</value>
      public string InstallationDescription
      {
         get { return installationDescription; }
         set
         {
            installationDescription = value;
            OnPropertyChanged(() => InstallationDescription);
         }
      }

      /// <summary>
      /// Gets or sets the temperature hint.
      /// </summary>
      /// <value>The temperature hint.</value>
      public string TemperatureHint
      {
         get { return temperatureHint; }
         set
         {
            this.temperatureHint = value;
            OnPropertyChanged(() => TemperatureHint);
         }
      }

      /// <summary>
      /// Gets or sets the installations.
      /// </summary>
      /// <value>The installations.</value>
      public ObservableCollection<Tuple<SDPvInstallation, string>> Installations
      {
         get { return installations; }
         set
         {
            installations = value;
            OnPropertyChanged(() => Installations);
         }
      }

      protected override void SetCommands(ICommandHandler commandHandler)
      {
         base.SetCommands(commandHandler);
         // An optimize command is available only while that axis is fixed; with tracking on, a
         // proposed angle would be meaningless.
         commandHandler.Register(GeneratorCommands.OptimizeAzimuthCommand, () => !TrackingAzimuth, OnOptimizeAzimuth);
         commandHandler.Register(GeneratorCommands.OptimizeInclinationCommand, () => !TrackingInclination, OnOptimizeInclination);
      }

      protected override void OnPropertyChanged(string propertyName)
      {
         // The name is compared as a string, so renaming the Installation property silently stops
         // the description and hint from updating.
         if (propertyName == "Installation")
         {
            // The dictionary indexer throws KeyNotFoundException for any SDPvInstallation value
            // without an entry, so every enum member needs a key here.
            InstallationDescription = Translator.TranslateString(installationDescriptions[Installation]);
            // The numeric enum value itself is used as the cell temperature in the base unit, so
            // changing enum values changes the displayed temperature.
            CellTemperature.SetValueFromBaseUnit((int)Installation);
            // Formatted after the unit conversion, so the hint shows the temperature in the user's
            // scale with format "0".
            TemperatureHint = Translator.TranslateFormatted("cmbMontageTooltip", CellTemperature.FullString);
         }
         // Derived properties are updated before the base notification so listeners to
         // Installation see consistent description and hint values.
         base.OnPropertyChanged(propertyName);
      }

      protected override void OnDialogConfirmed()
      {
         // All edits are applied in one batch only on confirmation; cancelling leaves the
         // generator untouched because the dialog works on its own copies.
         Generator.ExecuteBatch((generator) =>
         {
            generator.AzimuthMeasuredValue.Value = Azimuth;
            generator.TrackingAzimuth = TrackingAzimuth;
            generator.InclinationMeasuredValue.Value = Inclination;
            generator.TrackingInclination = TrackingInclination;
            generator.Installation = Installation;
         });
         base.OnDialogConfirmed();
      }


      /// <summary>
      /// Maps each mounting type to the translation key of its description; must stay complete for
      /// the lookup in OnPropertyChanged.
      /// </summary>
      private static readonly Dictionary<SDPvInstallation, string> installationDescriptions = new Dictionary<SDPvInstallation, string>
                                                                                        {
                                                                                            {SDPvInstallation.NO, "cmbMontageFreiTooltip"},
                                                                                            {SDPvInstallation.FRONT, "cmbMontageFassadeTooltip"},
                                                                                            {SDPvInstallation.INTEGRATED, "cmbMontageIntegriertTooltip"},
                                                                                            {SDPvInstallation.ROOF, "cmbMontageDachTooltip"},
                                                                                        };

      /// <summary>
      /// Method for the OptimizeAzimuthCommand
      /// </summary>
      public void OnOptimizeAzimuth()
      {
         // The proposal may be null, which clears the azimuth.
         Azimuth = AzimuthProposal;
      }

      /// <summary>
      /// Method for the OptimizeInclinationCommand
      /// </summary>
      public void OnOptimizeInclination()
      {
         // The proposal may be null, which clears the inclination.
         Inclination = InclinationProposal;
      }
   }

}

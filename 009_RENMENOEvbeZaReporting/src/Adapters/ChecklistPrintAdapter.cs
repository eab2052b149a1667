/*
 * Carries the data for one checklist printout as plain settable properties: project header fields,
 * PV temperature captions and values, sub-installation captions with their values, state and
 * inverter images as byte arrays, per-string rows and notes. Almost every value is a string, so
 * numbers arrive already formatted, and the adapter does no conversion or validation. The
 * constructor only creates SubinstallationStrings as an empty list. Every other reference property
 * stays null, and both bool properties stay false, until a caller sets them.
 */
using System;
using System.Collections.Generic;


namespace RENMENO.EvbeZa.Reporting.Adapters
{
    public class ChecklistPrintAdapter
    {
        /// <summary>
        /// ChecklistID property
        /// </summary>
        public Int32 ChecklistID
        {
            // ChecklistID is the only numeric property and reads 0 until set, while every string
            // here reads null.
            get;
            set;
        }

        /// <summary>
        /// ChecklistLabel property
        /// </summary>
        public string ChecklistLabel
        {
            // ChecklistLabel, ChecklistOverviewLabel and ChecklistDetailsLabel are separate
            // caption strings. Nothing here derives one from another, so each must be set on its
            // own.
            get;
            set;
        }
        /// <summary>
        /// ChecklistOverviewLabel property
        /// </summary>
        public string ChecklistOverviewLabel
        {
            get;
            set;
        }
        /// <summary>
        /// ChecklistDetailsLabel property
        /// </summary>
        public string ChecklistDetailsLabel
        {
            get;
            set;
        }

        /// <summary>
        /// ProjectName
        /// </summary>
        public string ProjectName
        {
            // The four project fields are stored exactly as given, with no trimming or null
            // replacement.
            get;
            set;
        }
        /// <summary>
        /// ProjectNumber
        /// </summary>
        public string ProjectNumber
        {
            get;
            set;
        }

        /// <summary>
        /// ProjectFile
        /// </summary>
        public string ProjectFile
        {
            get;
            set;
        }

        /// <summary>
        /// ProjectLocation
        /// </summary>
        public string ProjectLocation
        {
            get;
            set;
        }

        /// <summary>
        /// PvTemperaturLabel
        /// </summary>
        public string PvTemperaturLabel
        {
            // PvTemperaturLabel is the caption. The Low, Mid and High strings below are three
            // separate values, and no ordering between them is checked.
            get;
            set;
        }

        /// <summary>
        /// PvTemperaturLow
        /// </summary>
        public string PvTemperaturLow
        {
            get;
            set;
        }
        
        /// <summary>
        /// PvTemperaturMid
        /// </summary>
        public string PvTemperaturMid
        {
            get;
            set;
        }
        /// <summary>
        /// PvTemperaturHigh
        /// </summary>
        public string PvTemperaturHigh
        {
            get;
            set;
        }

        /// <summary>
        /// SubProjectName
        /// </summary>
        public string SubProjectName
        {
            get;
            set;
        }
        
        /// <summary>
        /// GeneratorsInverter
        /// </summary>
        public string GeneratorsInverter
        {
            get; set;
        }
        /// <summary>
        /// GeneratorsLabel
        /// </summary>
        public string GeneratorsLabel
        {
            get; set;
        }

        /// <summary>
        /// ApplyEffectivePowerCutoff
        /// </summary>
        public bool ApplyEffectivePowerCutoff
        {
            // Both bool properties default to false, so a filler that never sets them gets the
            // false case.
            get;
            set;
        }
        /// <summary>
        /// SubinstallationIsUtilizingReacPower
        /// </summary>
        public bool SubinstallationIsUtilizingReacPower
        {
            get;
            set;
        }
        
        /// <summary>
        /// SubinstallationGeneratorPeakLabel
        /// </summary>
        public string SubinstallationGeneratorPeakLabel
        {
            // Each caption property in this run that ends in Label has a value property further
            // down with the same name minus the suffix, for example
            // SubinstallationGeneratorPeakLabel and SubinstallationGeneratorPeak. When adding a
            // row, add both sides.
            get; set;
        }
        /// <summary>
        /// SubinstallationModuleCountLabel
        /// </summary>
        public string SubinstallationModuleCountLabel
        {
            get; set;
        }
        /// <summary>
        /// SubinstallationInverterCountLabel
        /// </summary>
        public string SubinstallationInverterCountLabel
        {
            get; set;
        }
        /// <summary>
        /// SubinstallationMaxDCPowerLabel
        /// </summary>
        public string SubinstallationMaxDCPowerLabel
        {
            get; set;
        }
        /// <summary>
        /// SubinstallationACPowerCutoffLabel
        /// </summary>
        public string SubinstallationACPowerCutoffLabel
        {
            get; set;
        }
        /// <summary>
        /// SubinstallationMaxACPowerLabel
        /// </summary>
        public string SubinstallationMaxACPowerLabel
        {
            get; set;
        }
        /// <summary>
        /// SubinstallationGridVoltageLabel
        /// </summary>
        public string SubinstallationGridVoltageLabel
        {
            get; set;
        }
        /// <summary>
        /// SubinstallationNomPowerRatioLabel
        /// </summary>
        public string SubinstallationNomPowerRatioLabel
        {
            get; set;
        }
        /// <summary>
        /// SubinstallationNomPowerRatioState
        /// </summary>
        public byte[] SubinstallationNomPowerRatioState
        {
            // SubinstallationNomPowerRatioState is the only non-string in the caption run. The
            // auto-property stores the array reference as given, so later changes the caller makes
            // to that array show through.
            get; set;
        }
        /// <summary>
        /// SubinstallationPowerFactorLabel
        /// </summary>
        public string SubinstallationPowerFactorLabel
        {
            get; set;
        }
        
        
        /// <summary>
        /// SubinstallationGeneratorPeak
        /// </summary>
        public string SubinstallationGeneratorPeak
        {
            // The values are strings, so any unit or decimal formatting is done before they are
            // set.
            get; set;
        }
        /// <summary>
        /// SubinstallationModuleCount
        /// </summary>
        public string SubinstallationModuleCount
        {
            get; set;
        }
        /// <summary>
        /// SubinstallationInverterCount
        /// </summary>
        public string SubinstallationInverterCount
        {
            get; set;
        }
        /// <summary>
        /// SubinstallationMaxDCPower
        /// </summary>
        public string SubinstallationMaxDCPower
        {
            get; set;
        }
        /// <summary>
        /// SubinstallationACPowerCutoff
        /// </summary>
        public string SubinstallationACPowerCutoff
        {
            get; set;
        }
        /// <summary>
        /// SubinstallationMaxACPower
        /// </summary>
        public string SubinstallationMaxACPower
        {
            get; set;
        }
        /// <summary>
        /// SubinstallationGridVoltage
        /// </summary>
        public string SubinstallationGridVoltage
        {
            get; set;
        }
        /// <summary>
        /// SubinstallationNomPowerRatio
        /// </summary>
        public string SubinstallationNomPowerRatio
        {
            get; set;
        }
        /// <summary>
        /// SubinstallationPowerFactor
        /// </summary>
        public string SubinstallationPowerFactor
        {
            get; set;
        }

       
        /// <summary>
        /// SubinstallationStringLabels
        /// </summary>
        public StringPrintAdapter SubinstallationStringLabels
        {
            // SubinstallationStringLabels is a single StringPrintAdapter, the same type as each
            // row in SubinstallationStrings, so one type carries both the caption set and the
            // per-string values.
            get; set;
        }

        /// <summary>
        /// SubinstallationStrings
        /// </summary>
        public List< StringPrintAdapter> SubinstallationStrings
        {
            // Starts as the empty list made in the constructor. The setter is public, so a caller
            // can replace the list, and assigning null is not blocked.
            get; set;
        }

        /// <summary>
        /// SubinstallationStateImage
        /// </summary>
        public byte[] SubinstallationStateImage
        {
            // Images are held as raw bytes with no format check, so whatever bytes are set are
            // kept unchanged.
            get;
            set;
        }
        /// <summary>
        /// NoteNomPowerRatio
        /// </summary>
        public string NoteNomPowerRatio
        {
            // The two notes are free text, kept apart from the sub-installation values.
            get; set;
        }
        /// <summary>
        /// NoteGeneratorConfiguration
        /// </summary>
        public string NoteGeneratorConfiguration
        {
            get; set;
        }
        /// <summary>
        /// InverterImage
        /// </summary>
        public byte[] InverterImage
        {
            get;
            set;
        }
        /// <summary>
        /// InverterName
        /// </summary>
        public string InverterName
        {
            // InverterName declares set before get, and accessor order has no effect.
            set;
            get;
        }

        /// <summary>
        /// Version of report
        /// </summary>
        public string Version
        {
            // Version is a free-form string that nothing here parses or compares.
            get; set;
        }

        /// <summary>
        /// Only SubinstallationStrings is created here. SubinstallationStringLabels stays null
        /// until set.
        /// </summary>
        public ChecklistPrintAdapter()
        {
            SubinstallationStrings = new List<StringPrintAdapter>();
        }
        
    }
}

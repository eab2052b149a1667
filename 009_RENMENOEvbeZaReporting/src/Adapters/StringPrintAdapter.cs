namespace RENMENO.EvbeZa.Reporting.Adapters
{
    /// <summary>
    /// One string of a subinstallation in the checklist. ChecklistPrintAdapter uses one instance
    /// for the captions (SubinstallationStringLabels) and one per string for the values
    /// (SubinstallationStrings). For that reason every value here is a preformatted string and not
    /// a number.
    /// </summary>
    public  class StringPrintAdapter
    {
        /// <summary>
        /// StringHeadline property
        /// </summary>
        public string StringHeadline
        {
            get;
            set;
        }

        /// <summary>
        /// StringQuantity property
        /// </summary>
        public string StringQuantity
        {
            get;
            set;
        }
        /// <summary>
        /// StringModuleCount property
        /// </summary>
        public string StringModuleCount
        {
            get; set;
        }
        /// <summary>
        /// StringPower property
        /// </summary>
        public string StringPower
        {
            get;
            set;
        }

        /// <summary>
        /// StringLowTempMppVoltage property
        /// </summary>
        public string StringLowTempMppVoltage
        {
            get; set;
        }
        /// <summary>
        /// LowTempMppVoltageStateIcon property
        /// </summary>
        public byte[] LowTempMppVoltageStateIcon
        {
            // Image bytes for the state icon printed beside StringLowTempMppVoltage. Only four
            // values carry an icon: this one, the mid-temperature MPP voltage, the neutral voltage
            // and the maximum generator power.
            get;
            set;
        }

        /// <summary>
        /// StringMidTempMppVoltage property
        /// </summary>
        public string StringMidTempMppVoltage
        {
            get; set;
        }
        /// <summary>
        /// MidTempMppVoltageStateIcon property
        /// </summary>
        public byte[] MidTempMppVoltageStateIcon
        {
            get;
            set;
        }

        /// <summary>
        /// StringMinMppVoltage property
        /// </summary>
        public string StringMinMppVoltage
        {
            get; set;
        }
        
        /// <summary>
        /// StringNeutralVoltage property
        /// </summary>
        public string StringNeutralVoltage
        {
            get; set;
        }

        /// <summary>
        /// NeutralVoltageStateIcon property
        /// </summary>
        public byte[] NeutralVoltageStateIcon
        {
            get;
            set;
        }

        /// <summary>
        /// StringMaxDcVoltage property
        /// </summary>
        public string StringMaxDcVoltage
        {
            get; set;
        }

        /// <summary>
        /// StringMaxGeneratorPower property
        /// </summary>
        public string StringMaxGeneratorPower
        {
            get; set;
        }
        /// <summary>
        /// MaxGeneratorPowerStateIcon property
        /// </summary>
        public byte[] MaxGeneratorPowerStateIcon
        {
            get;
            set;
        }
        
        /// <summary>
        /// StringMaxDcPower property
        /// </summary>
        public string StringMaxDcPower
        {
            get; set;
        }

        /// <summary>
        /// StringPvShortPower property
        /// </summary>
        public string StringPvShortPower
        {
            get; set;
        }
        
        /// <summary>
        /// StringInvShortPower property
        /// </summary>
        public string StringInvShortPower
        {
            get; set;
        }

        /// <summary>
        /// GeneratorHeadline property
        /// </summary>
        public string GeneratorHeadline
        {
            // From here on the members hold generator text rather than string values. Like the
            // String* members, they are printed exactly as given.
            get;
            set;
        }
        /// <summary>
        /// GeneratorName property
        /// </summary>
        public string GeneratorName
        {
            get;
            set;
        }

        /// <summary>
        /// GeneratorManufacturer property
        /// </summary>
        public string GeneratorManufacturer
        {
            get;
            set;
        }

        /// <summary>
        /// GeneratorType property
        /// </summary>
        public string GeneratorType
        {
            get;
            set;
        }

        /// <summary>
        /// GeneratorAngles property
        /// </summary>
        public string GeneratorAngles
        {
            get;
            set;
        }

        /// <summary>
        /// GeneratorInstallation property
        /// </summary>
        public string GeneratorInstallation
        {
            get;
            set;
        }

        /// <summary>
        /// GeneratorDetails property
        /// </summary>
        public string GeneratorDetails
        {
            get;
            set;
        }
    }
}

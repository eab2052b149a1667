namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    using RENMENO.EvbeZa.Contracts.Types;
    using RENMENO.EvbeZa.Domain.ManagedEntities;
    using Convert = System.Convert;

    /// <summary>
    /// Represents Load Profile Data.
    /// </summary>   
    [Serializable]
    public partial class ConsumptionData : AbstractManagedEntity
    {
        /// <summary>
        /// Backing fields for the properties that raise change notifications. The auto-properties
        /// further down raise none.
        /// </summary>
        private System.Guid fileGuid;
        private int resolution;
        /// <summary>
        /// One value per sample. Resolution, ValueCount and ContainedDays describe this array but
        /// are not checked against it here.
        /// </summary>
        private double[] peakPower;

        /// <summary>
        /// Gets or sets the file GUID.
        /// </summary>
        /// <value>The file GUID.</value>
        public System.Guid FileGuid
        {
            get
            {
                return this.fileGuid;
            }
        
            set
            {
                this.fileGuid = value;
                this.OnPropertyChanged(() => this.FileGuid);
            }
        }
        
        /// <summary>
        /// Gets or sets the resolution.
        /// </summary>
        /// <value>The resolution.</value>
        public int Resolution
        {
            get
            {
                return this.resolution;
            }
        
            set
            {
                this.resolution = value;
                this.OnPropertyChanged(() => this.Resolution);
            }
        }
        
        /// <summary>
        /// Gets or sets the peak power.
        /// </summary>
        /// <value>The peak power.</value>
        public double[] PeakPower
        {
            get
            {
                return this.peakPower;
            }
        
            set
            {
                // The array is stored by reference, so changing its elements later raises no
                // notification.
                this.peakPower = value;
                this.OnPropertyChanged(() => this.PeakPower);
            }
        }

        /// <summary>
        /// Gets or sets the contained days.
        /// </summary>
        /// <value>The contained days.</value>
        public int ContainedDays
        {
            // A plain auto-property, so setting it raises no OnPropertyChanged, unlike the fields
            // above.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value count.
        /// </summary>
        /// <value>The value count.</value>
        public int ValueCount
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the total energy.
        /// </summary>
        /// <value>The total energy.</value>
        public double TotalEnergy
        {
            get;
            set;
        }
    }
}

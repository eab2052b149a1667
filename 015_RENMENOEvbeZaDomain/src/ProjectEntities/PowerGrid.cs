#region Using Directives
using System.Xml.Serialization;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ManagedEntities;
#endregion

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    /// <summary>
    /// Represents a power grid.
    /// </summary>  
    public class PowerGrid : AbstractManagedEntity
    {             
        #region ----------  Attribute  -----------------------------------------------------------

        /// <summary>
        /// Field for the property Parent
        /// </summary>
        private Project project;

        /// <summary>
        /// Field for the property GridID
        /// </summary>
        private int gridId;

        /// <summary>
        /// Field for the property GridCode
        /// </summary>
        private GridCode gridCode;

        /// <summary>
        /// Field for the property DisplayName
        /// </summary>
        private string displayName;

        /// <summary>
        /// Field for the property DisplayNameSortBy
        /// </summary>
        private int displayNameSortBy;
        
        /// <summary>
        /// Field for the property StringVoltage
        /// </summary>
        private double stringVoltage;

        /// <summary>
        /// Field for the property OuterVoltage
        /// </summary>
        private double? outerVoltage;

        /// <summary>
        /// Field for the property GridType
        /// </summary>
        private GridType gridType;

        /// <summary>
        /// Field for the property PictureSetID
        /// </summary>
        private int pictureSetID;

        /// <summary>
        /// Field for the property DescriptionKey
        /// </summary>
        private string descriptionKey;

        /// <summary>
        /// Field for the property IsMediumVoltage
        /// </summary>
        private bool isMediumVoltage;

        /// <summary>
        /// Field for the property ACCalculationAllowed
        /// </summary>
        private bool acCalculationAllowed;

        /// <summary>
        /// Field for the property SupportsSinglePhaseLayout
        /// </summary>
        private bool supportsSinglePhaseLayout;

        /// <summary>
        /// Field for the property SupportsTriPhaseLayout
        /// </summary>
        private bool supportsTriPhaseLayout;

        /// <summary>
        /// Field for the property LastUpdate
        /// </summary>
        private System.DateTime lastUpdate;

        #endregion
  
        #region ----------  Properties  ----------------------------------------------------------

        /// <summary>
        /// Gets or sets the parent <see cref="Project"/> instance
        /// </summary>
        [XmlIgnore]
        public Project Parent
        {
            get { return this.project; }
            // Parent is excluded from XML, so the owning Project must set it again after loading.
            set { this.project = value; this.OnPropertyChanged(() => this.Parent); }
        }
        
        /// <summary>
        /// Gets or sets the property GridID.
        /// </summary>
        public int GridID
        {            
            get { return this.gridId; }
            set
            {
                // GridID is saved to XML, whereas GridCode is not. The code itself is saved
                // through ByteCode.
                this.gridId = value;
                this.OnPropertyChanged(() => this.GridID);
            }
        }

        /// <summary>
        /// Gets or sets the GridCode to identify from other grids
        /// </summary>
        [XmlIgnore]
        public GridCode GridCode
        {
            get { return this.gridCode; }
            set
            {
                this.gridCode = value;
                this.OnPropertyChanged(() => this.GridCode);
            }
        }  

        /// <summary>
        /// Gets or sets the Grid by Code
        /// </summary>
        public int ByteCode
        {
            get
            {
                // GridCode is saved through this integer property because GridCode itself is
                // marked XmlIgnore. The value is a plain cast of the enum value.
                return (int) GridCode;
            }
            set
            {
                // The setter goes through GridCode, so it raises the GridCode change notification
                // but none for ByteCode. The cast does not check that the integer is a defined
                // GridCode value.
                GridCode = (GridCode) value;
            }
        }

        /// <summary>
        /// Gets or sets the DisplayName (E.g. $50/Umod$60/$230 V/Y)
        /// </summary>
        public string DisplayName
        {
            get { return this.displayName; }
            set
            {
                this.displayName = value;
                this.OnPropertyChanged(() => this.DisplayName);
            }
        }

        /// <summary>
        /// The DisplayNameSortBy is a number which can be used to order the grids by power.
        /// For instance, if you order the grids by the DisplayNameSortBy property, the grids
        /// are ordered by power starting with a low DC-Voltages.
        /// </summary>
        public int DisplayNameSortBy
        {
            get { return displayNameSortBy; }
            set
            {
                // Unlike the other setters, this one uses the field and OnPropertyChanged without
                // "this.". The behaviour is the same.
                displayNameSortBy = value;
                OnPropertyChanged(() => DisplayNameSortBy);
            }
        }

        /// <summary>
        /// Gets or sets the property StringVoltage
        /// </summary>
        public double StringVoltage
        {
            get { return this.stringVoltage; }
            set
            {
                this.stringVoltage = value;
                this.OnPropertyChanged(() => this.StringVoltage);
            }
        }

        /// <summary>
        /// Gets or sets the property outer Voltage (print and ui)
        /// </summary>
        public double? OuterVoltage
        {
            get { return this.outerVoltage; }
            set
            {
                // Null means no outer voltage is set. StringVoltage, by contrast, is a plain
                // double that defaults to 0.
                this.outerVoltage = value;
                this.OnPropertyChanged(() => this.OuterVoltage);
            }
        }

        /// <summary>
        /// Gets or sets the property GridType
        /// </summary>
        public GridType GridType
        {
            get { return this.gridType; }
            set
            {
                this.gridType = value;
                this.OnPropertyChanged(() => this.GridType);
            }
        }
        
        /// <summary>
        /// Gets or sets the property PictureSetID.
        /// </summary>
        public int PictureSetID
        {
            get { return this.pictureSetID; }
            set
            {
                this.pictureSetID = value;
                this.OnPropertyChanged(() => this.PictureSetID);
            }
        }

        /// <summary>
        /// Gets or sets the image of this grid
        /// </summary>
        [XmlIgnore]
        public byte[] SmallImage { get; set; }

        /// <summary>
        /// Gets or sets the image of this grid
        /// </summary>        
        [XmlIgnore]
        public byte[] LargeImage { get; set; }

        /// <summary>
        /// Gets or sets the description of this grid.
        /// This is a key for localization purpose. The real description can be found by retreiving the value from LanguageManager
        /// </summary>
        public string DescriptionKey
        {
            get { return this.descriptionKey; }
            set
            {
                this.descriptionKey = value;
                this.OnPropertyChanged(() => this.DescriptionKey);
            }
        }

        /// <summary>
        /// Gets or sets the MiddleVoltage-Property
        /// </summary>
        public bool IsMediumVoltage
        {
            get 
            { 
                return this.isMediumVoltage; 
            }
            set
            {
                // Both the medium-voltage flag and the layout-support flags are plain bools and
                // default to false. A grid that was never configured therefore supports neither
                // single-phase nor three-phase layout.
                this.isMediumVoltage = value;
                this.OnPropertyChanged(() => this.IsMediumVoltage);
            }
        }

        /// <summary>
        /// Gets or sets whether ac calculation is allowed for this grid.
        /// </summary>
        public bool ACCalculationAllowed
        {
            get
            {
                return this.acCalculationAllowed;
            }
            set
            {
                // A plain bool, so AC calculation is not allowed unless it is set explicitly.
                this.acCalculationAllowed = value;
                this.OnPropertyChanged(() => this.ACCalculationAllowed);
            }
        }

        /// <summary>
        /// Gets or sets whether the grid supports single phase layout
        /// </summary>
        public bool SupportsSinglePhaseLayout
        {
            get { return this.supportsSinglePhaseLayout; }
            set
            {
                this.supportsSinglePhaseLayout = value;
                this.OnPropertyChanged(() => this.SupportsSinglePhaseLayout);
            }
        }

        /// <summary>
        /// Gets or sets whether the grid supports tri phase layout
        /// </summary>
        public bool SupportsTriPhaseLayout
        {
            get { return this.supportsTriPhaseLayout; }
            set
            {
                this.supportsTriPhaseLayout = value;
                this.OnPropertyChanged(() => this.SupportsTriPhaseLayout);
            }
        }

        /// <summary>
        /// Gets or sets the timestamp of the last update.
        /// </summary>
        public System.DateTime LastUpdate
        {                                                  
            get
            {
                return this.lastUpdate;
            }
            set
            {
                // The timestamp is only stored here. Changing other properties does not update it.
                this.lastUpdate = value;
                this.OnPropertyChanged(() => this.LastUpdate);
            }
        }

        #endregion
    }
}

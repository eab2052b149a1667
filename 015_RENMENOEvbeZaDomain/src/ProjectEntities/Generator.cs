using System.Linq.Expressions;
using System.Xml.Serialization;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.Domain.QuickYieldPrognosis;

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    /// <summary>
    /// Represents a solar generator of a subproject.
    /// </summary>
    public class Generator : AbstractManagedEntity, ISupportsEvaluationMessages
    {
        private Subproject subproject;
        private string name;
        private ModuleManufacturer pvManufacturer;
        private ModuleType pvModule;
        private int? moduleProposal;
        private int? moduleCount;
        private double? peakPower;
        private bool isSizedByPeakPower;
        private int? usedModules;
        private int? modulesLeft;
        private MPPCalculationValues mppCalculationValues;
        private double? tempMinAdjusted;
        private double? tempCellDesign;
        private double? tempCellMin;
        private double? tempCellMax;
        private double? uMod0Tmin;
        private double? uModMPPmax;
        private double? uModMPPdes;
        private double? uModMPPmin;
        private bool isConfigured;
        private QYPGenerator qyp;
        private NotifyingArrayList<EvaluationMessage> evaluationMessages;
        private IProjectItemStateContainer generatorState;
        /// <summary>
        /// SubProject which generator belongs to
        /// </summary>
        [XmlIgnore]
        public Subproject Parent 
        {
            get { return this.subproject;}
            set
            {
                // The parent link is marked XmlIgnore, so after deserializing a project it stays
                // null until the owning subproject sets it again.
                subproject = value;
                OnPropertyChanged(() => Parent);
            }
        }
        /// <summary>
        /// Collection of subgenerators
        /// </summary>
        [XmlIgnore]
        public INotifyingList<Subgenerator> Subgenerators { get; private set; }
		/// <summary>
        /// Initializes a new instance of the <see cref="Generator"/> class.
        /// </summary>
        public Generator()
        {
            // The calculation values object is created once here and its setter is private, so
            // callers only ever see this instance, never null, and no change notification is
            // raised for it.
            this.mppCalculationValues = new MPPCalculationValues();
            // Subgenerators has a private setter and no serialization attribute beyond XmlIgnore,
            // so this list is the only one the generator ever holds and is not written to or read
            // from XML.
            Subgenerators = new NotifyingArrayList<Subgenerator>();
            // Going through the property setters rather than the fields means each of these
            // initial values raises a property change, which fires before any listener can
            // subscribe; the default false for IsConfigured is restated explicitly.
            IsConfigured = false;
            // A fresh generator starts in the undefined state rather than null, so readers of
            // GeneratorState can rely on a container being present until someone assigns another.
            GeneratorState = ProjectItemStateContainer.Undefined();
            // Starting with an empty list lets evaluation rules add messages without a null check;
            // replacing the whole list later through the setter raises a change for
            // EvaluationMessages itself.
            EvaluationMessages = new NotifyingArrayList<EvaluationMessage>();
        }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                this.name = value;
                OnPropertyChanged(() => Name);
            }
        }
        /// <summary>
        /// Gets or sets the module manufacturer.
        /// </summary>
        /// <value>
        /// The Module manufacturer.
        /// </value>
        public ModuleManufacturer PvManufacturer
        {
            get { return pvManufacturer; }
            set
            {
                pvManufacturer = value;
                OnPropertyChanged(() => PvManufacturer);
            }
        }
        /// <summary>
        /// Gets or sets the module PV module.
        /// </summary>
        /// <value>
        /// The PV module.
        /// </value>
        public ModuleType PvModule
        {
            get { return pvModule; }
            set
            {
                pvModule = value;
                OnPropertyChanged(() => PvModule);
            }
        }
        /// <summary>
        /// These orientation and installation values are held in private auto-properties rather
        /// than fields; the public wrappers add the change notification, and only the public ones
        /// are serialized.
        /// </summary>
        private double? inclination { get; set; }
        /// <summary>
        /// Gets or sets the inclination of the generator.
        /// </summary>
        /// <value>
        /// The inclination.
        /// </value>
        public double? Inclination
        {
            get { return inclination; }
            set
            {
                inclination = value;
                OnPropertyChanged(() => Inclination);
            }
        }
        private bool trackingInclination { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [is inclination tracking].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is inclination tracking]; otherwise, <c>false</c>.
        /// </value>
        public bool TrackingInclination
        {
            get { return trackingInclination; }
            set
            {
                trackingInclination = value;
                OnPropertyChanged(() => TrackingInclination);
            }
        }
        private double? azimuth { get; set; }
        /// <summary>
        /// Gets or sets the azimuth of the generator.
        /// </summary>
        /// <value>
        /// The azimuth.
        /// </value>
        public double? Azimuth
        {
            get { return azimuth; }
            set
            {
                azimuth = value;
                OnPropertyChanged(() => Azimuth);
            }
        }
        private bool trackingAzimuth { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [azimuth is tracking].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [azimuth is tracking]; otherwise, <c>false</c>.
        /// </value>
        public bool TrackingAzimuth
        {
            get { return trackingAzimuth; }
            set
            {
                trackingAzimuth = value;
                OnPropertyChanged(() => TrackingAzimuth);
            }
        }
        private SDPvInstallation installation { get; set; }
        /// <summary>
        /// Gets or sets installation type of the generator.
        /// </summary>
        /// <value>
        /// The installation.
        /// </value>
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
        /// Plant design is nullable and not serialized, so a loaded generator has no plant design
        /// until it is assigned again.
        /// </summary>
        private SDPlantDesign? plantDesign { get; set; }
        /// <summary>
        /// Gets or sets the type of plant design.
        /// </summary>
        /// <value>
        /// The type of plant design.
        /// </value>
        [XmlIgnore]
        public SDPlantDesign? PlantDesign
        {
            get { return plantDesign; }
            set
            {
                plantDesign = value;
                OnPropertyChanged(() => PlantDesign);
            }
        }
        /// <summary>
        /// Gets or sets the module proposal.
        /// </summary>
        /// <value>
        /// The module proposal.
        /// </value>
        [XmlIgnore]
        public int? ModuleProposal
        {
            get { return moduleProposal; }
            set
            {
                moduleProposal = value;
                OnPropertyChanged(() => ModuleProposal);
            }
        }
        /// <summary>
        /// Gets or sets the module count.
        /// </summary>
        /// <value>
        /// The module count.
        /// </value>
        public int? ModuleCount
        {
            // ModuleCount is serialized while ModuleProposal, PeakPower, UsedModules and
            // ModulesLeft are not, so after loading only the count survives and the others must be
            // derived again.
            get { return moduleCount; }
            set
            {
                // Every setter stores the value and then notifies, with no equality check, so
                // assigning the same value again still raises a change event.
                moduleCount = value;
                OnPropertyChanged(() => ModuleCount);
            }
        }
        /// <summary>
        /// Gets or sets the peak power.
        /// </summary>
        /// <value>
        /// The peak power.
        /// </value>
        [XmlIgnore]
        public double? PeakPower
        {
            // Peak power and module count are stored independently; nothing here keeps them
            // consistent, and IsSizedByPeakPower only records which of the two was chosen as the
            // sizing input.
            get { return peakPower; }
            set
            {
                peakPower = value;
                OnPropertyChanged(() => PeakPower);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is sized by peak power.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is sized by peak power; otherwise, <c>false</c>.
        /// </value>
        [XmlIgnore]
        public bool IsSizedByPeakPower
        {
            get { return isSizedByPeakPower; }
            set
            {
                isSizedByPeakPower = value;
                OnPropertyChanged(() => IsSizedByPeakPower);
            }
        }
        /// <summary>
        /// Gets or sets the used modules.
        /// </summary>
        /// <value>
        /// The used modules.
        /// </value>
        [XmlIgnore]
        public int? UsedModules
        {
            get { return usedModules; }
            set
            {
                usedModules = value;
                OnPropertyChanged(() => UsedModules);
            }
        }
        /// <summary>
        /// Gets or sets the modules left.
        /// </summary>
        /// <value>
        /// The modules left.
        /// </value>
        [XmlIgnore]
        public int? ModulesLeft
        {
            get { return modulesLeft; }
            set
            {
                modulesLeft = value;
                OnPropertyChanged(() => ModulesLeft);
            }
        }
        /// <summary>
        /// Gets or sets  the power calculation values.
        /// </summary>
        /// <value>
        /// The power calculation values.
        /// </value>
        [XmlIgnore]
        public MPPCalculationValues MPPCalculationValues
        {
            get { return mppCalculationValues; }
            private set
            {
                mppCalculationValues = value;
                OnPropertyChanged(() => MPPCalculationValues);
            }
        }
        /// <summary>
        /// Gets or sets the Generator Minimum Temperature Adjusted.
        /// </summary>
        /// <value>
        /// The Generator Minimum Temperature Adjusted.
        /// </value>
        [XmlIgnore]
        public double? TempMinAdjusted
        {
            // The temperature and voltage design values are all nullable and not serialized; null
            // means not yet calculated, and they are lost on save and load.
            get { return tempMinAdjusted; }
            set
            {
                tempMinAdjusted = value;
                OnPropertyChanged(() => TempMinAdjusted);
            }
        }
        /// <summary>
        /// Gets or sets the Generator cell design temperature
        /// </summary>
        [XmlIgnore]
        public double? TempCellDesign
        {
            get { return tempCellDesign; }
            set
            {
                tempCellDesign = value;
                OnPropertyChanged(() => TempCellDesign);
            }
        }
        /// <summary>
        /// Gets or sets the generator cell minimum temperature
        /// </summary>
        [XmlIgnore]
        public double? TempCellMin
        {
            get { return tempCellMin; }
            set
            {
                tempCellMin = value;
                OnPropertyChanged(() => TempCellMin);
            }
        }
        /// <summary>
        /// Gets or sets the generator cell maximum temperature
        /// </summary>
        [XmlIgnore]
        public double? TempCellMax
        {
            get { return tempCellMax; }
            set
            {
                tempCellMax = value;
                OnPropertyChanged(() => TempCellMax);
            }
        }
        /// <summary>
        /// Gets or sets the generator open circuit voltage at minimum temperature.
        /// </summary>
        [XmlIgnore]
        public double? UMod0Tmin
        {
            get { return uMod0Tmin; }
            set
            {
                uMod0Tmin = value;
                OnPropertyChanged(() => UMod0Tmin);
            }
        }
        /// <summary>
        /// Gets or sets the module voltage at maximum power point at maximum temperature.
        /// </summary>
        [XmlIgnore]
        public double? UModMPPmax
        {
            get { return uModMPPmax; }
            set
            {
                uModMPPmax = value;
                OnPropertyChanged(() => UModMPPmax);
            }
        }
        /// <summary>
        /// Gets or sets the module voltage at maximum power point at design temperature.
        /// </summary>
        [XmlIgnore]
        public double? UModMPPdes
        {
            get { return uModMPPdes; }
            set
            {
                uModMPPdes = value;
                OnPropertyChanged(() => UModMPPdes);
            }
        }
        /// <summary>
        /// Gets or sets the module voltage at maximum power point at minimum temperature.
        /// </summary>
        [XmlIgnore]
        public double? UModMPPmin
        {
            get { return uModMPPmin; }
            set
            {
                uModMPPmin = value;
                OnPropertyChanged(() => UModMPPmin);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance contains all necessary information for calculation
        /// </summary>
        [XmlIgnore]
        public bool IsConfigured
        {
            get { return isConfigured; }
            set
            {
                // IsConfigured is set only from outside after construction; this class never
                // checks the other properties to decide it.
                isConfigured = value;
                OnPropertyChanged(() => IsConfigured);
            }
        }
        /// <summary>
        /// Gets or sets the quick yield prognosis generator.
        /// </summary>
        [XmlIgnore]
        public QYPGenerator Qyp
        {
            get { return qyp; }
            set
            {
                // The quick yield prognosis data is not serialized, so it is null after loading
                // until assigned again.
                qyp = value;
                OnPropertyChanged(() => Qyp);
            }
        }
        #region ISupportsEvaluationMessages Members
        /// <summary>
        /// Gest or sets the evaluation messages.
        /// </summary>
        /// <value>
        /// The evaluation messages.
        /// </value>
        [XmlIgnore]
        public NotifyingArrayList<EvaluationMessage> EvaluationMessages
        {
            get { return evaluationMessages; }
            set
            {
                evaluationMessages = value;
                OnPropertyChanged(() => EvaluationMessages);
            }
        }
        /// <summary>
        /// Gets or sets the state of the generator.
        /// </summary>
        /// <value>
        /// The state of the generator.
        /// </value>
        [XmlIgnore]
        public IProjectItemStateContainer GeneratorState
        {
            get { return generatorState; }
            set
            {
                generatorState = value;
                OnPropertyChanged(() => GeneratorState);
            }
        }
        #endregion
    }
}

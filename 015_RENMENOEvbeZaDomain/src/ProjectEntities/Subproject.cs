namespace RENMENO.EvbeZa.Domain.ProjectEntities {
	using System.Linq.Expressions;
	using System.Xml.Serialization;
	using RENMENO.EvbeZa.Common;
	using RENMENO.EvbeZa.Domain.ManagedEntities;
	using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
	using RENMENO.EvbeZa.Domain.ProjectState;
	using RENMENO.EvbeZa.Domain.Utilities;

	/// <summary>
	/// Represents a set of Generators. Multiple Subprojects exist for a Project.
	/// </summary>
	public class Subproject : AbstractManagedEntity, ISupportsEvaluationMessages {
		/// <summary>
		/// Most figures below are derived results marked XmlIgnore, so only Name and IsVirtual of
		/// this class are serialized here; the rest must be recalculated after loading.
		/// </summary>
		private Project project;
		private string name;
		private bool isVirtual;

		/// <summary>
		/// Backs DynamicNomPowerMinimum despite its field name.
		/// </summary>
		private IGeneratorWeightedValue nomPowerRatioMin;
		private double? phase1Power;
		private double? phase2Power;
		private double? phase3Power;
		private int? modulesTotalConnected;
		/// <summary>
		/// Backs PGen, the total module power.
		/// </summary>
		private double? modulesTotalPower;
		private int? numberOfInverters;
		private double? nominalACPower;
		private double? effectiveACPower;
		private double? effectivePowerRatio;
		private double? energyYield;
		private double? specEnergyYield;
		private double? invEffectivness;
		private double? energyUsability;
		private double? performanceRatio;
		private CableLosses cableLossesFromYield;	

		/// <summary>
		/// Every setter below raises a change notification even when the value is unchanged, so
		/// each assignment can fire calculation triggers.
		/// </summary>
		private NotifyingArrayList<EvaluationMessage> evaluationMessages;
		private IProjectItemStateContainer subprojectState;

		#region Properties (25) 

		/// <summary>
		/// Gets or sets Parent.
		/// </summary>
		[XmlIgnore]
		public Project Parent
		{
			get { return this.project; }
			set
			{
				this.project = value;
				this.OnPropertyChanged(() => this.Parent);
			}
		}

		/// <summary>
		/// Gets or sets a list of generators connected to the subproject.
		/// </summary>
		[XmlIgnore]
		public INotifyingList<Generator> Generators
		{
			get; 
            private set; 
		}

		/// <summary>
		/// Gets or sets a list of subinstallations connected to the subproject.
		/// </summary>
		[XmlIgnore]
		public INotifyingList<Subinstallation> Subinstallations
		{
			get; 
            private set; 
		}

		/// <summary>
		/// Gets or sets the name of the subproject.
		/// </summary>
		public string Name
		{
			get { return this.name; }
			set
			{
				this.name = value;
				this.OnPropertyChanged(() => this.Name);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the subproject is IsVirtual. Virtual
		/// 		subprojects are not connected to the project.
		/// </summary>
		public bool IsVirtual
		{
			get { return this.isVirtual; }
			set
			{
				this.isVirtual = value;
				this.OnPropertyChanged(() => this.IsVirtual);
			}
		}

		/// <summary>
		/// Gets or sets DynamicNomPowerMinimum.
		/// </summary>
		[XmlIgnore]
		public IGeneratorWeightedValue DynamicNomPowerMinimum
		{
			get
			{
				return this.nomPowerRatioMin;
			}
			set
			{
				this.nomPowerRatioMin = value;
				this.OnPropertyChanged(() => this.DynamicNomPowerMinimum);
			}
		}

		/// <summary>
		/// Gets or sets ImbalanceLoad.
		/// </summary>
		[XmlIgnore]
		public double ImbalanceLoad
		{
			// Backed by a private auto-property rather than a field, and unlike the nullable
			// figures it is never null; it starts at 0.
			get
			{
				return this.imbalanceLoad;
			}

			set
			{
				this.imbalanceLoad = value;
				this.OnPropertyChanged(() => this.ImbalanceLoad);
			}
		}

		/// <summary>
		/// Gets or sets ImbalanceLoad.
		/// </summary>
		private double imbalanceLoad { get; set; }



		/// <summary>
		/// Gets or sets AC power on phase 1 in W.
		/// </summary>
		[XmlIgnore]
		public double? ACPhase1Power
		{
			get
			{
				return this.phase1Power;
			}
			set
			{
				this.phase1Power = value;
				this.OnPropertyChanged(() => this.ACPhase1Power);
			}
		}

		/// <summary>
		/// Gets or sets AC power on phase 2 in W.
		/// </summary>
		[XmlIgnore]
		public double? ACPhase2Power
		{
			get
			{
				return this.phase2Power;
			}
			set
			{
				this.phase2Power = value;
				this.OnPropertyChanged(() => this.ACPhase2Power);
			}
		}

		/// <summary>
		/// Gets or sets AC power on phase 3 in W.
		/// </summary>
		[XmlIgnore]
		public double? ACPhase3Power
		{
			get
			{
				return this.phase3Power;
			}
			set
			{
				this.phase3Power = value;
				this.OnPropertyChanged(() => this.ACPhase3Power);
			}
		}

		/// <summary>
		/// Gets or sets the number of modules connected.
		/// </summary>
		[XmlIgnore]
		public int? ModulesTotalConnected
		{
			get
			{
				return this.modulesTotalConnected;
			}
			set
			{
				this.modulesTotalConnected = value;
				this.OnPropertyChanged(() => this.ModulesTotalConnected);
			}
		}

		/// <summary>
		/// Gets or sets PGen.
		/// </summary>
		[XmlIgnore]
		public double? PGen
		{
			get
			{
				return this.modulesTotalPower;
			}
			set
			{
				this.modulesTotalPower = value;
				this.OnPropertyChanged(() => this.PGen);
			}
		}

		/// <summary>
		/// Gets or sets InverterCount.
		/// </summary>
		[XmlIgnore]
		public int? InverterCount
		{
			get
			{
				return this.numberOfInverters;
			}
			set
			{
				this.numberOfInverters = value;
				this.OnPropertyChanged(() => this.InverterCount);
			}
		}

		/// <summary>
		/// Gets or sets NominalACPower.
		/// </summary>
		[XmlIgnore]
		public double? NominalACPower
		{
			get
			{ 
				return this.nominalACPower;
			}
			set
			{
				this.nominalACPower = value;
				this.OnPropertyChanged(() => this.NominalACPower);
			}
		}

		/// <summary>
		/// Gets or sets EffectiveACPower.
		/// </summary>
		[XmlIgnore]
		public double? EffectiveACPower
		{
			get
			{
				return this.effectiveACPower;
			}
			set
			{
				this.effectiveACPower = value;
				this.OnPropertyChanged(() => this.EffectiveACPower);
			}
		}

		/// <summary>
		/// Gets or sets EffectivePowerRatio.
		/// </summary>
		[XmlIgnore]
		public double? EffectivePowerRatio
		{
			get
			{
				return this.effectivePowerRatio;
			}
			set
			{
				this.effectivePowerRatio = value;
				this.OnPropertyChanged(() => this.EffectivePowerRatio);
			}
		}

		/// <summary>
		/// Gets or sets YearlyEnergyYield.
		/// </summary>
		[XmlIgnore]
		public double? YearlyEnergyYield
		{
			get
			{
				return this.energyYield;
			}
			set
			{
				this.energyYield = value;
				this.OnPropertyChanged(() => this.YearlyEnergyYield);
			}
		}

		/// <summary>
		/// Gets or sets SpecEnergyYield.
		/// </summary>
		[XmlIgnore]
		public double? SpecEnergyYield
		{
			get
			{
				return this.specEnergyYield;
			}
			set
			{
				this.specEnergyYield = value;
				this.OnPropertyChanged(() => this.SpecEnergyYield);
			}
		}

		/// <summary>
		/// Gets or sets InvEffectiveness.
		/// </summary>
		[XmlIgnore]
		public double? InvEffectiveness
		{
			get
			{
				return this.invEffectivness;
			}
			set
			{
				this.invEffectivness = value;
				this.OnPropertyChanged(() => this.InvEffectiveness);
			}
		}

		/// <summary>
		/// Gets or sets EnergyUsability.
		/// </summary>
		[XmlIgnore]
		public double? EnergyUsability
		{
			get
			{
				return this.energyUsability;
			}
			set
			{
				this.energyUsability = value;
				this.OnPropertyChanged(() => this.EnergyUsability);
			}
		}

		/// <summary>
		/// Gets or sets PerformanceRatio.
		/// </summary>
		[XmlIgnore]
		public double? PerformanceRatio
		{
			get
			{
				return this.performanceRatio;
			}
			set
			{
				this.performanceRatio = value;
				this.OnPropertyChanged(() => this.PerformanceRatio);
			}
		}
        
        /// <summary>
		/// Gets or sets CableLossesFromYield.
		/// </summary>
		[XmlIgnore]
        public CableLosses CableLossesFromYield
		{
			get
			{
                return this.cableLossesFromYield;
			}
			set
			{
                this.cableLossesFromYield = value;
                this.OnPropertyChanged(() => this.CableLossesFromYield);
			}
		}

		/// <summary>
		/// Gets or sets EvaluationMessages.
		/// </summary>
		[XmlIgnore]
		public NotifyingArrayList<EvaluationMessage> EvaluationMessages
		{
			get
			{
				return this.evaluationMessages;
			}
			set
			{
				this.evaluationMessages = value;
				this.OnPropertyChanged(() => this.EvaluationMessages);
			}
		}

		/// <summary>
		/// Gets or sets SubprojectState.
		/// </summary>
		[XmlIgnore]
		public IProjectItemStateContainer SubprojectState
		{
			get
			{
				return this.subprojectState;
			}
            set
            {
                this.subprojectState = value;
                this.OnPropertyChanged(() => this.SubprojectState);
            }
		}

		#endregion Properties 

		#region Constructors (1) 

		/// <summary>
		/// Initializes a new instance of the Subproject class.
		/// </summary>
		public Subproject() {
            // Every collection and the state are set in the constructor so they are never null
            // after construction. Assignments go through the setters, so change notifications are
            // raised while the object is being built.
            this.SubprojectState = ProjectState.ProjectItemStateContainer.Undefined();
			// Generators and Subinstallations have private setters, so these lists are replaced
			// only here; callers change their contents instead.
			this.Generators = new NotifyingArrayList<Generator>();
			this.Subinstallations = new NotifyingArrayList<Subinstallation>();
			// Starts with an empty CableLosses rather than null, so readers need no null check
			// unless it is later set to null.
			this.CableLossesFromYield = new CableLosses();
            this.EvaluationMessages = new NotifyingArrayList<EvaluationMessage>();
		}

		#endregion Constructors 
	}
}

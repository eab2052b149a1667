#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml.Serialization;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectRules;
using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.Domain.Utilities;
#endregion

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    /// <summary>
    /// Represents <see cref="SUBINSTALLATION"/>.
    /// </summary>
    public class Subinstallation :  AbstractManagedEntity, ISupportsEvaluationMessages 
    {

        #region Attribute

        /// <summary>
        /// Field for the property <see cref="Parent"/>.
        /// </summary>
        private Subproject subproject;

        /// <summary>
        /// Field for the property <see cref="Name"/>.
        /// </summary>
        private string name;

        /// <summary>
        /// Field for the porperty <see cref="InverterCountProposal"/>.
        /// </summary>
        private int? inverterCountProposal;

        /// <summary>
        /// Field for the property <see cref="InverterCount"/>.
        /// </summary>
        private int? inverterCount;

        /// <summary>
        /// Field for the property <see cref="Inverter"/>.
        /// </summary>
        private InverterType inverter;

        /// <summary>
        /// Field for the property <see cref="IsCableAC1Connectable"/>.
        /// </summary>
        private bool? isCableAC1Connectable;

        /// <summary>
        /// Field for the property <see cref="ACPowerCutoff"/>.
        /// </summary>
        private double acPowerCutoff;

        /// <summary>
        /// Field for the property <see cref="CustomPowerFactor"/>.
        /// </summary>
        private double customPowerFactor;

        /// <summary>
        /// Field for the property <see cref="PInvAcEffective"/>.
        /// </summary>
        private double? pInvAcEffective;

        /// <summary>
        /// Field for the property <see cref="PInvDcEffective"/>.
        /// </summary>
        private double? pInvDcEffective;

        /// <summary>
        /// Field for the property <see cref="PGen"/>.
        /// </summary>
        private double? pTotalDC;

        /// <summary>
        /// Field for the property <see cref="NomPowerRatioMin"/>.
        /// </summary>
        private double? nomPowerRatioMin;

        /// <summary>
        /// Field for the property <see cref="NomPowerRatioMax"/>.
        /// </summary>
        private double? nomPowerRatioMax;

        /// <summary>
        /// Field for the property <see cref="Area"/>.
        /// </summary>
        private double? area;

        /// <summary>
        /// Field for the property <see cref="NomPowerRatio"/>.
        /// </summary>
        private double? nomPowerRatio;

        /// <summary>
        /// Field for the property <see cref="MinMPPVoltage"/>.
        /// </summary>
        private double? minMPPVoltage;

        /// <summary>
        /// Field for the property <see cref="PGenPerInverter"/>.
        /// </summary>
        private double? pGenPerInverter;

        /// <summary>
        /// Field for the property <see cref="PAcNom"/>.
        /// </summary>
        private double? pAcNom;

        /// <summary>
        /// Field for the property <see cref="MinUModMax"/>.
        /// </summary>
        private double? minUModMax;

        /// <summary>
        /// Field for the property <see cref="USysMax"/>.
        /// </summary>
        private double? uSysMax;

        /// <summary>
        /// Field for the property <see cref="USysMaxSource"/>.
        /// </summary>
        private USysMaxSource uSysMaxSource;

        /// <summary>
        /// Field for the property <see cref="TimestepSimulationResults"/>.
        /// </summary>
        private double[] timestepSimulationResults; 

        /// <summary>
        /// Field for the property <see cref="PSystemDC"/>.
        /// </summary>
        private double? pSystemDC;

        /// <summary>
        /// Field for the property <see cref="PSystemAC"/>.
        /// </summary>
        private double? pSystemAC;

        /// <summary>
        /// Field for the property ACPhase1InverterCount.
        /// </summary>
        private int? phase1;

        /// <summary>
        /// Field for the property ACPhase2InverterCount.
        /// </summary>
        private int? phase2;

        /// <summary>
        /// Field for the property ACPhase3InverterCount.
        /// </summary>
        private int? phase3;

        /// <summary>
        /// Field for the property ACPhase1Power.
        /// </summary>
        private double? phase1Power;

        /// <summary>
        /// Field for the property ACPhase2Power.
        /// </summary>
        private double? phase2Power;

        /// <summary>
        /// Field for the property ACPhase3Power.
        /// </summary>
        private double? phase3Power;

        /// <summary>
        /// Field for the property NumberOfUsedAcPhases.
        /// </summary>
        private int? numberOfUsedPhases;

        /// <summary>
        /// Field for the property imbalanceLoad.
        /// </summary>
        private double imbalanceLoad;

        /// <summary>
        /// Field for the property HasTooManyInvertersOnAcPhases
        /// </summary>
        private bool hasTooManyInvertersOnAcPhases;

        /// <summary>
        /// Field for the property PowerFactor
        /// </summary>
        private double? powerFactor;

        /// <summary>
        /// Field for the property connectedModulesTotal.
        /// </summary>
        private int? connectedModulesTotal;

        /// <summary>
        /// Field for the property EffectivePowerRatio.
        /// </summary>
        private double? effectivePowerRatio;

        /// <summary>
        /// Field for the property YearlyEnergyYield.
        /// </summary>
        private double? yearlyEnergyYield;

        /// <summary>
        /// Field for the property specEnergyYield.
        /// </summary>
        private double? specEnergyYield;

        /// <summary>
        /// Field for the property invEffectiveness.
        /// </summary>
        private double? invEffectiveness;

        /// <summary>
        /// Field for the property energyUsability.
        /// </summary>
        private double? energyUsability;

        /// <summary>
        /// Field for the property performanceRatio.
        /// </summary>
        private double? performanceRatio;

        /// <summary>
        /// Field for the property <see cref="CableAC1"/>.
        /// </summary>
        private Cable cableAC1;

        /// <summary>
        /// Field for the property <see cref="CableLossesFromYield"/>.
        /// </summary>
        private CableLosses cableLossesFromYield;

        /// <summary>
        /// Field for the property <see cref="CableLossesAc1"/>.
        /// </summary>
        private CableLosses cableLossesAc1;

        /// <summary>
        /// Field for the property <see cref="CableStatisticsAc1"/>.
        /// </summary>
        private CableStatistics cableStatisticsAc1;

        /// <summary>
        /// Field for the property <see cref="CableLossesDc"/>.
        /// </summary>
        private CableLosses cableLossesDc;

        /// <summary>
        /// Field for the property <see cref="CableStatisticsDc"/>.
        /// </summary>
        private CableStatistics cableStatisticsDc;

        /// <summary>
        /// Field for the property <see cref="IsInverterCertifiedForCurrentCountry"/>.
        /// </summary>
        private bool? isInverterCertifiedForCurrentCountry;

        /// <summary>
        /// Field for the property <see cref="ElectricalState"/>.
        /// </summary>
        private SDSubinstallationState electricalState;

        /// <summary>
        /// Field for the property <see cref="EvaluationMessages"/>.
        /// </summary>
        private NotifyingArrayList<EvaluationMessage> evaluationMessages;

        /// <summary>
        /// Field for the property <see cref="SubinstallationState"/>.
        /// </summary>
        private IProjectItemStateContainer subinstallationState;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Subinstallation"/> class.
        /// </summary>
        public Subinstallation() 
        {
            // Trackers start as an empty list, so callers can enumerate them before any tracker is
            // added. The setter is private, so the list object stays the same for the life of this
            // entity.
            this.MPPTrackers = new NotifyingArrayList<MPPTracker>();
            // The state container starts as Undefined, not null, so state checks work on a new
            // instance before any evaluation has run.
            this.SubinstallationState = ProjectItemStateContainer.Undefined();
            // The cable and the loss and statistics holders are created up front, so readers never
            // get null before a calculation runs. Each property can still be replaced later, and
            // the setter then raises a change notification.
            this.CableAC1 = new Cable();
            this.CableLossesAc1 = new CableLosses();
            this.CableLossesDc = new CableLosses();
            this.CableLossesFromYield = new CableLosses();
            this.CableStatisticsAc1 = new CableStatistics();
            this.CableStatisticsDc = new CableStatistics();
            // A new subinstallation always starts in the Init electrical state. Code further along
            // sees Init until a calculation moves it on.
            this.ElectricalState = SDSubinstallationState.Init;
            // ViolatedRules has a private setter, so this list is the only instance for this
            // entity. Clear or refill it rather than expect a new list from outside.
            this.ViolatedRules = new List<IProjectRule>();
            // Unlike ViolatedRules, Violations has a public setter, so other code may swap it out.
            // Nothing in this class keeps it in step with ViolatedRules.
            this.Violations = new List<string>();
            // Evaluation messages start as an empty notifying list, so a new entity has an empty
            // message list rather than a null one.
            this.EvaluationMessages = new NotifyingArrayList<EvaluationMessage>();
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Gets or sets the associated <see cref="Subproject"/>.
        /// </summary>
        [XmlIgnore]
        public Subproject Parent
        {
            get 
            { 
                return this.subproject; 
            }
            set 
            { 
                // Parent is excluded from XML, so after loading a saved project it is null until
                // the owning Subproject sets it again.
                this.subproject = value; 
                // Every setter in this class raises a change notification, even when the new value
                // equals the old one. Listeners must therefore tolerate repeated notifications.
                this.OnPropertyChanged(((Expression<Func<Subproject>>)(() => this.Parent)));
            }
        }

        /// <summary>
        /// Gets or sets the associated <see cref="MPPTracker"/>.
        /// </summary>
        [XmlIgnore]
        public INotifyingList<MPPTracker> MPPTrackers { get; private set; }    

        /// <summary>
        /// Gets or sets the property 'Name'.
        /// </summary>
        public string Name
        {
            get 
            { 
                return this.name; 
            }
            set 
            {                
                // Name is one of the few members that are saved to XML, along with InverterCount,
                // Inverter, ACPowerCutoff, CustomPowerFactor and PowerFactor. The rest are not
                // saved and must be recalculated after loading.
                this.name = value;
                this.OnPropertyChanged((Expression<Func<string>>)(() => this.Name));
            }
        }        

        /// <summary>
        /// Gets or sets the property InverterCountProposal.
        /// </summary>
        [XmlIgnore]
        public int? InverterCountProposal
        {
            get 
            { 
                return this.inverterCountProposal; 
            }
            set 
            {
                // The proposal is kept apart from InverterCount and is not saved. Setting one
                // never changes the other.
                this.inverterCountProposal = value;
                this.OnPropertyChanged((Expression<Func<int?>>)(() => this.InverterCountProposal));
            }
        }

        /// <summary>
        /// Gets or sets the property InverterCount.
        /// </summary>
        public int? InverterCount
        {
            get 
            { 
                return this.inverterCount; 
            }
            set 
            {
                // The count is nullable. Null means no count has been set yet, as opposed to a
                // count of zero.
                this.inverterCount = value;
                this.OnPropertyChanged((Expression<Func<int?>>)(() => this.InverterCount));
            }
        }
        
        /// <summary>
        /// Gets or sets the property <see cref="Inverter"/>.
        /// </summary>
        public InverterType Inverter
        {
            get 
            { 
                return this.inverter; 
            }
            set 
            { 
                // The inverter type is saved with the entity. Changing it does not clear the
                // values derived from it, such as PAcNom or the effective powers, here.
                this.inverter = value; 
                this.OnPropertyChanged((Expression<Func<InverterType>>)(() => this.Inverter)); 
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="IsCableAC1Connectable"/>.
        /// </summary>
        [XmlIgnore]
        public bool? IsCableAC1Connectable
        {
            get 
            { 
                return this.isCableAC1Connectable; 
            }
            set 
            { 
                // Null means the connectability of the AC cable has not been determined yet. False
                // means it was checked and found not connectable.
                this.isCableAC1Connectable = value; 
                this.OnPropertyChanged((Expression<Func<bool?>>)(() => this.IsCableAC1Connectable)); 
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="ACPowerCutoff"/>.
        /// </summary>
        public double ACPowerCutoff 
        {
            get 
            { 
                return this.acPowerCutoff; 
            } 
            set 
            { 
                // The cutoff is a plain double and is saved, so a project that never set it stores
                // and reloads 0.
                this.acPowerCutoff = value; 
                this.OnPropertyChanged((Expression<Func<double>>)(() => this.ACPowerCutoff)); 
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="CustomPowerFactor"/>.
        /// </summary>
        public double CustomPowerFactor 
        {
            get 
            { 
                return this.customPowerFactor; 
            }
            set 
            { 
                // The custom power factor is a plain double and defaults to 0. It is separate from
                // the nullable PowerFactor, and this class does not link the two.
                this.customPowerFactor = value; 
                this.OnPropertyChanged((Expression<Func<double>>)(() => this.CustomPowerFactor)); 
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="PInvAcEffective"/>.
        /// </summary>
        [XmlIgnore]
        public double? PInvAcEffective
        {
            get
            {
                return this.pInvAcEffective;
            }
            set
            {
                this.pInvAcEffective = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.PInvAcEffective));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="PInvDcEffective"/>.
        /// </summary>
        [XmlIgnore]
        public double? PInvDcEffective
        {
            get
            {
                return this.pInvDcEffective;
            }
            set
            {
                // This value is derived and not saved. It stays null until a calculation fills it
                // in again.
                this.pInvDcEffective = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.PInvDcEffective));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="PGen"/>.
        /// </summary>
        [XmlIgnore]
        public double? PGen
        {
            get
            {
                // PGen is stored in a field named pTotalDC. Search by either name when tracing
                // this value.
                return this.pTotalDC;
            }
            set
            {
                this.pTotalDC = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.PGen));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="PSystemDC"/>.
        /// </summary>
        [XmlIgnore]
        public double? PSystemDC
        {
            get
            { 
                return this.pSystemDC; 
            }
            set
            { 
                // The system DC and AC powers are calculated results and are not saved. They are
                // null until a calculation has run.
                this.pSystemDC = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.PSystemDC));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="PSystemAC"/>.
        /// </summary>
        [XmlIgnore]
        public double? PSystemAC
        {
            get
            { 
                return this.pSystemAC;
            }
            set 
            {
                this.pSystemAC = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.PSystemAC));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="NomPowerRatioMin"/>.
        /// </summary>
        [XmlIgnore]
        public double? NomPowerRatioMin
        {
            get
            { 
                return this.nomPowerRatioMin;
            }
            set
            { 
                // The ratio bounds and the ratio itself are set separately, and no range or
                // ordering between Min, NomPowerRatio and Max is checked here.
                this.nomPowerRatioMin = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.NomPowerRatioMin));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="NomPowerRatioMax"/>.
        /// </summary>
        [XmlIgnore]
        public double? NomPowerRatioMax
        {
            get
            { 
                return this.nomPowerRatioMax;
            }
            set
            { 
                this.nomPowerRatioMax = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.NomPowerRatioMax));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="Area"/>.
        /// </summary>
        [XmlIgnore]
        public double? Area
        {
            get
            { 
                return this.area;
            }
            set
            { 
                // Area is derived and not saved. Null means it has not been calculated.
                this.area = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.Area));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="NomPowerRatio"/>.
        /// </summary>
        [XmlIgnore]
        public double? NomPowerRatio
        {
            get
            { 
                return this.nomPowerRatio;
            }
            set
            { 
                this.nomPowerRatio = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.NomPowerRatio));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="MinMPPVoltage"/>.
        /// </summary>
        [XmlIgnore]
        public double? MinMPPVoltage
        {
            get
            { 
                return this.minMPPVoltage;
            }
            set
            { 
                this.minMPPVoltage = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.MinMPPVoltage));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="PGenPerInverter"/>.
        /// </summary>
        [XmlIgnore]
        public double? PGenPerInverter
        {
            get
            { 
                return this.pGenPerInverter;
            }
            set
            { 
                // The per-inverter value is stored on its own and is not worked out from PGen and
                // InverterCount here. It can fall out of step if only one of them is updated.
                this.pGenPerInverter = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.PGenPerInverter));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="PAcNom"/>.
        /// </summary>
        [XmlIgnore]
        public double? PAcNom
        {
            get
            { 
                return this.pAcNom;
            }
            set
            { 
                this.pAcNom = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.PAcNom));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="MinUModMax"/>.
        /// </summary>
        [XmlIgnore]
        public double? MinUModMax
        {
            get
            { 
                return this.minUModMax;
            }
            set
            { 
                this.minUModMax = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.MinUModMax));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="USysMax"/>.
        /// </summary>
        [XmlIgnore]
        public double? USysMax
        {
            get
            { 
                return this.uSysMax;
            }
            set
            { 
                // USysMax and USysMaxSource are set separately. This class does not enforce that
                // the source matches the value.
                this.uSysMax = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.USysMax));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="USysMaxSource"/>.
        /// </summary>
        [XmlIgnore]
        public USysMaxSource USysMaxSource
        {
            get
            {
                return this.uSysMaxSource;
            }
            set
            {
                this.uSysMaxSource = value;
                this.OnPropertyChanged((Expression<Func<USysMaxSource>>)(() => this.USysMaxSource));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="TimestepSimulationResults"/>.
        /// </summary>
        [XmlIgnore]
        public double[] TimestepSimulationResults { 
            get
            { 
                return this.timestepSimulationResults;
            }
            set
            { 
                // The array reference is stored as given, not copied. Changing its elements
                // afterwards raises no change notification.
                this.timestepSimulationResults = value;
                this.OnPropertyChanged((Expression<Func<double[]>>)(() => this.TimestepSimulationResults));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="ImbalanceLoad"/>.
        /// </summary>
        [XmlIgnore]
        public double ImbalanceLoad
        {
            get
            { 
                return this.imbalanceLoad;
            }
            set
            { 
                // A plain double, so it reads 0 until a calculation sets it. Zero cannot be told
                // apart from "not calculated".
                this.imbalanceLoad = value;
                this.OnPropertyChanged((Expression<Func<double>>)(() => this.ImbalanceLoad));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="ACPhase1InverterCount"/>.
        /// </summary>
        [XmlIgnore]
        public int? ACPhase1InverterCount
        {
            get
            { 
                return this.phase1;
            }
            set
            { 
                // The per-phase inverter counts are independent. Nothing here checks that their
                // sum equals InverterCount or agrees with NumberOfUsedAcPhases.
                this.phase1 = value;
                this.OnPropertyChanged((Expression<Func<int?>>)(() => this.ACPhase1InverterCount));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="ACPhase2InverterCount"/>.
        /// </summary>
        [XmlIgnore]
        public int? ACPhase2InverterCount
        {
            get
            {
                return this.phase2;
            }
            set
            {
                this.phase2 = value;
                this.OnPropertyChanged((Expression<Func<int?>>)(() => this.ACPhase2InverterCount));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="ACPhase3InverterCount"/>.
        /// </summary>
        [XmlIgnore]
        public int? ACPhase3InverterCount
        {
            get 
            { 
                return this.phase3;
            }
            set
            { 
                this.phase3 = value;
                this.OnPropertyChanged((Expression<Func<int?>>)(() => this.ACPhase3InverterCount));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="ACPhase1Power"/>.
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
                // The per-phase powers are not saved. Each stays null until a phase calculation
                // assigns it.
                this.phase1Power = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.ACPhase1Power));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="ACPhase2Power"/>.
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
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.ACPhase2Power));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="ACPhase3Power"/>.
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
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.ACPhase3Power));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="NumberOfUsedAcPhases"/>.
        /// </summary>
        [XmlIgnore]
        public int? NumberOfUsedAcPhases
        {
            get
            { 
                return this.numberOfUsedPhases;
            }
            set
            {
                // The number of used phases is nullable, and no range such as 1 to 3 is enforced
                // here.
                this.numberOfUsedPhases = value;
                this.OnPropertyChanged((Expression<Func<int?>>)(() => this.NumberOfUsedAcPhases));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="HasTooManyInvertersOnAcPhases"/>.
        /// </summary>
        [XmlIgnore]
        public bool HasTooManyInvertersOnAcPhases
        {
            get { return this.hasTooManyInvertersOnAcPhases; }
            set
            {
                // A plain bool, so it defaults to false before any phase check has run.
                this.hasTooManyInvertersOnAcPhases = value;
                this.OnPropertyChanged((Expression<Func<bool>>)(() => this.HasTooManyInvertersOnAcPhases));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="PowerFactor"/>.
        /// </summary>
        public double? PowerFactor
        {
            get { return this.powerFactor; }
            set
            {
                // PowerFactor is nullable and saved. A null value is written out as absent rather
                // than 0.
                this.powerFactor = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.PowerFactor));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="ModulesTotalConnected"/>.
        /// </summary>
        [XmlIgnore]
        public int? ModulesTotalConnected
        {
            get
            { 
                return this.connectedModulesTotal;
            }
            set
            { 
                // The connected-module total is held here, not counted from MPPTrackers. It must
                // be refreshed when trackers change.
                this.connectedModulesTotal = value;
                this.OnPropertyChanged((Expression<Func<int?>>)(() => this.ModulesTotalConnected));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="EffectivePowerRatio"/>.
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
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.EffectivePowerRatio));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="YearlyEnergyYield"/>.
        /// </summary>
        [XmlIgnore]
        public double? YearlyEnergyYield
        {
            get
            { 
                return this.yearlyEnergyYield;
            }
            set
            { 
                // The yield and performance figures are calculated results and are not saved. They
                // are null until a yield run sets them.
                this.yearlyEnergyYield = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.YearlyEnergyYield));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="SpecEnergyYield"/>.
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
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.SpecEnergyYield));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="InvEffectiveness"/>.
        /// </summary>
        [XmlIgnore]
        public double? InvEffectiveness
        {
            get
            { 
                return this.invEffectiveness;
            }
            set
            { 
                this.invEffectiveness = value;
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.InvEffectiveness));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="EnergyUsability"/>.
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
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.EnergyUsability));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="PerformanceRatio"/>.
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
                this.OnPropertyChanged((Expression<Func<double?>>)(() => this.PerformanceRatio));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="CableAC1"/>.
        /// </summary>
        [XmlIgnore]
        public Cable CableAC1 
        { 
            get
            { 
                return this.cableAC1; 
            }
            set
            { 
                // Replacing the cable object does not reset IsCableAC1Connectable or the AC losses
                // and statistics. Update those separately.
                this.cableAC1 = value; 
                this.OnPropertyChanged((Expression<Func<Cable>>)(() => this.CableAC1)); 
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="CableLossesFromYield"/>.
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
                this.OnPropertyChanged((Expression<Func<CableLosses>>)(() => this.CableLossesFromYield)); 
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="CableLossesAc1"/>.
        /// </summary>
        [XmlIgnore]
        public CableLosses CableLossesAc1
        { 
            get
            { 
                return this.cableLossesAc1;
            }
            set
            { 
                this.cableLossesAc1 = value;
                this.OnPropertyChanged((Expression<Func<CableLosses>>)(() => this.CableLossesAc1));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="CableStatisticsAc1"/>.
        /// </summary>
        [XmlIgnore]
        public CableStatistics CableStatisticsAc1 
        {
            get
            { 
                return this.cableStatisticsAc1;
            }
            set 
            {
                this.cableStatisticsAc1 = value;
                this.OnPropertyChanged((Expression<Func<CableStatistics>>)(() => this.CableStatisticsAc1));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="CableLossesDc"/>.
        /// </summary>
        [XmlIgnore]
        public CableLosses CableLossesDc 
        {
            get
            { 
                return this.cableLossesDc;
            }
            set 
            { 
                this.cableLossesDc = value;
                this.OnPropertyChanged((Expression<Func<CableLosses>>)(() => this.CableLossesDc));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="CableStatisticsDc"/>.
        /// </summary>
        [XmlIgnore]
        public CableStatistics CableStatisticsDc 
        {
            get
            { 
                return this.cableStatisticsDc;
            }
            set 
            { 
                this.cableStatisticsDc = value;
                this.OnPropertyChanged((Expression<Func<CableStatistics>>)(() => this.CableStatisticsDc));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="IsInverterCertifiedForCurrentCountry"/>.
        /// </summary>
        [XmlIgnore]
        public bool? IsInverterCertifiedForCurrentCountry 
        {
            get
            {
                return this.isInverterCertifiedForCurrentCountry;
            }
            set
            {
                this.isInverterCertifiedForCurrentCountry = value;
                this.OnPropertyChanged((Expression<Func<bool?>>)(() => this.IsInverterCertifiedForCurrentCountry));
            }
        }

        /// <summary>
        /// Sets or sets the current <see cref="SDSubinstallationState"/>.
        /// </summary>
        /// <value>
        /// The electrical state.
        /// </value>
        [XmlIgnore]
        public SDSubinstallationState ElectricalState
        {
            get
            {
                return this.electricalState;
            }
            set
            {
                // The electrical state is not saved, so a reloaded entity goes back to Init from
                // the constructor.
                this.electricalState = value;
                this.OnPropertyChanged((Expression<Func<SDSubinstallationState>>)(() => this.ElectricalState));
            }
        }

        /// <summary>
        /// Gets or sets the list of <see cref="EvaluationMessage"/>s.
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
                // Assigning a new list replaces the one from the constructor. Listeners attached
                // to the old list's own notifications are not moved across.
                this.evaluationMessages = value;
                this.OnPropertyChanged((Expression<Func<NotifyingArrayList<EvaluationMessage>>>)(() => this.EvaluationMessages));
            }
        }

        /// <summary>
        /// Gets or sets the property <see cref="SubinstallationState"/>.
        /// </summary>
        [XmlIgnore]
        public IProjectItemStateContainer SubinstallationState
        {
            get
            {
                return this.subinstallationState; 
            } 
            set
            {  
                // Not saved. After loading, this holds the Undefined container set by the
                // constructor.
                this.subinstallationState = value; 
                this.OnPropertyChanged((Expression<Func<IProjectItemStateContainer>>)(() => this.SubinstallationState)); 
            }
        }

        /// <summary>
        /// Gets the list of violated rules.
        /// </summary>
        [XmlIgnore]
        public IList<IProjectRule> ViolatedRules { get; private set; }

        /// <summary>
        /// Gets the list of violated rule messages.
        /// </summary>
        [XmlIgnore]
        public IList<string> Violations { get; set; }

        #endregion

    } // Subinstallation
} // ProjectEntities

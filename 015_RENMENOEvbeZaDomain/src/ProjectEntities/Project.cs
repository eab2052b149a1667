using System;
using System.Linq;
using System.Xml.Serialization;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.ProjectEntities {
    /// <summary>
    /// The main project entitiy. It contains the root of all other entities. All necessary entities are
    /// collected as organization objects (e.g. <see cref="Subproject"/>).
    /// The project is further divided into two  subproject containin different
    /// attributes (quantities) of the whole project structure. Single module completions (<see cref="ModuleCompletion"/>)
    /// are contained in the <see cref="Subproject"/> entities. 
    /// </summary>
    public class Project : AbstractManagedEntity, ISupportsEvaluationMessages {

        #region project environment values

        private string name;
        private string projectNumber;
        private string customer;
        private string comment;

        private Region region;

        private Country country;

        private Location location;

        private PowerGrid powerGrid;

        private Double mediumGridVoltage;

        /// <summary>
        /// Grid voltage tolerance in percent (±x / 2)
        /// </summary>
        private Double gridVoltageTolerance;

        /// <summary>
        /// The imbalance load distribution 
        /// </summary>
        private Boolean demandsTriPhaseLayout;

        /// <summary>
        /// Limits the load unbalance in an Inverter to no more than x percent (±)
        /// </summary>
        private Boolean demandsMaxImbalanceLoad;

        /// <summary>
        /// gibt an welche maximale zweiphasige Last
        /// erlaubt ist
        /// </summary>
        private Double? maxImbalanceLoad;

        /// <summary>
        /// gibt an ob der Leistungsfaktor beregnet werden soll
        /// oder der im Configfile vorgegeben werden soll
        /// </summary>
        private  Boolean demandsDefaultPowerFactor;

        /// <summary>
        /// gibt an welcher default Leistungsfaktor an den Wechselrichtern eingestellt werden soll.
        /// </summary>
        private Double defaultPowerFactor;

        /// <summary>
        /// Gibt an ob die Wirkleistungskappung angewendet wird
        /// </summary>
        private bool applyEffectivePowerCutoff;

        private Double? maxEffectivePowerRatio;
        
        /// <summary>
        /// designtemperatur am Standort
        /// </summary>
        private double? tempLocDesign;
        /// <summary>
        /// Minimaltemperatur am Standort
        /// </summary>
        private double? tempLocMin;
        /// <summary>
        /// Maximaltemperatur am Standort
        /// </summary>
        private double? tempLocMax;
        /// <summary>
        /// designtemperatur in der Zelle am Standort
        /// </summary>
        private double? tempCellDesign;
        /// <summary>
        /// Minimaltemperatur in der Zelle am Standort
        /// </summary>
        private double? tempCellMin;
        /// <summary>
        /// Maximaltemperatur in Zelle am Standort
        /// </summary>
        private double? tempCellMax;

        #endregion

        #region configurations

        /// <summary>
        /// Dieses Flag gibt an ob die folgenden Gleichstromkabelverlustanalysen mit in die Berechnung des Nutzungsgrades einfließen. 
        /// </summary>
        private bool calculateDcCableLosses;

        /// <summary>
        /// Dieses Flag gibt an ob die folgenden Wechselstromkabelverlustanalysen mit in die Berechnung des Nutzungsgrades einfließen. 
        /// </summary>
        private bool calculateAcCableLosses;

        /// <summary>
        /// Dieses Flag gibt an ob der Wechselstromkreis einen Unterverteilerkreis hat
        /// der von den verbrauchten Rspellstromkreisen getragen wird.
        /// Leider müsste erwendet kann dann ein Mehrkabelansatz erfolgen.
        /// </summary>
        private bool hasACSubDistribution;

        /// <summary>
        /// Hier gibt es ein Kabel vom Wechselrichter bis zum Netzanschluss was von den anderen Wechselstromkreisen verbraucht wird
        /// Dies sind im Inselbetrieb z.B. NEA und im Netzparallelbetrieb das NAP (tw. auch in größeren SA(W)Aggregaten als WR gespeisten Inselsystemen)
        /// </summary>
        private Cable cableAC2;


        /// <summary>
        /// The energy consumption profile.
        /// The ratio between the fixed energy gets calculated with the different 
        /// tempreature layout
        /// </summary>
        private LoadProfile loadProfile;

        /// <summary>
        /// Jahreverbrauch in kWh
        /// </summary>
        private Double energyConsumption;

        #endregion

        #region SelectedResultFields
        /// <summary>
        /// This is an auto-property, so replacing the list raises no change notification. Only
        /// changes inside the NotifyingArrayList are signalled.
        /// </summary>
        public NotifyingArrayList<ResultFields> SelectedResultFields { get; set; }
        #endregion SelectedResultFields

        
        /// <summary>
        /// für Projektfilter und InverterSelection
        /// </summary>
        private InverterTypeFilterSettings invFilterSettings;

        /// <summary>
        /// gibt an ob die VDE ARN4105 Regel in diesem Projekt angewendet werden kann
        /// </summary>
        private bool isVDEARN4105Available;

        /// <summary>
        /// gibt an ob die VDE ARN4105 Regel in diesem Projekt benutzt wird
        /// </summary>
        private bool usesVDEARN4105;

        /// <summary>
        /// gibt an ob die EEG 2012 Regel in diesem Projekt angewendet werden kann
        /// </summary>
        private bool isEEG2012Available;

        /// <summary>
        /// gibt an ob die EEG 2012 Regel in diesem Projekt benutzt wird
        /// </summary>
        private bool usesEEG2012;

        
        #region project state

        /// <summary>
        /// default wird das file im userverzeichnis des aktuellen Jobs abgelegt.
        /// normalerweise behält das File den Namen des Projekts
        /// </summary>
        private String fileName;


        /// <summary>
        /// all required information contained within a weather station of the vicinity of the project site.
        /// </summary>
        private WeatherData locationWeatherData;
        

        /// <summary>
        /// The Values needed for the consumption calculation at the project site
        /// with the possible load profiles: type1-type4
        /// </summary>
        private ConsumptionData consumptionData;

        /// <summary>
        /// Alle Temperaturen am Standort für Betriebstemperaturberechnung gefunden
        /// wird das Projekt fertiggestellt sind die Projekttemperartern auf diese gesetzt
        /// </summary>
        private LocationCalculationValues locationCalulationValues;

        /// <summary>
        /// Used for total calculation and the valuation instance
        /// </summary>
        private double[] totalTimestepSimulationResults;

        /// <summary>
        /// Holds the calculation result for the generator peak power of the project.
        /// </summary>
        private double? generatorPeakPower;

        /// <summary>
        /// interne Netzspannung im Projekt (oder automatisch oder szenarioabhängig)
        /// </summary>
        private Double? internalGridVoltage;

        /// <summary>
        /// Gibt an ob das Projekt eine unsymmetrische Belastung nach der VDE ARN4105 aufweist.
        /// (true) Inverter und Leitungen müssen dreiphasig ausgeführt werden.
        /// (false) niphasige Betriebsmittel sind zugelässig sofern Belastungsbegrenzung für zwei Phasen eingehalten wird.
        /// </summary>
        private bool? requiresSpecificPhaseLayout;

        /// <summary>
        /// for informative or analytical purposes
        /// </summary>
        private bool usesTriPhaseLayout;

        /// <summary>
        /// unsymmetrische Belastung
        /// erreichbare Order erzwungene Last
        /// </summary>
        private Double? imbalanceLoad;

        /// <summary>
        /// erreichte unsymmetrische Belastung im Betrieb
        /// L1
        /// </summary>
        private Double? phase1Power;
        /// <summary>
        /// L2
        /// </summary>
        private Double? phase2Power;
        /// <summary>
        /// L3
        /// </summary>
        private Double? phase3Power;

        /// <summary>
        /// 0 = kein Phase genutzt
        /// 1 = L1 genutzt
        /// 2 = L1 und L2 genutzt
        /// 3 = L1, L2, L3 genutzt
        /// </summary>
        private Int32[] usedAcPhases;

        private Int32? numberOfUsedAcPhases;

        /// <summary>
        /// Anzahl der tatsächlich angeschlossenen Modulen in diesem Projekt.
        /// hier sind auch die modulModuleTypeValues enthalten.
        /// enthält auch die Module enthalten sind die im AT modul oder auf adn at modul enthalten sind
        /// </summary>
        private Int32? modulesTotalConnected;

        /// <summary>
        /// <para>tatsächliche Anzahlt angeschlossen (auch module die nicht wirksam sind</para>
        /// tatsächlich Gesamtleistung aller angeschlossenen Module in diesem Projekt
        /// actual peak power of all connected modules within this project
        /// </summary>
        private Double? connectedPeakPower;

        /// <summary>
        /// alle aktiven Inverter in diesem Projekt
        /// only valid for pv systems with SunnyBoys
        /// </summary>
        private Int32? numberOfInverters;

        /// <summary>
        /// overall nominal ac power of all activated inverters within the project
        /// </summary>
        private Double? nominalACPower;

        /// <summary>
        /// overall effective ac power of all activated inverters within the project
        /// </summary>
        private Double? effectiveACPower;

        /// <summary>
        /// Ratio of installed power reduction by power limit dependent power reduction towards overall installed power
        /// </summary>
        private Double? effectivePowerRatio;

        /// <summary>
        /// yearly yield (in kWh) 
        /// </summary>
        private Double? energyYield;

        /// <summary>
        /// specific yield (kWh/kWp) or Yield in year relative to installed powe
        /// </summary>
        private Double? specEnergyYield;

        /// <summary>
        /// inverter efficiency (yield(PRE) / E_AC) 
        /// Ist das Verhältnis von Input- (DC-) Leistung zu Output- (AC-) Leistung.
        /// </summary>
        private Double? invEffectivness;

        /// <summary>
        /// Nutzungsgrad (yield(PRE) / E_DC)
        /// </summary>
        private Double? energyUsability;

        /// <summary>
        /// Die Leistungszahl [performance Ratio (PR)] 
        /// (Outputleistung der Anlage, Verbraucher Energie (Erlös) / DC-Input vom Generator bei STC) 
        /// (PR3 --> zuerst in %, dann in dezimal umwandeln: z.B. 75.3% --> 0.753) 
        /// [(Energieausbeute "yield" (G_eff?) mal Leistung "effective ac Power" z.B. 200000kWh * 26000W = 5,2Gkwh / STC_AC_Power = nominal AC Power (1800.000W) Summe)]
        /// Leistungszahl = Energieausbeute * Leistung / installierte Leistung  (5.200.000 kWh / 1.800.000W = 2,9) 
        /// </summary>
        private Double? performanceRatio;

        private Double? selfConsumption;

        private Double? consumptionRatio;

        /// <summary>
        /// gibt an ob die Kabelverluste auf der Gleichstromseite und den ermittelten Daten berechnet werden konnten
        /// </summary>
        private bool supportsCableLossesDc;

        /// <summary>
        /// gibt an ob die Kabelverluste auf der Wechselstromseite und den ermittelten Daten berechnet werden konnten
        /// </summary>
        private bool supportsCableLossesAc;

        /// <summary>
        /// gibt an ob die Kabelverluste und den ermittelten Daten berechnet werden konnten 
        /// </summary>
        private bool? supportsCableLosses;

        private CableLosses cableLossesAc2;
        private CableLosses cableLossesAc2L1;
        private CableLosses cableLossesAc2L2;
        private CableLosses cableLossesAc2L3;
        private CableLosses cableLossesAc2N;
        private CableStatistics cableStatisticsAc2;

        /// <summary>
        /// for pv projects the AC1 circuit
        /// for individual projects the consumer circuit
        /// </summary>
        private CableLosses cableLossesAc1;
        private CableStatistics cableStatisticsAc1;

        private CableLosses cableLossesAc;
        private CableStatistics cableStatisticsAc;

        private CableLosses cableLossesDc;
        private CableStatistics cableStatisticsDc;

        private CableLosses cableLossesTotal;
        private CableStatistics cableStatisticsTotal;

        private CableLosses cableLossesFromYield;

        /// <summary>
        /// for information purpose only the determined supply from the network
        /// </summary>
        private Double? networkSupply;
        /// <summary>
        /// for information purpose only the ratio of network supplied energy and energy consumption
        /// </summary>
        private Double? networkSupplyRatio;

        /// <summary>
        /// for information purpose only the determined energy consumptio from the network
        /// </summary>
        private Double? gridConsumption;
        /// <summary>
        /// for information purpose only the ratio of feedback in network and total energy production
        /// </summary>
        private Double? gridConsumptionRatio;

        #endregion

        #region EvaluationMessages

        private NotifyingArrayList<EvaluationMessage> evaluationMessages;

        #endregion

        #region evaluation dependent members

        private IProjectItemStateContainer projectState;

        #endregion

        #region constructors

        /// <summary>
        /// The constructor is parameterless and public as System.Xml.Serialization requires. Every
        /// reference member that bindings read directly is created here, because the serializer
        /// never restores the XmlIgnore members.
        /// </summary>
        public Project() {

            // EvaluationMessages is ignored by XML persistence, so a loaded project starts with
            // this empty list and not with the messages of an earlier run.
            EvaluationMessages = new NotifyingArrayList<EvaluationMessage>();

            // The state starts as Undefined and not null, so bindings and evaluation code can read
            // ProjectState on a new or freshly loaded project before any evaluation has run.
            ProjectState = ProjectItemStateContainer.Undefined();

            // The text fields start empty and not null, so a project that was never edited
            // serializes and displays without null checks.
            name = String.Empty;
            projectNumber = String.Empty;
            fileName = String.Empty;
            customer = String.Empty;
            comment = String.Empty;

            // Subprojets
            Subprojects = new NotifyingArrayList<Subproject>();

            // SelectedResultFields has a public setter and no XmlIgnore, so the XML serializer can
            // fill or replace this list after construction.
            SelectedResultFields = new NotifyingArrayList<ResultFields>();

            // CableAc2 is ignored by XML persistence, so after loading it is this default cable
            // until something assigns another one.
            cableAC2 = new Cable();

            // All loss and statistics holders start as empty objects. Result code and bindings can
            // then read members like CableLossesDc.X without a null check even before a
            // calculation. They are all XmlIgnore, so a loaded project gets these empty defaults
            // again.
            cableLossesAc = new CableLosses();
            cableLossesAc1 = new CableLosses();
            cableLossesAc2 = new CableLosses();
            cableLossesAc2L1 = new CableLosses();
            cableLossesAc2L2 = new CableLosses();
            cableLossesAc2L3 = new CableLosses();
            cableLossesAc2N = new CableLosses();
            cableLossesDc = new CableLosses();
            cableLossesFromYield = new CableLosses();
            cableLossesTotal = new CableLosses();

            // The statistics holders get the same treatment as the losses above. Each circuit (AC,
            // AC1, AC2, DC, Total) owns its own instance, and none of them is shared.
            cableStatisticsAc = new CableStatistics();
            cableStatisticsAc1 = new CableStatistics();
            cableStatisticsAc2 = new CableStatistics();
            cableStatisticsDc = new CableStatistics();
            cableStatisticsTotal = new CableStatistics();

        }

        #endregion

        #region properties



        /// <summary>
        /// The subprojects are not written by the XML serializer through this property. Persisting
        /// them has to happen elsewhere, and loading leaves the list empty.
        /// </summary>
        [XmlIgnore]
        public INotifyingList<Subproject> Subprojects { get; private set; }

        #region project environment values

        public string Name {
            get { return name; }
            set {
                name = value;
                // Every setter here follows the same pattern. It stores the value first and then
                // notifies, so listeners reading the property inside the handler see the new
                // value. The notification is raised even when the value is unchanged.
                OnPropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Die Projektnummer
        /// </summary>
        public String ProjectNumber {
            get { return projectNumber; }
            set {
                projectNumber = value;
                OnPropertyChanged(() => ProjectNumber);
            }
        }

        /// <summary>
        /// Der Kundenname
        /// </summary>
        public String Customer {
            get { return customer; }
            set {
                customer = value;
                OnPropertyChanged(() => Customer);
            }
        }

        /// <summary>
        /// Projektkommentar
        /// Kommentarfeld das der Nutzer frei nutzen kann
        /// </summary>
        public String Comment {
            get { return comment; }
            set {
                comment = value;
                OnPropertyChanged(() => Comment);
            }
        }




        /// <summary>
        /// Die Region die dieses Projekt Beanspruchen will 
        /// </summary>
        [XmlIgnore]
        public Region Region {
            // The region, country and location are not persisted, so after loading they are null
            // until they are resolved and assigned again. Code reading them must cope with null.
            get { return region; }
            set {
                region = value;
                OnPropertyChanged(() => Region);
            }
        }


        /// <summary>
        /// Das Land das dieses Projekt Beanspruchen will 
        /// </summary>
        [XmlIgnore]
        public Country Country {
            get { return country; }
            set {
                country = value;
                OnPropertyChanged(() => Country);
            }
        }

        /// <summary>
        /// Der reale Standort des Projekts mit seinen selectierten Voraussetzungen
        /// </summary>
        [XmlIgnore]
        public Location Location {
            get { return location; }
            set {
                location = value;
                OnPropertyChanged(() => Location);
            }
        }






        /// <summary>
        /// Hier können energieversorgungsunternehmen und deren spezifische Netzttopologien abgespeichert werden
        /// </summary>
        public PowerGrid PowerGrid {
            get { return powerGrid; }
            set {
                powerGrid = value;
                OnPropertyChanged(() => PowerGrid);
            }
        }

        /// <summary>
        /// nennspannung Mittelspannungsnetz [V]
        /// Nennspannung des Mittelspannungsnetzes am Netzanschlussspunkt
        /// </summary>
        public Double MediumGridVoltage {
            get { return mediumGridVoltage; }
            set {
                mediumGridVoltage = value;
                OnPropertyChanged(() => MediumGridVoltage);
            }
        }

        /// <summary>
        /// Toleranz um die eingestellte Netzspannung
        /// </summary>
        public Double GridVoltageTolerance {
            get { return gridVoltageTolerance; }
            set {
                gridVoltageTolerance = value;
                OnPropertyChanged(() => GridVoltageTolerance);
            }
        }

        /// <summary>
        /// gibt an ob dreiphasig betrieben werden muss oder die gesamte verbaute Leistung L1 genutzt werden kann
        /// </summary>
        public Boolean DemandsTriPhaseLayout {
            get { return demandsTriPhaseLayout; }
            set {
                demandsTriPhaseLayout = value;
                OnPropertyChanged(() => DemandsTriPhaseLayout);
            }
        }

        /// <summary>
        /// gibt an ob die maximale Lastunsymmetrie eingehalten werden muss.
        /// zweiphasige Last
        /// </summary>
        public Boolean DemandsMaxImbalanceLoad {
            get { return demandsMaxImbalanceLoad; }
            set {
                demandsMaxImbalanceLoad = value;
                OnPropertyChanged(() => DemandsMaxImbalanceLoad);
            }
        }

        /// <summary>
        /// gibt an welche maximale zweiphasige Last
        /// erlaubt ist
        /// </summary>
        public Double? MaxImbalanceLoad {
            // Null here means no limit value is set. It is independent of DemandsMaxImbalanceLoad,
            // which only flags whether a limit must be kept.
            get { return maxImbalanceLoad; }
            set {
                maxImbalanceLoad = value;
                OnPropertyChanged(() => MaxImbalanceLoad);
            }
        }

        /// <summary>
        /// gibt an ob der Leistungsfaktor beregnet werden soll
        /// oder der im Configfile vorgegeben werden soll
        /// </summary>
        public Boolean DemandsDefaultPowerFactor {
            get { return demandsDefaultPowerFactor; }
            set {
                demandsDefaultPowerFactor = value;
                OnPropertyChanged(() => DemandsDefaultPowerFactor);
            }
        }

        /// <summary>
        /// gibt an welcher default Leistungsfaktor an den Wechselrichtern eingestellt werden soll.
        /// </summary>
        public Double DefaultPowerFactor {
            // This value is stored and persisted even when DemandsDefaultPowerFactor is false.
            // Nothing here ties the two together.
            get { return defaultPowerFactor; }
            set {
                defaultPowerFactor = value;
                OnPropertyChanged(() => DefaultPowerFactor);
            }
        }

        /// <summary>
        /// Gibt die Wirkleistungskappungsbegrenzung an
        /// </summary>
        public bool ApplyEffectivePowerCutoff {
            get { return applyEffectivePowerCutoff; }
            set {
                applyEffectivePowerCutoff = value;
                OnPropertyChanged(() => ApplyEffectivePowerCutoff);
            }
        }

        /// <summary>
        /// Hier wird die maximale Leistungskappung im Projekt angegeben
        /// also die Leistungsbegrenzung bei einer oder mehreren Wirkleistungsabschaltung(en)
        /// </summary>
        [XmlIgnore]
        public Double? MaxEffectivePowerRatio {
            get { return maxEffectivePowerRatio; }
            // Only code in this assembly may set the maximum power ratio. It is derived and
            // XmlIgnore, so it is null again after loading until recalculated.
            internal set {
                maxEffectivePowerRatio = value;
                OnPropertyChanged(() => MaxEffectivePowerRatio);
            }
        }

        /// <summary>
        /// gibt an ob local temperaturen benutzt werden
        /// (true) LocalTemperatures are used 
        /// (false) CellTemperatures are used
        /// </summary>
        public Boolean UsesLocalTemperatures {
            // The public property is backed by a private auto-property and not by a field, unlike
            // its neighbours. The value is still persisted through the public property.
            get { return usesLocalTemperatures; }
            set {
                usesLocalTemperatures = value;
                OnPropertyChanged(() => UsesLocalTemperatures);
            }
        }

        /// <summary>
        /// The name differs from the public property only by case. Both are legal in C#, but
        /// renaming one needs care not to merge them.
        /// </summary>
        private Boolean usesLocalTemperatures { get; set; }

        /// <summary>
        /// designtemperatur am Standort
        /// </summary>
        public double? LocalDesignTemperature {
            // The six temperatures are nullable and persisted. Null means no value has been
            // entered or taken over for the site yet.
            get { return tempLocDesign; }
            set {
                tempLocDesign = value;
                OnPropertyChanged(() => LocalDesignTemperature);
            }
        }

        /// <summary>
        /// Minimaltemperatur am Standort
        /// </summary>
        public double? LocalMinimumTemperature {
            get { return tempLocMin; }
            set {
                tempLocMin = value;
                OnPropertyChanged(() => LocalMinimumTemperature);
            }
        }

        /// <summary>
        /// Maximaltemperatur am Standort
        /// </summary>
        public double? LocalMaximumTemperature {
            get { return tempLocMax; }
            set {
                tempLocMax = value;
                OnPropertyChanged(() => LocalMaximumTemperature);
            }
        }

        /// <summary>
        /// designtemperatur in der Zelle am Standort
        /// </summary>
        public double? CellDesignTemperature {
            get { return tempCellDesign; }
            set {
                tempCellDesign = value;
                OnPropertyChanged(() => CellDesignTemperature);
            }
        }

        /// <summary>
        /// Minimaltemperatur in der Zelle am Standort
        /// </summary>
        public double? CellMinimumTemperature {
            get { return tempCellMin; }
            set {
                tempCellMin = value;
                OnPropertyChanged(() => CellMinimumTemperature);
            }
        }

        /// <summary>
        /// Maximaltemperatur in Zelle am Standort
        /// </summary>
        public double? CellMaximumTemperature {
            get { return tempCellMax; }
            set {
                tempCellMax = value;
                OnPropertyChanged(() => CellMaximumTemperature);
            }
        }

        #endregion

        #region configurations


        /// <summary>
        /// Dieses Flag gibt an ob die folgenden Gleichstromkabelverlustanalysen mit in die Berechnung des Nutzungsgrades einfließen. 
        /// </summary>
        public bool CalculateDcCableLosses {
            get { return calculateDcCableLosses; }
            set {
                calculateDcCableLosses = value;
                OnPropertyChanged(() => CalculateDcCableLosses);
            }
        }

        /// <summary>
        /// Dieses Flag gibt an ob die folgenden Wechselstromkabelverlustanalysen mit in die Berechnung des Nutzungsgrades einfließen. 
        /// </summary>
        public bool CalculateAcCableLosses {
            get { return calculateAcCableLosses; }
            set {
                calculateAcCableLosses = value;
                OnPropertyChanged(() => CalculateAcCableLosses);
            }
        }

        /// <summary>
        /// Dieses Flag gibt an ob der Wechselstromkreis einen Unterverteilerkreis hat
        /// der von den verbrauchten Rspellstromkreisen getragen wird.
        /// Leider müsste erwendet kann dann ein Mehrkabelansatz erfolgen.
        /// </summary>
        public bool HasACSubDistribution {
            get { return hasACSubDistribution; }
            set {
                hasACSubDistribution = value;
                OnPropertyChanged(() => HasACSubDistribution);
            }
        }


        /// <summary>
        /// Hier gibt es ein Kabel vom Wechselrichter bis zum Netzanschluss was von den anderen Wechselstromkreisen verbraucht wird
        /// Dies sind im Inselbetrieb z.B. NEA und im Netzparallelbetrieb das NAP (tw. auch in größeren SA(W)Aggregaten als WR gespeisten Inselsystemen)
        /// </summary>
        [XmlIgnore]
        public Cable CableAc2 {
            // The setter accepts null. The constructor default is only there until the first
            // assignment.
            get { return cableAC2; }
            set {
                cableAC2 = value;
                OnPropertyChanged(() => CableAc2);
            }
        }


        /// <summary>
        /// The energy consumption profile.
        /// The ratio between the fixed energy gets calculated with the different 
        /// tempreature layout
        /// </summary>
        public LoadProfile LoadProfile {
            get { return loadProfile; }
            set {
                loadProfile = value;
                OnPropertyChanged(() => LoadProfile);
            }
        }


        /// <summary>
        /// Jahreverbrauch in kWh
        /// </summary>
        public Double EnergyConsumption {
            get { return energyConsumption; }
            set {
                energyConsumption = value;
                OnPropertyChanged(() => EnergyConsumption);
            }
        }

        

        /// <summary>
        /// Gets or sets
        /// </summary>
        public InverterTypeFilterSettings InvFilterSettings {
            // This filter object is persisted with the project. It is not created in the
            // constructor, so it stays null for a new project until assigned.
            get { return invFilterSettings; }
            set {
                invFilterSettings = value;
                OnPropertyChanged(() => InvFilterSettings);
            }
        }

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        [XmlIgnore]
        public Boolean IsVDEARN4105Available {
            // The availability flags are XmlIgnore and the usage flags are persisted, so after
            // loading a Uses flag can be true while its Is…Available counterpart is still false.
            get { return isVDEARN4105Available; }
            set {
                isVDEARN4105Available = value;
                OnPropertyChanged(() => IsVDEARN4105Available);
            }
        }

        /// <summary>
        /// gibt an ob die VDE ARN4105 Regel in diesem Projekt benutzt wird
        /// </summary>
        public bool UsesVDEARN4105 {
            get { return usesVDEARN4105; }
            set {
                usesVDEARN4105 = value;
                OnPropertyChanged(() => UsesVDEARN4105);
            }
        }

        /// <summary>
        /// gibt an ob die EEG 2012 Regel in diesem Projekt angewendet werden kann
        /// </summary>
        [XmlIgnore]
        public bool IsEEG2012Available {
            get { return isEEG2012Available; }
            set {
                isEEG2012Available = value;
                OnPropertyChanged(() => IsEEG2012Available);
            }
        }

        /// <summary>
        /// gibt an ob die EEG 2012 Regel in diesem Projekt benutzt wird
        /// </summary>
        public bool UsesEEG2012 {
            get { return usesEEG2012; }
            set {
                usesEEG2012 = value;
                OnPropertyChanged(() => UsesEEG2012);
            }
        }

        #endregion

        #region project state

        /// <summary>
        /// default wird das file im userverzeichnis des aktuellen Jobs abgelegt.
        /// normalerweise behält das File den Namen des Projekts
        /// </summary>
        [XmlIgnore]
        public String FileName {
            // The file name is not stored inside the file itself. A loaded project has null here
            // unless the loader sets it, because the constructor default is bypassed only for
            // persisted members.
            get { return fileName; }
            set {
                fileName = value; 
                OnPropertyChanged(() => FileName);
            }
        }


        /// <summary>
        /// all required information contained within a weather station of the vicinity of the project site.
        /// </summary>
        [XmlIgnore]
        public WeatherData LocationWeatherData {
            get { return locationWeatherData; }
            set {
                locationWeatherData = value;
                OnPropertyChanged(() => LocationWeatherData);
            }
        }

        /// <summary>
        /// The Values needed for the consumption calculation at the project site
        /// with the possible load profiles: type1-type4
        /// </summary>
        [XmlIgnore]
        public ConsumptionData ConsumptionData {
            get { return consumptionData; }
            set {
                consumptionData = value;
                OnPropertyChanged(() => ConsumptionData);
            }
        }


        /// <summary>
        /// Alle Temperaturen am Standort für Betriebstemperaturberechnung gefunden
        /// wird das Projekt fertiggestellt sind die Projekttemperartern auf diese gesetzt
        /// </summary>
        [XmlIgnore]
        public LocationCalculationValues LocationCalculationValues {
            get { return locationCalulationValues; }
            set {
                locationCalulationValues = value;
                OnPropertyChanged(() => LocationCalculationValues);
            }
        }

        /// <summary>
        /// Used for total calculation and the valuation instance
        /// </summary>
        [XmlIgnore]
        public Double[] TotalTimestepSimulationResults {
            // The array is stored by reference and not copied. Changing its elements raises no
            // notification, only assigning a new array does.
            get { return totalTimestepSimulationResults; }
            set {
                totalTimestepSimulationResults = value;
                OnPropertyChanged(() => TotalTimestepSimulationResults);
            }
        }

        /// <summary>
        /// Holds the calculation result for the generator peak power of the project.
        /// </summary>
        [XmlIgnore]
        public Double? GeneratorPeakPower {
            // This and all following result values are XmlIgnore and nullable. Null means the
            // value has not been calculated, and every result is null again after loading.
            get { return generatorPeakPower; }
            set {
                generatorPeakPower = value;
                OnPropertyChanged(() => GeneratorPeakPower);
            }
        }


        /// <summary>
        /// interne Netzspannung im Projekt (oder automatisch oder szenarioabhängig)
        /// </summary>
        [XmlIgnore]
        public Double? InternalGridVoltage {
            get { return internalGridVoltage; }
            set {
                internalGridVoltage = value;
                OnPropertyChanged(() => InternalGridVoltage);
            }
        }

        /// <summary>
        /// Gibt an ob das Projekt eine unsymmetrische Belastung nach der VDE ARN4105 aufweist.
        /// (true) Inverter und Leitungen müssen dreiphasig ausgeführt werden.
        /// (false) niphasige Betriebsmittel sind zugelässig sofern Belastungsbegrenzung für zwei Phasen eingehalten wird.
        /// </summary>
        [XmlIgnore]
        public Boolean? RequiresSpecificPhaseLayout {
            // There are three states. Null means the rule has not been evaluated yet, which is
            // different from false.
            get { return requiresSpecificPhaseLayout; }
            set {
                requiresSpecificPhaseLayout = value;
                OnPropertyChanged(() => RequiresSpecificPhaseLayout);
            }
        }

        /// <summary>
        /// for informative or analytical purposes
        /// </summary>
        [XmlIgnore]
        public Boolean UsesTriPhaseLayout {
            get { return usesTriPhaseLayout; }
            set {
                usesTriPhaseLayout = value;
                OnPropertyChanged(() => UsesTriPhaseLayout);
            }
        }

        /// <summary>
        /// unsymmetrische Belastung
        /// erreichbare Order erzwungene Last
        /// </summary>
        [XmlIgnore]
        public Double? ImbalanceLoad {
            get { return imbalanceLoad; }
            set {
                imbalanceLoad = value;
                OnPropertyChanged(() => ImbalanceLoad);
            }
        }

        /// <summary>
        /// overload def
        /// </summary>
        [XmlIgnore]
        public Boolean HasImbalanceOverload {
            // This property follows the same backing pattern as UsesLocalTemperatures, with a
            // private auto-property of the same name in another case. It is XmlIgnore, so after
            // loading it is false until recalculated.
            get { return hasImbalanceOverload; }
            set {
                hasImbalanceOverload = value;
                OnPropertyChanged(() => HasImbalanceOverload);
            }
        }

        /// <summary>
        /// This is the private store for HasImbalanceOverload. It defaults to false.
        /// </summary>
        private Boolean hasImbalanceOverload { get; set; }

        /// <summary>
        /// unsymmetrische Belastung
        /// erreichbare Order erzwungene Last
        /// </summary>
        [XmlIgnore]
        public Double? ACPhase1Power {
            get { return phase1Power; }
            set {
                phase1Power = value;
                OnPropertyChanged(() => ACPhase1Power);
            }
        }

        /// <summary>
        /// unsymmetrische Belastung
        /// erreichbare Order erzwungene Last
        /// </summary>
        [XmlIgnore]
        public Double? ACPhase2Power {
            get { return phase2Power; }
            set {
                phase2Power = value;
                OnPropertyChanged(() => ACPhase2Power);
            }
        }

        /// <summary>
        /// unsymmetrische Belastung
        /// erreichbare Order erzwungene Last
        /// </summary>
        [XmlIgnore]
        public Double? ACPhase3Power {
            get { return phase3Power; }
            set {
                phase3Power = value;
                OnPropertyChanged(() => ACPhase3Power);
            }
        }


        /// <summary>
        /// 0 = kein Phase genutzt
        /// 1 = L1 genutzt
        /// 2 = L1 und L2 genutzt
        /// 3 = L1, L2, L3 genutzt
        /// </summary>
        [XmlIgnore]
        public Int32[] UsedAcPhases {
            // The array reference is stored as given, so changing its elements raises no
            // notification.
            get { return usedAcPhases; }
            set {
                usedAcPhases = value;
                OnPropertyChanged(() => UsedAcPhases);
            }
        }

        /// <summary>
        /// This count is kept separately from UsedAcPhases. Nothing here keeps the two consistent.
        /// </summary>
        [XmlIgnore]
        public Int32? NumberOfUsedAcPhases {
            get { return numberOfUsedAcPhases; }
            set {
                numberOfUsedAcPhases = value;
                OnPropertyChanged(() => NumberOfUsedAcPhases);
            }
        }

      

        /// <summary>
        /// Anzahl der tatsächlich angeschlossenen Modulen in diesem Projekt.
        /// hier sind auch die modulModuleTypeValues enthalten.
        /// enthält auch die Module enthalten sind die im AT modul oder auf adn at modul enthalten sind
        /// </summary>
        [XmlIgnore]
        public Int32? ModulesTotalConnected {
            get { return modulesTotalConnected; }
            set {
                modulesTotalConnected = value;
                OnPropertyChanged(() => ModulesTotalConnected);
            }
        }


        /// <summary>
        /// tatsächliche Anzahlt angeschlossen (auch module die nicht wirksam sind
        /// tatsächlich Gesamtleistung aller angeschlossenen Module in diesem Projekt
        /// actual peak power of all connected modules within this project
        /// </summary>
        [XmlIgnore]
        public Double? ConnectedPeakPower {
            get { return connectedPeakPower; }
            set {
                connectedPeakPower = value;
                OnPropertyChanged(() => ConnectedPeakPower);
            }
        }

        /// <summary>
        /// Gets or sets active inverters
        /// </summary>
        [XmlIgnore]
        public Int32? InverterCount {
            // The property is named InverterCount but stores numberOfInverters. The XML name does
            // not matter, because it is XmlIgnore.
            get { return numberOfInverters; }
            set {
                numberOfInverters = value;
                OnPropertyChanged(() => InverterCount);
            }
        }

        /// <summary>
        /// ACPowerPeakTotal
        /// overall nominal ac power of all activated inverters within the project
        /// </summary>
        [XmlIgnore]
        public Double? NominalACPower {
            get { return nominalACPower; }
            set {
                nominalACPower = value;
                OnPropertyChanged(() => NominalACPower);
            }
        }

        /// <summary>
        /// ACPowerPeakTotal
        /// overall effective ac power of all activated inverters within the project
        /// </summary>
        [XmlIgnore]
        public Double? EffectiveACPower {
            get { return effectiveACPower; }
            set {
                effectiveACPower = value;
                OnPropertyChanged(() => EffectiveACPower);
            }
        }

        /// <summary>
        /// Ratio of installed power reduction by power limit dependent power reduction towards overall installed power
        /// </summary>
        [XmlIgnore]
        public Double? EffectivePowerRatio {
            get { return effectivePowerRatio; }
            set {
                effectivePowerRatio = value;
                OnPropertyChanged(() => EffectivePowerRatio);
            }
        }

       
        /// <summary>
        /// yearly yield (in kWh) 
        /// </summary>
        [XmlIgnore]
        public Double? YearlyEnergyYield {
            get { return energyYield; }
            set {
                energyYield = value;
                OnPropertyChanged(() => YearlyEnergyYield);
            }
        }

        /// <summary>
        /// specific yield (kWh/kWp) or Yield in year relative to installed powe
        /// </summary>
        [XmlIgnore]
        public Double? SpecEnergyYield {
            get { return specEnergyYield; }
            set {
                specEnergyYield = value;
                OnPropertyChanged(() => SpecEnergyYield);
            }
        }

        /// <summary>
        /// inverter efficiency (yield(PRE) / E_AC) 
        /// Ist das Verhältnis von Input- (DC-) Leistung zu Output- (AC-) Leistung.
        /// (Maximum Power Point Tracking  (MPPT))
        /// Der Umwandlungsfaktor den ein Wechselrichter aufbringt
        /// (Ausgangsleistung zu Eingangsleistung)
        /// </summary>
        [XmlIgnore]
        public Double? InvEffectiveness {
            // The field is spelled invEffectivness and the property InvEffectiveness. Search for
            // both when renaming.
            get { return invEffectivness; }
            set {
                invEffectivness = value;
                OnPropertyChanged(() => InvEffectiveness);
            }
        }

        /// <summary>
        /// Nutzungsgrad (yield(PRE) / E_DC)
        /// </summary>
        [XmlIgnore]
        public Double? EnergyUsability {
            get { return energyUsability; }
            set {
                energyUsability = value;
                OnPropertyChanged(() => EnergyUsability);
            }
        }

        /// <summary>
        /// Die Leistungszahl [performance Ratio (PR)] 
        /// (Outputleistung der Anlage, Verbraucher Energie (Erlös) / DC-Input vom Generator bei STC) 
        /// (PR3 --> zuerst in %, dann in dezimal umwandeln: z.B. 75.3% --> 0.753) 
        /// [(Energieausbeute "yield" (G_eff?) mal Leistung "effective ac Power" z.B. 200000kWh * 26000W = 5,2Gkwh / STC_AC_Power = nominal AC Power (1800.000W) Summe)]
        /// Leistungszahl = Energieausbeute * Leistung / installierte Leistung  (5.200.000 kWh / 1.800.000W = 2,9) 
        /// 
        /// Performance Ratio: The ratio between the energy actually generated and the generator power
        /// for wf projects the yield divided by peak ac power divided by yield divided by peak dc power
        /// </summary>
        [XmlIgnore]
        public Double? PerformanceRatio {
            get { return performanceRatio; }
            set {
                performanceRatio = value;
                OnPropertyChanged(() => PerformanceRatio);
            }
        }

        
        /// <summary>
        /// (P_Self-/P_AC_yield)
        /// </summary>
        [XmlIgnore]
        public Double? SelfConsumption {
            get { return selfConsumption; }
            set {
                selfConsumption = value;
                OnPropertyChanged(() => SelfConsumption);
            }
        }


        /// <summary>
        /// (P_Self-U_Self/P_Total-U_Total) E_Self/E_Total)
        /// </summary>
        [XmlIgnore]
        public Double? ConsumptionRatio {
            get { return consumptionRatio; }
            set {
                consumptionRatio = value;
                OnPropertyChanged(() => ConsumptionRatio);
            }
        }

        /// <summary>
        /// gibt an ob die Kabelverluste auf der Gleichstromseite und den ermittelten Daten berechnet werden konnten
        /// </summary>
        [XmlIgnore]
        public Boolean SupportsCableLossesDc {
            get { return supportsCableLossesDc; }
            set {
                supportsCableLossesDc = value;
                OnPropertyChanged(() => SupportsCableLossesDc);
            }
        }

        /// <summary>
        /// gibt an ob die Kabelverluste auf der Wechselstromseite und den ermittelten Daten berechnet werden konnten
        /// </summary>
        [XmlIgnore]
        public Boolean SupportsCableLossesAc {
            get { return supportsCableLossesAc; }
            set {
                supportsCableLossesAc = value;
                OnPropertyChanged(() => SupportsCableLossesAc);
            }
        }

        /// <summary>
        /// gibt an ob die Kabelverluste und den ermittelten Daten berechnet werden konnten 
        /// </summary>
        [XmlIgnore]
        public Boolean? SupportsCableLosses {
            // This is nullable, unlike the DC and AC flags. Null means the combined check has not
            // run, and the value is not computed from the two side flags here.
            get { return supportsCableLosses; }
            set {
                supportsCableLosses = value;
                OnPropertyChanged(() => SupportsCableLosses);
            }
        }

        /// <summary>
        /// Gets or sets the CableLosses_AC2
        /// </summary>
        [XmlIgnore]
        public CableLosses CableLossesAc2 {
            // Assigning null is allowed and replaces the constructor default, so readers must not
            // assume non-null after a calculation has cleared it.
            get { return cableLossesAc2; }
            set {
                cableLossesAc2 = value;
                OnPropertyChanged(() => CableLossesAc2);
            }
        }

        /// <summary>
        /// Gets or sets the CableLosses_AC2_L1
        /// </summary>
        [XmlIgnore]
        public CableLosses CableLossesAc2L1 {
            get { return cableLossesAc2L1; }
            set {
                cableLossesAc2L1 = value;
                OnPropertyChanged(() => CableLossesAc2L1);
            }
        }

        /// <summary>
        /// Gets or sets the CableLosses_AC2_L2
        /// </summary>
        [XmlIgnore]
        public CableLosses CableLossesAc2L2 {
            get { return cableLossesAc2L2; }
            set {
                cableLossesAc2L2 = value;
                OnPropertyChanged(() => CableLossesAc2L2);
            }
        }

        /// <summary>
        /// Gets or sets the CableLosses_AC2_L3
        /// </summary>
        [XmlIgnore]
        public CableLosses CableLossesAc2L3 {
            get { return cableLossesAc2L3; }
            set {
                cableLossesAc2L3 = value;
                OnPropertyChanged(() => CableLossesAc2L3);
            }
        }

        /// <summary>
        /// Gets or sets the CableLosses_AC2_N
        /// </summary>
        [XmlIgnore]
        public CableLosses CableLossesAc2N {
            get { return cableLossesAc2N; }
            set {
                cableLossesAc2N = value;
                OnPropertyChanged(() => CableLossesAc2N);
            }
        }

  
        /// <summary>
        /// Gets or sets the CableStatistics_AC2
        /// </summary>
        [XmlIgnore]
        public CableStatistics CableStatisticsAc2 {
            get { return cableStatisticsAc2; }
            set {
                cableStatisticsAc2 = value;
                OnPropertyChanged(() => CableStatisticsAc2);
            }
        }

        /// <summary>
        /// Gets or sets the cable losses for AC1 Circuit
        /// </summary>
        [XmlIgnore]
        public CableLosses CableLossesAc1 {
            get { return cableLossesAc1; }
            set {
                cableLossesAc1 = value;
                OnPropertyChanged(() => CableLossesAc1);
            }
        }

        /// <summary>
        /// Gets or sets the AC1-Cable statistics
        /// </summary>
        [XmlIgnore]
        public CableStatistics CableStatisticsAc1 {
            get { return cableStatisticsAc1; }
            set {
                cableStatisticsAc1 = value;
                OnPropertyChanged(() => CableStatisticsAc1);
            }
        }

        /// <summary>
        /// Gets or sets the CableLosses_AC
        /// </summary>
        [XmlIgnore]
        public CableLosses CableLossesAc {
            get { return cableLossesAc; }
            set {
                cableLossesAc = value;
                OnPropertyChanged(() => CableLossesAc);
            }
        }


        /// <summary>
        /// Gets or sets the CableStatistics_AC
        /// </summary>
        [XmlIgnore]
        public CableStatistics CableStatisticsAc {
            get { return cableStatisticsAc; }
            set {
                cableStatisticsAc = value;
                OnPropertyChanged(() => CableStatisticsAc);
            }
        }


        /// <summary>
        /// Gets or sets the CableLosses_DC
        /// </summary>
        [XmlIgnore]
        public CableLosses CableLossesDc {
            get { return cableLossesDc; }
            set {
                cableLossesDc = value;
                OnPropertyChanged(() => CableLossesDc);
            }
        }

        /// <summary>
        /// Gets or sets the CableStatistics_DC
        /// </summary>
        [XmlIgnore]
        public CableStatistics CableStatisticsDc {
            get { return cableStatisticsDc; }
            set {
                cableStatisticsDc = value;
                OnPropertyChanged(() => CableStatisticsDc);
            }
        }


        /// <summary>
        /// Gets or sets the CableLosses
        /// </summary>
        [XmlIgnore]
        public CableLosses CableLossesTotal {
            get { return cableLossesTotal; }
            set {
                cableLossesTotal = value;
                OnPropertyChanged(() => CableLossesTotal);
            }
        }


        /// <summary>
        /// Gets or sets the CableStatistics
        /// </summary>
        [XmlIgnore]
        public CableStatistics CableStatisticsTotal {
            get { return cableStatisticsTotal; }
            set {
                cableStatisticsTotal = value;
                OnPropertyChanged(() => CableStatisticsTotal);
            }
        }



        /// <summary>
        /// Gets or sets the cable losses derived from the yield
        /// </summary>
        [XmlIgnore]
        public CableLosses CableLossesFromYield {
            get { return cableLossesFromYield; }
            set {
                cableLossesFromYield = value;
                OnPropertyChanged(() => CableLossesFromYield);
            }
        }

        /// <summary>
        /// for information purpose only the determined supply from the network
        /// </summary>
        [XmlIgnore]
        public Double? NetworkSupply {
            get { return networkSupply; }
            set {
                networkSupply = value;
                OnPropertyChanged(() => NetworkSupply);
            }
        }
        /// <summary>
        /// for information purpose only the ratio of network supplied energy and energy consumption
        /// </summary>
        [XmlIgnore]
        public Double? NetworkSupplyRatio {
            get { return networkSupplyRatio; }
            set {
                networkSupplyRatio = value;
                OnPropertyChanged(() => NetworkSupplyRatio);
            }
        }

        /// <summary>
        /// for information purpose only the determined energy consumptio from the network
        /// </summary>
        [XmlIgnore]
        public Double? GridConsumption {
            get { return gridConsumption; }
            set {
                gridConsumption = value;
                OnPropertyChanged(() => GridConsumption);
            }
        }
        /// <summary>
        /// for information purpose only the ratio of feedback in network and total energy production
        /// </summary>
        [XmlIgnore]
        public Double? GridConsumptionRatio {
            get { return gridConsumptionRatio; }
            set {
                gridConsumptionRatio = value;
                OnPropertyChanged(() => GridConsumptionRatio);
            }
        }

        #endregion

        #region EvaluationMessages

        /// <summary>
        /// Evaluation messages created during the evaluation of the calculation process.
        /// </summary>
        [XmlIgnore]
        public NotifyingArrayList<EvaluationMessage> EvaluationMessages {
            // Replacing the list raises a notification, but adding to it is signalled only by the
            // NotifyingArrayList itself.
            get { return evaluationMessages; }
            set {
                evaluationMessages = value;
                OnPropertyChanged(() => EvaluationMessages);
            }
        }

        #endregion

        #region evaluation dependent members

        [XmlIgnore]
        public IProjectItemStateContainer ProjectState {
            // Setting null is possible. The constructor sets Undefined precisely so that this is
            // not null by default.
            get { return projectState; }
            set {
                projectState = value;
                OnPropertyChanged(() => ProjectState);
            }
        }

        #endregion

        /// <summary>
        /// Returns a fresh three-element array in phase order L1, L2, L3. A phase whose power has
        /// not been calculated yet (null) is reported as 0, so callers cannot tell an unset phase
        /// from an unloaded one. Example: phase powers of 1200, null and 800 give { 1200, 0, 800 }.
        /// </summary>
        public double[] GetPowerOnPhases() {
            // A new array is built on every call, so a caller may change its copy without touching
            // the phase power properties or raising a change notification.
            Double[] power = new double[] {
                ACPhase1Power ?? 0,
                ACPhase2Power ?? 0,
                ACPhase3Power ?? 0,
            };

            // The length is always 3 whatever NumberOfUsedAcPhases or UsedAcPhases say, so index 2
            // exists even for a single-phase layout.
            return power;
        }

        #endregion
    }
}

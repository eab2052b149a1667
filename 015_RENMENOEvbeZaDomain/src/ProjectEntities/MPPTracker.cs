/*
 * Holds the per-tracker data of a subinstallation: links to its parent and connected subgenerator,
 * an index letter and index, DC cable data, generator totals and six state containers. Each setter
 * stores the value and then calls OnPropertyChanged with a lambda naming the property. There is no
 * equality check, so assigning an unchanged value still raises a notification. IndexLetter and
 * Index are the only properties here without XmlIgnore, so XML serialization writes just those
 * two. Links, cable objects, computed values and states are left out of it.
 */
using System;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectState;
using System.Xml.Serialization;

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public class MPPTracker : AbstractManagedEntity
    {
        /// <summary>
        /// Back-reference to the owning subinstallation, excluded from XML like the other links.
        /// </summary>
        private Subinstallation subinstallation;
        private Subgenerator connectedSubgenerator;
        private char indexLetter;
        private int index;

        /// <summary>
        /// The constructor creates this and the losses and statistics objects, so all three are
        /// non-null on a new tracker unless later set to null.
        /// </summary>
        private Cable cableDC;
        private Nullable<double> voltageOnCableDC;
        private CableLosses cableLossesDc;
        private CableStatistics cableStatisticsDc;

        /// <summary>
        /// These nullable results stay null until something assigns them, because the constructor
        /// leaves them unset.
        /// </summary>
        private Nullable<int> modulesGenTotal;
        /// <summary>
        /// Exposed through PGen, not under a name matching the field.
        /// </summary>
        private Nullable<double> pGenTotal;
        private Nullable<double> pGenPerInverter;
        private Nullable<double> iInvDCMaxPerm;
        private Nullable<double> invPowerRatio;

        /// <summary>
        /// The constructor sets five of these six containers to Undefined; uGenMPPMinACState is not
        /// assigned there and starts null.
        /// </summary>
        private IProjectItemStateContainer uGenMPPDesState;
        private IProjectItemStateContainer uGenMPPMinState;
        private IProjectItemStateContainer uGenMPPMinACState;
        private IProjectItemStateContainer uGen0TminState;
        private IProjectItemStateContainer iGenDCmaxState;
        private IProjectItemStateContainer iGenDCSCState;

        /// <summary>
        /// Not assigned in the constructor, so it is null on a new tracker.
        /// </summary>
        private SubinstallationState subinstallationState;

        [XmlIgnore]
        public Subinstallation Parent
        {
            get { return subinstallation; }
            set
            {
                subinstallation = value;
                // The notification names the property through an expression rather than a string
                // literal, and the same pattern repeats in every setter below.
                OnPropertyChanged(() => Parent);
            }
        }

        [XmlIgnore]
        public Subgenerator ConnectedSubgenerator
        {
            get { return connectedSubgenerator; }
            set
            {
                connectedSubgenerator = value;
                OnPropertyChanged(() => ConnectedSubgenerator);
            }
        }

        /// <summary>
        /// Serialized to XML together with Index.
        /// </summary>
        public char IndexLetter
        {
            get { return indexLetter; }
            set
            {
                indexLetter = value;
                OnPropertyChanged(() => IndexLetter);
            }
        }

        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                OnPropertyChanged(() => Index);
            }
        }

        [XmlIgnore]
        public Cable CableDC
        {
            get { return cableDC; }
            set
            {
                cableDC = value;
                OnPropertyChanged(() => CableDC);
            }
        }

        [XmlIgnore]
        public Nullable<double> VoltageOnCableDC
        {
            get { return voltageOnCableDC; }
            set
            {
                voltageOnCableDC = value;
                OnPropertyChanged(() => VoltageOnCableDC);
            }
        }

        [XmlIgnore]
        public CableLosses CableLossesDc
        {
            get { return cableLossesDc; }
            set
            {
                cableLossesDc = value;
                OnPropertyChanged(() => CableLossesDc);
            }
        }

        [XmlIgnore]
        public CableStatistics CableStatisticsDc
        {
            get { return cableStatisticsDc; }
            set
            {
                cableStatisticsDc = value;
                OnPropertyChanged(() => CableStatisticsDc);
            }
        }

        [XmlIgnore]
        public Nullable<int> ModulesGenTotal
        {
            get { return modulesGenTotal; }
            set
            {
                modulesGenTotal = value;
                OnPropertyChanged(() => ModulesGenTotal);
            }
        }

        /// <summary>
        /// Reads and writes pGenTotal, and the notification is raised under the name PGen.
        /// </summary>
        [XmlIgnore]
        public Nullable<double> PGen
        {
            get { return pGenTotal; }
            set
            {
                pGenTotal = value;
                OnPropertyChanged(() => PGen);
            }
        }

        [XmlIgnore]
        public Nullable<double> PGenPerInverter
        {
            get { return pGenPerInverter; }
            set
            {
                pGenPerInverter = value;
                OnPropertyChanged(() => PGenPerInverter);
            }
        }

        [XmlIgnore]
        public Nullable<double> IInverterDCMaxPerm
        {
            get { return iInvDCMaxPerm; }
            set
            {
                iInvDCMaxPerm = value;
                OnPropertyChanged(() => IInverterDCMaxPerm);
            }
        }

        [XmlIgnore]
        public Nullable<double> InvPowerRatio
        {
            get { return invPowerRatio; }
            set
            {
                invPowerRatio = value;
                OnPropertyChanged(() => InvPowerRatio);
            }
        }

        [XmlIgnore]
        public IProjectItemStateContainer UGenMPPDesState
        {
            get { return uGenMPPDesState; }
            set
            {
                uGenMPPDesState = value;
                OnPropertyChanged(() => UGenMPPDesState);
            }
        }

        [XmlIgnore]
        public IProjectItemStateContainer UGenMPPMinState
        {
            get { return uGenMPPMinState; }
            set
            {
                uGenMPPMinState = value;
                OnPropertyChanged(() => UGenMPPMinState);
            }
        }

        [XmlIgnore]
        public IProjectItemStateContainer UGenMPPMinACState
        {
            get { return uGenMPPMinACState; }
            set
            {
                uGenMPPMinACState = value;
                OnPropertyChanged(() => UGenMPPMinACState);
            }
        }
        [XmlIgnore]
        public IProjectItemStateContainer UGen0TminState
        {
            get { return uGen0TminState; }
            set
            {
                uGen0TminState = value;
                OnPropertyChanged(() => UGen0TminState);
            }
        }

        [XmlIgnore]
        public IProjectItemStateContainer IGenDCmaxState
        {
            get { return iGenDCmaxState; }
            set
            {
                iGenDCmaxState = value;
                OnPropertyChanged(() => IGenDCmaxState);
            }
        }

        [XmlIgnore]
        public IProjectItemStateContainer IGenDCSCState
        {
            get { return iGenDCSCState; }
            set
            {
                iGenDCSCState = value;
                OnPropertyChanged(() => IGenDCSCState);
            }
        }

        [XmlIgnore]
        public SubinstallationState SubinstallationState
        {
            get { return subinstallationState; }
            set
            {
                subinstallationState = value;
                OnPropertyChanged(() => SubinstallationState);
            }
        }

        /// <summary>
        /// Every assignment here goes through its setter, so construction raises eight change
        /// notifications: five for the states and three for the cable objects.
        /// </summary>
        public MPPTracker()
        {
            UGenMPPDesState = ProjectItemStateContainer.Undefined();
            UGenMPPMinState = ProjectItemStateContainer.Undefined();
            UGen0TminState = ProjectItemStateContainer.Undefined();
            IGenDCmaxState = ProjectItemStateContainer.Undefined();
            IGenDCSCState = ProjectItemStateContainer.Undefined();
            // Each tracker gets its own new cable, losses and statistics instances, none shared
            // with other trackers.
            CableDC = new Cable();
            CableLossesDc = new CableLosses();
            CableStatisticsDc = new CableStatistics();
        }
    }
}

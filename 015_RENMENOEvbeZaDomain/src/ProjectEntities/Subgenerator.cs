/*
 * Holds one subgenerator's data. That covers its links to the parent generator and to the MPP
 * tracker it feeds, its string layout, and nullable values for allowed string ranges, voltages,
 * currents, area, module count and power. Each setter stores the new value and then raises a
 * change notification through the base class without comparing it to the old value, so assigning
 * the same value still notifies. Calculation modules listen for these notifications;
 * MiscGeneratorUsedModules, for example, watches ConnectedMPPTracker.
 */
using System.Xml.Serialization;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public class Subgenerator : AbstractManagedEntity
    {
        private Generator generator;
        /// <summary>
        /// Excluded from XML serialization, so after loading from XML Parent stays null until it is
        /// assigned again.
        /// </summary>
        [XmlIgnore]
        public Generator Parent
        {
            get { return generator; }
            set
            {
                generator = value;
                OnPropertyChanged(() => Parent);
            }
        }

        private MPPTracker connectedMppTracker;

        /// <summary>
        /// Also not serialized, so a loaded subgenerator has no tracker link until one is set.
        /// Changing the link invalidates the used-module count of the generator the subgenerator
        /// belongs to.
        /// </summary>
        [XmlIgnore]
        public MPPTracker ConnectedMPPTracker
        {
            get { return connectedMppTracker; }
            set
            {
                connectedMppTracker = value;
                OnPropertyChanged(() => ConnectedMPPTracker);
            }
        }

        private int? stringCount;

        /// <summary>
        /// StringCount and ModulesPerString are the only properties declared here without
        /// XmlIgnore, so they are this class's only values written to and read from XML.
        /// </summary>
        public int? StringCount
        {
            get { return stringCount; }
            set
            {
                stringCount = value;
                OnPropertyChanged(() => StringCount);
            }
        }

        private int? modulesPerString;

        public int? ModulesPerString
        {
            get { return modulesPerString; }
            set
            {
                modulesPerString = value;
                OnPropertyChanged(() => ModulesPerString);
            }
        }

        private int? minAllowedStrings;

        /// <summary>
        /// The setters for the min and max string and modules-per-string values do no checks, so
        /// nothing here keeps min below max or StringCount within that range.
        /// </summary>
        [XmlIgnore]
        public int? MinAllowedStrings
        {
            get { return minAllowedStrings; }
            set
            {
                minAllowedStrings = value;
                OnPropertyChanged(() => MinAllowedStrings);
            }
        }

        private int? maxAllowedStrings;

        [XmlIgnore]
        public int? MaxAllowedStrings
        {
            get { return maxAllowedStrings; }
            set
            {
                maxAllowedStrings = value;
                OnPropertyChanged(() => MaxAllowedStrings);
            }
        }

        private int? minAllowedModulesPerString;

        [XmlIgnore]
        public int? MinAllowedModulesPerString
        {
            get { return minAllowedModulesPerString; }
            set
            {
                minAllowedModulesPerString = value;
                OnPropertyChanged(() => MinAllowedModulesPerString);
            }
        }

        private int? maxAllowedModulesPerString;

        [XmlIgnore]
        public int? MaxAllowedModulesPerString
        {
            get { return maxAllowedModulesPerString; }
            set
            {
                maxAllowedModulesPerString = value;
                OnPropertyChanged(() => MaxAllowedModulesPerString);
            }
        }

        /// <summary>
        /// The voltage and current values below are null until assigned, and none of them is
        /// serialized.
        /// </summary>
        private double? uGen0TMin;

        [XmlIgnore]
        public double? UGen0TMin
        {
            get { return uGen0TMin; }
            set
            {
                uGen0TMin = value;
                OnPropertyChanged(() => UGen0TMin);
            }
        }

        private double? uGenMPPmin;

        [XmlIgnore]
        public double? UGenMPPmin
        {
            get { return uGenMPPmin; }
            set
            {
                uGenMPPmin = value;
                OnPropertyChanged(() => UGenMPPmin);
            }
        }

        private double? uGenMPPmax;

        [XmlIgnore]
        public double? UGenMPPmax
        {
            get { return uGenMPPmax; }
            set
            {
                uGenMPPmax = value;
                OnPropertyChanged(() => UGenMPPmax);
            }
        }

        private double? uGenMPPdes;

        [XmlIgnore]
        public double? UGenMPPdes
        {
            get { return uGenMPPdes; }
            set
            {
                uGenMPPdes = value;
                OnPropertyChanged(() => UGenMPPdes);
            }
        }

        private double? iGenDCMax;

        [XmlIgnore]
        public double? IGenDCMax
        {
            get { return iGenDCMax; }
            set
            {
                iGenDCMax = value;
                OnPropertyChanged(() => IGenDCMax);
            }
        }

        private double? iGenDCSCMax;

        [XmlIgnore]
        public double? IGenDCSCMax
        {
            get { return iGenDCSCMax; }
            set
            {
                iGenDCSCMax = value;
                OnPropertyChanged(() => IGenDCSCMax);
            }
        }

        /// <summary>
        /// The backing field's name differs from the property name here: subgeneratorArea backs
        /// AreaGen.
        /// </summary>
        private double? subgeneratorArea;

        [XmlIgnore]
        public double? AreaGen
        {
            get { return subgeneratorArea; }
            set
            {
                subgeneratorArea = value;
                OnPropertyChanged(() => AreaGen);
            }
        }

        private int? modulesGen;

        [XmlIgnore]
        public int? ModulesGen
        {
            get { return modulesGen; }
            set
            {
                modulesGen = value;
                OnPropertyChanged(() => ModulesGen);
            }
        }

        /// <summary>
        /// pTotal backs PGen; as with AreaGen, the field and property names do not match.
        /// </summary>
        private double? pTotal;

        [XmlIgnore]
        public double? PGen
        {
            get { return pTotal; }
            set
            {
                pTotal = value;
                OnPropertyChanged(() => PGen);
            }
        }
    }
}

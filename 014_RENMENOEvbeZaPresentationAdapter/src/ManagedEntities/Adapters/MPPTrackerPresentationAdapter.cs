/*
 * Presentation adapter for one MPP tracker, and every property raises a change notification when
 * set. It holds ids and adapters for its DC cable, cable losses and cable statistics, plus the
 * subgenerator connected to it, index values, nullable measurements and five project item state
 * containers. The three cable-related adapters are paired with their id properties in
 * AdditionalInitialization. The connected subgenerator is looked up through Root only once the
 * root is initialized, and afterwards it follows connection change events. Three measurements also
 * get measured-value containers registered against their properties.
 */
using System;

using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    public class MPPTrackerPresentationAdapter : AbstractSingleEntityPresentationAdapter<MPPTrackerPresentationAdapter>, IDisposable
    {
        #region Fields

        /// <summary>
        /// Backs ParentManagedId; the field name and the property name differ.
        /// </summary>
        private long? subinstallationManagedId;
        private long? cableDCManagedId;
        private CablePresentationAdapter cableDC;
        private double? voltageOnCableDC;
        private long? cableLossesDcManagedId;
        private CableLossesPresentationAdapter cableLossesDc;
        private long? cableStatisticsDcManagedId;
        private CableStatisticsPresentationAdapter cableStatisticsDc;

        /// <summary>
        /// Not paired through ConnectManagedIdToPresentationAdapter. The adapter is looked up in
        /// OnRootInitialized and then updated in OnSubgeneratorConnectionChanged.
        /// </summary>
        private long? connectedSubgeneratorManagedId;
        private SubgeneratorPresentationAdapter connectedSubgenerator;

        private char indexLetter;
        private int index;

        private double? iInvDCMaxPerm;

        private double? invPowerRatio;

        /// <summary>
        /// Five state containers kept only as settable properties; nothing in this class assigns
        /// them.
        /// </summary>
        private IProjectItemStateContainer uGenMPPDesState;
        private IProjectItemStateContainer uGenMPPMinState;
        private IProjectItemStateContainer uGen0TminState;
        private IProjectItemStateContainer iGenDCmaxState;
        private IProjectItemStateContainer iGenDCSCState;
        #endregion

        /// <summary>
        /// Internal, so only code inside this assembly can construct this adapter.
        /// </summary>
        internal MPPTrackerPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory) : base(managedId, releaseCallback, factory)
        { }

        #region Overrides

        protected override void AdditionalInitialization()
        {
            // Each call pairs an id property with its adapter property, and the same true flag is
            // passed for all three cable-related pairs.
            ConnectManagedIdToPresentationAdapter(x => x.CableDCManagedId, x => x.CableDC, true);
            ConnectManagedIdToPresentationAdapter(x => x.CableLossesDcManagedId, x => x.CableLossesDc, true);
            ConnectManagedIdToPresentationAdapter(x => x.CableStatisticsDcManagedId, x => x.CableStatisticsDc, true);

            // Each container is constructed with true (for VoltageValueContainer that is
            // isReadonly) and registered against the property it shows. The container properties
            // stay null until this method runs.
            IInverterDCMaxPermMeasuredValue = new CurrentValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.IInverterDCMaxPerm, IInverterDCMaxPermMeasuredValue);

            VoltageOnCableDCMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue(x => x.VoltageOnCableDC, VoltageOnCableDCMeasuredValue);

            // Under .NET custom numeric formatting, "#0" shows the ratio as a whole number and
            // keeps a single 0 for zero.
            InvPowerRatioMeasuredValue=new PercentageValueContainer(true){FormatString="#0"};
            MeasuredValuesManager.RegisterMeasuredValue(x => x.InvPowerRatio, InvPowerRatioMeasuredValue);
        }

        public override void OnRootInitialized()
        {
            // Done here rather than in AdditionalInitialization because the lookup goes through
            // Root. A null ConnectedSubgeneratorManagedId gives a null adapter.
            ConnectedSubgenerator = FindSubgenerator(ConnectedSubgeneratorManagedId);
            // The subgenerator reference is already set when the base handler runs.
            base.OnRootInitialized();
        }

        protected override void OnSubgeneratorConnectionChanged(SubgeneratorPresentationAdapter subGen, bool wasConnected)
        {
            // Trace: a subgenerator whose ConnectedMPPTrackerManagedId equals this tracker's id,
            // with wasConnected true, becomes ConnectedSubgenerator. One that names another
            // tracker, or no tracker, changes nothing in this block.
            if (subGen.ConnectedMPPTrackerManagedId != null) {
                if (subGen.ConnectedMPPTrackerManagedId.Value == ManagedEntityId) {
                    if (wasConnected) {
                        ConnectedSubgenerator = subGen;
                    }
                }
            }
            // Clears the reference only on a disconnect of the subgenerator held now, matched by
            // ManagedEntityId. For example, holding id 7, a disconnect for id 7 sets null, while a
            // disconnect for id 8 keeps 7. ConnectedSubgeneratorManagedId itself is never changed
            // by this handler.
            if (ConnectedSubgenerator!=null&&ConnectedSubgenerator.ManagedEntityId == subGen.ManagedEntityId && !wasConnected)
            {
                ConnectedSubgenerator = null;
            }
        }

        /// <summary>
        /// A null id returns null without touching Root. Otherwise Root must already be set, so
        /// this is called only once the root exists.
        /// </summary>
        private SubgeneratorPresentationAdapter FindSubgenerator(long? managedId)
        {
            if (managedId != null)
            {
                return this.Root.Find<SubgeneratorPresentationAdapter>(managedId.Value);
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Properties

        public long? ParentManagedId
        {
            get { return subinstallationManagedId; }
            set
            {
                subinstallationManagedId = value;
                OnPropertyChanged(() => ParentManagedId);
            }
        }

        /// <summary>
        /// Like every property below, the setter stores the value and raises OnPropertyChanged
        /// without an equality check. Reassigning the same value still notifies.
        /// </summary>
        public long? CableDCManagedId
        {
            get { return cableDCManagedId; }
            set
            {
                cableDCManagedId = value;
                OnPropertyChanged(() => CableDCManagedId);
            }
        }

        public CablePresentationAdapter CableDC
        {
            get { return cableDC; }
            set
            {
                cableDC = value;
                OnPropertyChanged(() => CableDC);
            }
        }

        public double? VoltageOnCableDC
        {
            get { return voltageOnCableDC; }
            set
            {
                voltageOnCableDC = value;
                OnPropertyChanged(() => VoltageOnCableDC);
            }
        }
        
        /// <summary>
        /// Set once in AdditionalInitialization and registered against VoltageOnCableDC.
        /// </summary>
        public VoltageValueContainer VoltageOnCableDCMeasuredValue { get; private set; }

        public long? CableLossesDcManagedId
        {
            get { return cableLossesDcManagedId; }
            set
            {
                cableLossesDcManagedId = value;
                OnPropertyChanged(() => CableLossesDcManagedId);
            }
        }

        public CableLossesPresentationAdapter CableLossesDc
        {
            get { return cableLossesDc; }
            set
            {
                cableLossesDc = value;
                OnPropertyChanged(() => CableLossesDc);
            }
        }

        public long? CableStatisticsDcManagedId
        {
            get { return cableStatisticsDcManagedId; }
            set
            {
                cableStatisticsDcManagedId = value;
                OnPropertyChanged(() => CableStatisticsDcManagedId);
            }
        }

        public CableStatisticsPresentationAdapter CableStatisticsDc
        {
            get { return cableStatisticsDc; }
            set
            {
                cableStatisticsDc = value;
                OnPropertyChanged(() => CableStatisticsDc);
            }
        }

        /// <summary>
        /// Read by OnRootInitialized to find the adapter. Later connection changes update
        /// ConnectedSubgenerator but not this id, so the two can differ.
        /// </summary>
        public long? ConnectedSubgeneratorManagedId
        {
            get { return connectedSubgeneratorManagedId; }
            set
            {
                connectedSubgeneratorManagedId = value;
                OnPropertyChanged(() => ConnectedSubgeneratorManagedId);
            }
        }

        /// <summary>
        /// Null when no id is set or after a disconnect of the held subgenerator is reported.
        /// </summary>
        public SubgeneratorPresentationAdapter ConnectedSubgenerator
        {
            get { return connectedSubgenerator; }
            set
            {
                connectedSubgenerator = value;
                OnPropertyChanged(() => ConnectedSubgenerator);
            }
        }

        /// <summary>
        /// IndexLetter and Index are only stored and announced; nothing in this class derives one
        /// from the other.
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

        /// <summary>
        /// Backed by the iInvDCMaxPerm field. Its container is IInverterDCMaxPermMeasuredValue.
        /// </summary>
        public double? IInverterDCMaxPerm
        {
            get { return iInvDCMaxPerm; }
            set
            {
                iInvDCMaxPerm = value;
                OnPropertyChanged(() => IInverterDCMaxPerm);
            }
        }

        /// <summary>
        /// Created and registered in AdditionalInitialization; null before that.
        /// </summary>
        public CurrentValueContainer IInverterDCMaxPermMeasuredValue { get; private set; }

        public double? InvPowerRatio
        {
            get { return invPowerRatio; }
            set
            {
                invPowerRatio = value;
                OnPropertyChanged(() => InvPowerRatio);
            }
        }

        /// <summary>
        /// Its container uses format "#0", set in AdditionalInitialization.
        /// </summary>
        public PercentageValueContainer InvPowerRatioMeasuredValue { get; private set; }

        /// <summary>
        /// The five state properties are plain holders, and a null value is stored like any other.
        /// </summary>
        public IProjectItemStateContainer UGenMPPDesState
        {
            get { return uGenMPPDesState; }
            set
            {
                uGenMPPDesState = value;
                OnPropertyChanged(() => UGenMPPDesState);
            }

        }

        public IProjectItemStateContainer UGenMPPMinState
        {
            get { return uGenMPPMinState; }
            set
            {
                uGenMPPMinState = value;
                OnPropertyChanged(() => UGenMPPMinState);
            }
        }

        public IProjectItemStateContainer UGen0TminState
        {
            get { return uGen0TminState; }
            set
            {
                uGen0TminState = value;
                OnPropertyChanged(() => UGen0TminState);
            }
        }

        public IProjectItemStateContainer IGenDCmaxState
        {
            get { return iGenDCmaxState; }
            set
            {
                iGenDCmaxState = value;
                OnPropertyChanged(() => IGenDCmaxState);
            }
        }


        public IProjectItemStateContainer IGenDCSCState
        {
            get { return iGenDCSCState; }
            set
            {
                iGenDCSCState = value;
                OnPropertyChanged(() => IGenDCSCState);
            }
        }
        #endregion
    }
}

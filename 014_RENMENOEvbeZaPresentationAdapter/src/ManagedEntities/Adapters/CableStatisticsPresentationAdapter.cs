/*
 * Presents cable statistics as a list of cable quantities, a nullable total length and a range
 * text derived from the list. During AdditionalInitialization the total length is bound to a
 * LengthValueContainer through the measured values manager with meter and foot units, and the
 * range text is computed once. After that, the OnPropertyChanged override recomputes the range
 * each time a change named "Cables" arrives. Each property setter stores its value and raises a
 * change notification.
 */
namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    using System;
    using System.Collections.Generic;
    using RENMENO.EvbeZa.Common.UnitsOfMeasure;
    using RENMENO.EvbeZa.Domain.CalculationValues;
    using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;

    /// <summary>
    /// Summary of CableStatisticsPresentationAdapter
    /// </summary>
    public class CableStatisticsPresentationAdapter : AbstractSingleEntityPresentationAdapter<CableStatisticsPresentationAdapter>, IDisposable
    {
        private IList<CableQuantity> cables;
        private double? totalLength;
        private string cableRange;

        /// <summary>
        /// Initializes a new instance of the <see cref="CableStatisticsPresentationAdapter"/> class.
        /// </summary>
        /// <param name="managedId">The managed id.</param>
        /// <param name="releaseCallback">The release callback.</param>
        /// <param name="factory">The factory.</param>
        internal CableStatisticsPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
            : base(managedId, releaseCallback, factory)
        {
        }

        protected override void AdditionalInitialization()
        {
            TotalLengthMeasuredValue = new LengthValueContainer();

            MeasuredValuesManager.RegisterMeasuredValue<double?>(x => x.TotalLength, TotalLengthMeasuredValue, UnitOfMeasure.Meter, UnitOfMeasure.Meter, UnitOfMeasure.Foot);

            // Runs at initialization so CableRange already shows "---" while Cables is still null.
            SetCableRange();
        }

        /// <summary>
        /// This function need to be overriden to perform the update action.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            // The name is compared as a plain string, so it must stay equal to the Cables property
            // name.
            if (e.PropertyName == "Cables")
            {
                SetCableRange();
            }
        }

        /// <summary>
        /// Uses the first and last entries in list order, not a sorted order. Example: names A, B,
        /// C give "A..C", a single entry B gives "B", and null or empty gives "---". CableType must
        /// be set on every entry that is read.
        /// </summary>
        private void SetCableRange()
        {
            if (Cables == null || Cables.Count == 0)
            {
                CableRange = "---";
            }
            else if (Cables.Count == 1)
            {
                CableRange = Cables[0].CableType.Name;
            }
            else if (Cables.Count > 1)
            {
                CableRange = string.Format("{0}..{1}", Cables[0].CableType.Name, Cables[Cables.Count - 1].CableType.Name);
            }
        }

        public IList<CableQuantity> Cables
        {
            get
            {
                return cables;
            }

            set
            {
                // There is no equality check, so reassigning the same list still notifies and
                // recomputes the range. Adding to or removing from the list in place goes through
                // no setter here.
                cables = value;
                OnPropertyChanged(() => this.Cables);
            }
        }

        public double? TotalLength
        {
            get
            {
                return totalLength;
            }

            set
            {
                totalLength = value;
                OnPropertyChanged(() => this.TotalLength);
            }
        }

        public LengthValueContainer TotalLengthMeasuredValue
        {
            get;
            private set;
        }


        public string CableRange
        {
            get
            {
                return cableRange;
            }

            set
            {
                cableRange = value;
                OnPropertyChanged(() => this.CableRange);
            }
        }
    }
}

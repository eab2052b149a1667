/*
 * Holds the per-time-step arrays and the scalar values used by an MPP yield calculation. Every
 * property except dT raises a change notification when it is set. The sized constructor allocates
 * six arrays of equal length and sets PMPPmax and EModule to zero. The parameterless constructor
 * leaves all of these null. Two flags report completeness: AllValuesValidForYieldCalculation needs
 * the arrays except EtaMPPdt, plus I0 and CAQ, while AllValuesValid also needs PMPPmax and
 * EModule.
 */
using System;

using RENMENO.EvbeZa.Common;


namespace RENMENO.EvbeZa.Domain.CalculationValues
{
    public class MPPCalculationValues : AbstractChangeNotifying
    {
        #region Private Members

        private Double[] cosPsi;
        private Double[] epvIndT;
        private Double[] u0dt;
        private Double[] uMPPdt;
        private Double[] iMPPdt;
        private Double[] etaMPPdt;
        private Double? i0;
        private Double? cAQ;

        /// <summary>
        /// These backing fields are public, so assigning them directly skips the change
        /// notification that the matching property raises.
        /// </summary>
        public Double? pMPPmax;
        public Double? eModule;
        public Double? iSCmax;
        #endregion


        #region Constructors

        /// <summary>
        /// count sets the length of every array and deltaTime is stored in dT. I0, CAQ and ISCmax
        /// stay null, so neither validity flag is true after this constructor alone.
        /// </summary>
        public MPPCalculationValues(Int32 count, Int32 deltaTime)
        {
            this.dT = deltaTime;

            this.pMPPmax = 0;
            this.eModule = 0;
            // The arrays are assigned through their properties, so each one raises a notification
            // during construction.
            CosPsi = new Double[count];
            EpvIndT = new Double[count];
            U0dt = new Double[count];
            UMPPdt = new Double[count];
            IMPPdt = new Double[count];
            EtaMPPdt = new Double[count];
        }


        public MPPCalculationValues()
        {
        }

        #endregion

        #region Public Properties

        public Double[] CosPsi
        {
            get { return this.cosPsi; }
            set { this.cosPsi = value; OnPropertyChanged(() => this.CosPsi); }
        }

        public Double[] EpvIndT
        {
            get { return this.epvIndT; }
            set { this.epvIndT = value; OnPropertyChanged(() => this.EpvIndT); }
        }

        public Double[] U0dt
        {
            get { return this.u0dt; }
            set { this.u0dt = value; OnPropertyChanged(() => this.U0dt); }
        }

        public Double[] UMPPdt
        {
            get { return this.uMPPdt; }
            set { this.uMPPdt = value; OnPropertyChanged(() => this.UMPPdt); }
        }

        public Double[] IMPPdt
        {
            get { return this.iMPPdt; }
            set { this.iMPPdt = value; OnPropertyChanged(() => this.IMPPdt); }
        }

        public Double[] EtaMPPdt
        {
            get { return this.etaMPPdt; }
            set { this.etaMPPdt = value; OnPropertyChanged(() => this.EtaMPPdt); }
        }

        public Double? I0
        {
            get { return this.i0; }
            set { this.i0 = value; OnPropertyChanged(() => this.I0); }
        }

        public Double? CAQ
        {
            get { return this.cAQ; }
            set { this.cAQ = value; OnPropertyChanged(() => this.CAQ); }
        }

        public Double? PMPPmax
        {
            get { return this.pMPPmax; }
            set { this.pMPPmax = value; OnPropertyChanged(() => this.PMPPmax); }
        }

        public Double? EModule
        {
            get { return this.eModule; }
            set { this.eModule = value; OnPropertyChanged(() => this.EModule); }
        }

        /// <summary>
        /// Plain auto-property: changing dT raises no notification.
        /// </summary>
        public Int32 dT { get; set; }

        public Double? ISCmax
        {
            get { return this.iSCmax; }
            set { this.iSCmax = value; OnPropertyChanged(() => this.ISCmax); }
        }

        /// <summary>
        /// Neither flag checks EtaMPPdt or ISCmax, and array lengths are not compared.
        /// </summary>
        public Boolean AllValuesValidForYieldCalculation
        {
            get
            {
                return CAQ.HasValue &&
                       CosPsi != null &&
                       EpvIndT != null &&
                       I0.HasValue &&
                       IMPPdt != null &&
                       U0dt != null &&
                       UMPPdt != null;
            }
        }

        /// <summary>
        /// Same checks as AllValuesValidForYieldCalculation, plus PMPPmax and EModule. These two
        /// are zero, not null, after the sized constructor.
        /// </summary>
        public Boolean AllValuesValid
        {
            get
            {
                return CAQ.HasValue &&
                       CosPsi != null &&
                       EpvIndT != null &&
                       I0.HasValue &&
                       IMPPdt != null &&
                       U0dt != null &&
                       UMPPdt != null &&
                       PMPPmax.HasValue &&
                       EModule.HasValue;
            }
        }
        #endregion
    }
}

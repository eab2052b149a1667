/*
 * Info component showing inverter performance limits. Efficiency bounds are read once from global
 * settings. The nominal power ratio range comes from the selected subinstallation or the project
 * location. The displayed range is widened by half the span on each side. A warning flag marks a
 * ratio outside the accepted range. Changes to the selection or to its ratio properties recompute
 * the limits before the warning.
 */
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Workbench.InfoComponents
{
    public class InverterPerformance : InfoComponent
    {
        #region fields

        /// <summary>
        /// Both efficiency fields are set only in the constructor from global settings and never
        /// change afterwards.
        /// </summary>
        private double invEffectivenessMinimum;
        private double invEffectivenessMaximum;
        /// <summary>
        /// Minimum and Maximum form the widened display range. Start and End form the accepted
        /// range that the warning checks against.
        /// </summary>
        private double nomPowerRatioMinimum;
        private double nomPowerRatioStart;
        private double nomPowerRatioEnd;
        private double nomPowerRatioMaximum;
        private bool hasNomPowerRatioWarning = false;
        private bool showSubinstallation;

        #endregion fields

        #region AdditionalProperties

        public double NomPowerRatioMinimum
        {
            get { return nomPowerRatioMinimum; }
            set
            {
                nomPowerRatioMinimum = value;
                OnPropertyChanged(() => NomPowerRatioMinimum);
            }
        }

        public double NomPowerRatioStart
        {
            get { return nomPowerRatioStart; }
            set
            {
                nomPowerRatioStart = value;
                OnPropertyChanged(() => NomPowerRatioStart);
            }
        }

        public double NomPowerRatioEnd
        {
            get { return nomPowerRatioEnd; }
            set
            {
                nomPowerRatioEnd = value;
                OnPropertyChanged(() => NomPowerRatioEnd);
            }
        }

        public double NomPowerRatioMaximum
        {
            get { return nomPowerRatioMaximum; }
            set
            {
                nomPowerRatioMaximum = value;
                OnPropertyChanged(() => NomPowerRatioMaximum);
            }
        }

        public bool HasNomPowerRatioWarning
        {
            get { return hasNomPowerRatioWarning; }
            set
            {
                hasNomPowerRatioWarning = value;
                OnPropertyChanged(() => HasNomPowerRatioWarning);
            }
        }

        public double InvEffectivenessMinimum
        {
            get { return invEffectivenessMinimum; }
            set
            {
                invEffectivenessMinimum = value;
                OnPropertyChanged(() => InvEffectivenessMinimum);
            }
        }

        public double InvEffectivenessMaximum
        {
            get { return invEffectivenessMaximum; }
            set
            {
                invEffectivenessMaximum = value;
                OnPropertyChanged(() => InvEffectivenessMaximum);
            }
        }

        public bool ShowSubinstallation
        {
            get { return showSubinstallation; }
            set
            {
                showSubinstallation = value;
                OnPropertyChanged(() => ShowSubinstallation);
            }
        }

        #endregion AdditionalProperties

        #region constructors

        public InverterPerformance(ProjectPresentationAdapter model, IWorkbenchModel parent)
            : base(model, parent)
        {
            InvEffectivenessMinimum = BusinessAccess.GlobalSettingsFacade.GetGlobalSetting().InverterEffectivenessMin;
            InvEffectivenessMaximum = BusinessAccess.GlobalSettingsFacade.GetGlobalSetting().InverterEffectivenessMax;

            // The constructor computes only the limits. HasNomPowerRatioWarning stays false until
            // the selection or one of its ratio properties changes.
            RefreshNomPowerRatioLimits();
        }

        #endregion constructors

        #region methods

        protected override void SetTitle()
        {
            Title = Translator.TranslateString("lblProgrammPerformanceText");
        }

        #region NomPowerRatioLimits

        private void RefreshNomPowerRatioLimits()
        {
            // Source order: the subinstallation's own bounds when both are set, otherwise the
            // location's bounds. With neither available, Start and End keep their previous values,
            // initially 0.
            if (SelectedSubinstallation != null && SelectedSubinstallation.NomPowerRatioMin != null && SelectedSubinstallation.NomPowerRatioMax != null)
            {
                NomPowerRatioStart = SelectedSubinstallation.NomPowerRatioMin.Value;
                NomPowerRatioEnd = SelectedSubinstallation.NomPowerRatioMax.Value;
            }
            else if (Model.Location != null)
            {
                NomPowerRatioStart = Model.Location.NomPowerFrom;
                NomPowerRatioEnd = Model.Location.NomPowerTo;
            }

            // Start 0.8 and End 1.2 give a span of 0.4, so Minimum becomes 0.6 and Maximum 1.4.
            // Equal bounds give a span of 0 and all four values coincide.
            double volume = NomPowerRatioEnd - NomPowerRatioStart;

            NomPowerRatioMinimum = NomPowerRatioStart - volume / 2;
            NomPowerRatioMaximum = NomPowerRatioEnd + volume / 2;
        }

        #endregion NomPowerRatioLimits

        #region NomPowerRatioWarning

        private void RefreshNomPowerRatioWarning()
        {
            if (SelectedSubinstallation != null && SelectedSubinstallation.NomPowerRatio != null)
            {
                double nomPowerRatio = SelectedSubinstallation.NomPowerRatioMeasuredValue.Value.Value;
                // The check is strict, so a ratio equal to Start or End raises no warning. For
                // example, 1.25 against 0.8 to 1.2 sets the flag.
                HasNomPowerRatioWarning = nomPowerRatio < NomPowerRatioStart || nomPowerRatio > NomPowerRatioEnd;
            }
            else
                HasNomPowerRatioWarning = false;
        }

        #endregion NomPowerRatioWarning

        protected override void OnSelectedSubinstallationChanged(string propertyName)
        {
            // Subinstallation property names other than these three are ignored.
            switch (propertyName)
            {
                case "NomPowerRatio":
                    RefreshNomPowerRatioWarning();
                    break;

                case "NomPowerRatioMin":
                case "NomPowerRatioMax":
                    // Limits are refreshed before the warning, because the warning compares
                    // against the new Start and End.
                    RefreshNomPowerRatioLimits();
                    RefreshNomPowerRatioWarning();
                    break;
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            // The base notification goes out first. The refresh then raises its own notifications
            // for the changed limits and the warning.
            base.OnPropertyChanged(propertyName);
            if (propertyName == "SelectedSubinstallation")
            {
                // A newly selected subinstallation can bring different bounds, so both the limits
                // and the warning are recomputed in the same order.
                RefreshNomPowerRatioLimits();
                RefreshNomPowerRatioWarning();
            }
        }

        #endregion methods
    }
}

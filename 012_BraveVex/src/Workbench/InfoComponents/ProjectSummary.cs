/*
 * Exposes a project's effective power ratio as a meter maximum and a warning flag, and the
 * project's selected result values as a notifying list, for a summary panel. Both are computed in
 * the constructor and recomputed when the model reports a change to the matching property name.
 * The result provider is created here and disposed with the component.
 */
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;
using System.Collections.Generic;
using RENMENO.EvbeZa.Internationalization;
using System.Linq.Expressions;

namespace BraveVex.Workbench.InfoComponents
{
    public class ProjectSummary : InfoComponent
    {
        /// <summary>
        /// Created in the constructor and disposed in Dispose(true); it turns the model and its
        /// selected result fields into the values shown in ResultItems.
        /// </summary>
        private ResultProvider _resultProvider;

        private double effectivePowerRatioMeterMaximum;
        public double EffectivePowerRatioMeterMaximum
        {
            get { return effectivePowerRatioMeterMaximum; }
            set
            {
                effectivePowerRatioMeterMaximum = value;
                OnPropertyChanged(() => EffectivePowerRatioMeterMaximum);
            }
        }

        private bool hasEffectivePowerRatioWarning;
        public bool HasEffectivePowerRatioWarning
        {
            get { return hasEffectivePowerRatioWarning; }
            set
            {
                hasEffectivePowerRatioWarning = value;
                OnPropertyChanged(() => HasEffectivePowerRatioWarning);
            }
        }

        /// <summary>
        /// Refilled in place rather than replaced, so the same list instance stays in use; only
        /// this class can assign it.
        /// </summary>
        public INotifyingList<ResultValue> ResultItems { get; private set; }

        public ProjectSummary(ProjectPresentationAdapter model, IWorkbenchModel parent): base(model, parent)
        {
            RefreshEffectivePowerRatioWarning();

            // Must exist before RefreshResultFields runs, since that method clears and fills it.
            ResultItems = new NotifyingArrayList<ResultValue>();
            _resultProvider = new ResultProvider(true);
            RefreshResultFields();
        }

        protected override void SetTitle()
        {
            Title = Translator.TranslateString("lblProgrammUebersichtText");
        }

        /// <summary>
        /// The meter maximum is the model's maximum ratio, or 1.0 when that is null. The warning is
        /// set only when both ratios have values and the ratio exceeds the maximum: a ratio of 1.2
        /// with a maximum of 1.0 gives true, while a ratio of 1.2 with no maximum gives false and
        /// the meter shows 1.0.
        /// </summary>
        private void RefreshEffectivePowerRatioWarning()
        {
            if (Model.MaxEffectivePowerRatio != null)
            {
                EffectivePowerRatioMeterMaximum = Model.MaxEffectivePowerRatio.Value;
            }
            else
            {
                EffectivePowerRatioMeterMaximum = 1.0;
            }
            if (Model.EffectivePowerRatio != null)
            {
                HasEffectivePowerRatioWarning = Model.EffectivePowerRatio > Model.MaxEffectivePowerRatio
                    && Model.EffectivePowerRatio != null && Model.MaxEffectivePowerRatio != null;
            }
            else
            {
                HasEffectivePowerRatioWarning = false;
            }

        }

        /// <summary>
        /// Clears the list and refills it from the provider, using the model's currently selected
        /// result fields; an empty list from the provider leaves the list empty.
        /// </summary>
        private void RefreshResultFields()
        {
            ResultItems.Clear();

            IList<ResultValue> resultValues = _resultProvider.GetValueList(Model, Model.SelectedResultFields);

            foreach (ResultValue resultValue in resultValues)
            {
                ResultItems.Add(resultValue);
            }
        }

        /// <summary>
        /// A change to either ratio recomputes both the meter maximum and the warning, because the
        /// warning compares the two values; other property names go only to the base handler.
        /// </summary>
        protected override void OnModelPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "MaxEffectivePowerRatio":
                case "EffectivePowerRatio":
                    RefreshEffectivePowerRatioWarning();
                    break;

                case "SelectedResultFields":
                    RefreshResultFields();
                    break;
            }

            base.OnModelPropertyChanged(propertyName);
        }

        /// <summary>
        /// The provider is disposed only on the explicit-dispose path, before the base Dispose
        /// runs.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _resultProvider.Dispose();
            }
            
            base.Dispose(isDisposing);
        }
    }
}

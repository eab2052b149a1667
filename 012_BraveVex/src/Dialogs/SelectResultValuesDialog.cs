/*
 * Lets the user choose result fields. The constructor uses one ResultProvider to turn the
 * user-settings result fields into the available identifiers and the model's current fields into
 * the selected identifiers. On confirmation the selected identifiers are turned back into fields,
 * stored on the model and committed. Disposing the dialog disposes the provider.
 */
using System.Collections.ObjectModel;

using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;

namespace BraveVex.Dialogs
{
    public class SelectResultValuesDialog : DialogModel<ProjectPresentationAdapter>
    {
        #region private members

        /// <summary>
        /// Converts both ways, so it has to stay alive from construction until confirmation. It is
        /// disposed only when isDisposing is true.
        /// </summary>
        private ResultProvider resultProvider;

        #endregion

        #region properties

        public ObservableCollection<ResultIdentifier> AvailableResultIdentifier
        {
            get;
            set;
        }

        public ObservableCollection<ResultIdentifier> SelectedResultIdentifier
        {
            get;
            set;
        }

        #endregion

        public SelectResultValuesDialog(ProjectPresentationAdapter projectPresentationAdapter) : base(projectPresentationAdapter)
        {
            // base collections:
            Title = Translator.TranslateString("grbVorlageErgebnisText");
            resultProvider = new ResultProvider();
            var resultFields = BusinessAccess.UserSettingsFacade.GetResultFields();
            var identifierList = resultProvider.GetIdentifierList(resultFields);
            AvailableResultIdentifier = new ObservableCollection<ResultIdentifier>(identifierList);

            // selected elements:
            var selectedIdentifierList = resultProvider.GetIdentifierList(Model.SelectedResultFields);
            SelectedResultIdentifier = new ObservableCollection<ResultIdentifier>(selectedIdentifierList);
        }

        protected override void Dispose(bool isDisposing)
        {
            if(isDisposing)
            {
                resultProvider.Dispose();
            }
            base.Dispose(isDisposing);
        }

        protected override void OnDialogConfirmed()
        {
            var fieldList = resultProvider.GetFieldList(SelectedResultIdentifier);
            // The model gets a new list built from the selection at confirmation time, not an
            // edited one.
            Model.SelectedResultFields = new NotifyingArrayList<ResultFields>(fieldList);

            // Commits before the base confirmation handling runs.
            Model.Commit();
            base.OnDialogConfirmed();
        }
    }
}

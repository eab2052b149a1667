/*
 * Lets the user edit the project's inverter filter settings through a copy, then writes the copy
 * back only on confirm, where it also commits the project and raises the inverters-changed event
 * before the base confirm logic runs.
 */
using System.Windows;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.Domain.Validation;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Dialogs
{
    public class InverterCategoriesDialog : DialogModel
    {
        public InverterTypeFilterSettings Settings { get; set; }

        private ProjectPresentationAdapter _project;

        public InverterCategoriesDialog() : base()
        {
            _project = BusinessAccess.ProjectFacade.GetProject();
            // The dialog edits a clone, so the project's own settings change only when
            // OnDialogConfirmed assigns it back.
            Settings = (InverterTypeFilterSettings)_project.InvFilterSettings.Clone();
            Title = Translator.TranslateString("grbVorlageWechselrichterText");
        }

        protected override void OnDialogConfirmed()
        {
            _project.InvFilterSettings = Settings;
            _project.Commit();
            BusinessAccess.EventModel.TriggerInvertersChanged();
            base.OnDialogConfirmed();
        }
    }
}

/*
 * Dialog model that shows one inverter type. The constructor stores the adapter through the
 * InverterInfo property, which raises a change notification, and then sets the dialog title from a
 * translated resource key.
 */
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.Commands;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Dialogs
{
    public class InverterInfoDialog : DialogModel
    {
        private InverterTypePresentationAdapter inverterInfo;

        public InverterTypePresentationAdapter InverterInfo
        {
            get { return inverterInfo; }
            set
            {
                // The field is assigned before the notification is raised, so listeners that read
                // InverterInfo during the event see the new adapter.
                inverterInfo = value;
                base.OnPropertyChanged(() => InverterInfo);
            }
        }

        /// <summary>
        /// Initializes a new instance of the InverterInfoDialog class.
        /// </summary>
        public InverterInfoDialog(InverterTypePresentationAdapter inverterInfo)
        {
            InverterInfo = inverterInfo;
            this.Title = Translator.TranslateString("dlgWRInfoText");
        }
    }
}

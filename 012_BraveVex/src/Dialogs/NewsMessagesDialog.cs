/*
 * Parses a XAML string into a FlowDocument that becomes the dialog's content, with a translated
 * title. Links in the document open through the OpenWebLink command, which starts a process for
 * the link. A bound flag lets the user opt out. When the dialog closes with the flag set, the
 * current program version is saved as the message version to skip.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.Commands;

namespace BraveVex.Dialogs
{
    public class NewsMessagesDialog : DialogModel<FlowDocument>
    {
        /// <summary>
        /// XamlReader.Parse throws on malformed markup, and the cast throws if the root element is
        /// not a FlowDocument.
        /// </summary>
        public NewsMessagesDialog(string flowDocumentString) : base((FlowDocument) XamlReader.Parse(flowDocumentString))
        {
            Title = Translator.TranslateString("dlgUpdateInfoText");
        }

        private bool deactivateMessage;

        public bool DeactivateMessage
        {
            get { return deactivateMessage; }
            set
            {
                deactivateMessage = value;
                OnPropertyChanged(() => DeactivateMessage);
            }
        }

        protected override void SetCommands(ICommandHandler commandHandler)
        {
            base.SetCommands(commandHandler);
            commandHandler.Register<string>(HelpCommands.OpenWebLink, link => Process.Start(link));
        }

        protected override void OnDialogClosed()
        {
            if (DeactivateMessage)
            {
                // The settings are committed before they are saved, and base closing runs only
                // afterwards.
                var userSettings = BusinessAccess.UserSettingsFacade.GetUserSetting();
                userSettings.SkipMessageVersion = Tools.GetProgramVersion();
                userSettings.Commit();
                BusinessAccess.UserSettingsFacade.SaveUserSetting(userSettings);
            }

            base.OnDialogClosed();
        }
    }
}

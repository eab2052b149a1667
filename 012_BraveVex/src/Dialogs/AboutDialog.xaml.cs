/*
 * Gathers what an About dialog shows: the version of the application assembly, the database
 * version stored in the global settings, and today's date, along with a translated window title.
 */
namespace BraveVex.Dialogs
{
    using System;
    using System.Windows;
    using RENMENO.EvbeZa.PresentationAdapter.Facades;

    public class AboutDialog : DialogModel
    {
        public Version Version { get; private set; }

        public Version DbVersion { get; private set; }

        public String Date { get; private set; }

        public AboutDialog()
        {
            IGlobalSettingsFacade facade = BusinessAccess.GlobalSettingsFacade;
            this.Version = Application.ResourceAssembly.GetName().Version;
            this.DbVersion = facade.GetGlobalSetting().DatabaseVersion;
            // The date is read when the dialog is created, so it is the current date and not a
            // build date.
            this.Date = DateTime.Now.ToShortDateString();

            this.Title = Translator.TranslateString("dlgHelpInfoText");
        }
    }
}

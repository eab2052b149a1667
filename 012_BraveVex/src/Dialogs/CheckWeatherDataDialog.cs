/*
 * Dialog model for checking imported weather data, wrapping a WeatherDataPresentationAdapter. The
 * constructor sets a translated title. SetCommands binds the Help command to ShowHelp and then
 * lets the base class register its own commands.
 */
using System;
using System.Windows.Input;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using RENMENO.EvbeZa.Common;
using System.Diagnostics;
using System.IO;

namespace BraveVex.Dialogs
{
    public class CheckWeatherDataDialog : DialogModel<WeatherDataPresentationAdapter>
    {
        public CheckWeatherDataDialog(WeatherDataPresentationAdapter weatherData)
            : base(weatherData)
        {
            Title = Translator.TranslateString("dlgOrtNeueDatenText");
        }

        protected override void SetCommands(ICommandHandler commandHandler)
        {
            commandHandler.Register(ApplicationCommands.Help, ShowHelp);
            base.SetCommands(commandHandler);
        }

        public void ShowHelp()
        {
            // The file name carries the current UI language's two-letter code, for example "de"
            // gives help-import-weather_de.pdf, looked up in the documentation folder.
            string helpCatalogFilename = String.Format("help-import-weather_{0}.pdf", Translator.CurrentLanguage.TwoLetterISOLanguageName);
            string helpFilename = Path.Combine(Tools.GetDocumentationPath(), helpCatalogFilename);

            try
            {
                // The PDF is opened through the shell, so the system's handler for that file type
                // shows it.
                Process.Start(helpFilename);
            }
            catch
            {
                // Any failure, such as a missing file or no registered viewer, is reported as a
                // translated error message and never rethrown.
                BusinessAccess.MessageDispatcher.TriggerErrorMessage((TranslationKey)"FehlerTxt20", false);
            }
        }
    }
}

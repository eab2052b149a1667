/*
 * Exposes translated UI labels as bindable properties, each fetched from the translation manager
 * every time it is read, so nothing is cached. One shared object is created lazily through
 * Instance. On construction it records the names of the type's public properties by reflection and
 * subscribes to the manager's LanguageChanged event; on a language change it raises
 * PropertyChanged for every recorded name, so bound controls re-read all labels in the new
 * language.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Internationalization;
using System.Reflection;

namespace BraveVex.Translations
{
    public class LabelProvider : INotifyPropertyChanged
    {
#region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

#endregion

        public static LabelProvider Instance
        {
            get { return _labelProvider.Value; }
        }

        public LabelProvider()
        {
            properties = new HashSet<string>();
            // GetProperties without flags returns public instance and static properties, so
            // Instance is in the set too and gets a notification like the labels.
            typeof(LabelProvider).GetProperties().Select(x=>x.Name).Iter(x=>properties.Add(x)); 
            translator = TranslationManager.Instance;
            translator.LanguageChanged += OnTranslatorLanguageChanged;
        }

        void OnTranslatorLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            // Without subscribers nothing is raised; with subscribers, one event is raised per
            // recorded property name.
            if (PropertyChanged != null)
            {
                properties.AsEnumerable().Iter(x => PropertyChanged(this, new PropertyChangedEventArgs(x)));
            }
        }

        string TranslationWithParenthesis(string outer, string inner)
        {
            string suffix = " (" + translator.TranslateString(inner) + ")";
            return translator.TranslateFormatted(outer, suffix);
        }

        public string MaxDcPowerNoSelection
        {
            // Formats the key with an empty argument, so any placeholder in the translated text is
            // left blank, and then appends a colon.
            get { return translator.TranslateFormatted("systemTxt9", string.Empty) + ":"; }
        }

        public string ChecklistMaxDcPowerNoSelection
        {
            get { return translator.TranslateFormatted("CheckList3Text", string.Empty) + ":"; }
        }

        public string IInvDcMaxNoSelection
        {
            get { return translator.TranslateFormatted("CheckList17Text", string.Empty) + ":"; }
        }

        public string IInvDcScMaxNoSelection
        {
            get { return translator.TranslateFormatted("CheckList26Text", string.Empty) + ":"; }
        }

        public string DialogCloseButtonText
        {
            // Plain keys use TranslateString because the text has no placeholder to fill.
            get { return translator.TranslateString("btnEndeText"); }
        }

        public string DialogInverterInfoSheetTitleText
        {
            get { return translator.TranslateString("dlgWRInfoText"); }
        }

        public string ProgrammUebersichtText
        {
            get { return translator.TranslateString("lblProgrammUebersichtText"); }
        }

        public string ProgrammPerformanceText
        {
            get { return translator.TranslateString("lblProgrammPerformanceText"); }
        }

        public string ProgrammHilfeText
        {
            get { return translator.TranslateString("lblProgrammHilfeText"); }
        }

        #region fields

        /// <summary>
        /// Lazy with its default mode builds the instance once, even if Instance is first read from
        /// several threads at the same time.
        /// </summary>
        static Lazy<LabelProvider> _labelProvider = new Lazy<LabelProvider>(() => new LabelProvider());
        HashSet<string> properties;
        ITranslationManager translator;

        #endregion
    }
}

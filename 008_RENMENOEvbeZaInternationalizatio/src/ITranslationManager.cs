/*
 * Front end used by callers: it holds a swappable translation provider, object translators and the
 * current language, translates keys, formatted keys and objects, and raises LanguageChanged when
 * the language switches.
 */
namespace RENMENO.EvbeZa.Internationalization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public interface ITranslationManager
    {
        void AddObjectTranslator(IObjectTranslator objectTranslator);

        CultureInfo CurrentLanguage { get; set; }

        event EventHandler<LanguageChangedEventArgs> LanguageChanged;

        IList<CultureInfo> Languages { get; }

        string TranslateFormatted(string key, params object[] args);

        string TranslateObject(object toTranslate);

        string TranslateString(string key);

        ITranslationProvider TranslationProvider { get; set; }
    }
}

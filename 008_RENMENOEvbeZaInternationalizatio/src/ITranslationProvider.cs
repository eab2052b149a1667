/*
 * Source of translated strings for one current culture, which ChangeLanguage switches among the
 * listed Languages.
 */
namespace RENMENO.EvbeZa.Internationalization
{
    using System.Collections.Generic;
    using System.Globalization;

    public interface ITranslationProvider
    {
        string TranslateString(string resourceKey);

        CultureInfo CurrentCulture { get; }

        void ChangeLanguage(CultureInfo cultureInfo);

        IList<CultureInfo> Languages { get; }
    }
}

/*
 * Produces a localized string by translating a stored key through the shared TranslationManager
 * and placing the result into a stored format string.
 */
using RENMENO.EvbeZa.Internationalization;

namespace BraveVex.Translations
{
    public class FormattedTranslationData : AbstractTranslationData
    {
        private string _key;
        private string _format;

        public FormattedTranslationData(string key, string format)
            : base()
        {
            this._key = key;
            this._format = format;
        }

        public override string Value
        {
            get
            {
                // Translation runs on every read, so the current language is used without
                // rebuilding this object.
                string translatedString = TranslationManager.Instance.TranslateString(_key);
                // The translation fills placeholder {0}; for example format "[{0}]" with
                // translation "Yes" gives "[Yes]".
                return string.Format(_format, translatedString);
            }
        }
    }

}

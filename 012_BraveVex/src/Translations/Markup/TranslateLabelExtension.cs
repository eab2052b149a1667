/*
 * Markup extension for label translations: the text is formatted as "{0}:", or "{0}:*" when
 * IsRequired is set, and the identifier gets a ";Required" suffix so required and plain labels for
 * the same key get different identifiers.
 */
using System.Windows.Markup;

namespace BraveVex.Translations.Markup
{
    public class TranslateLabelExtension : AbstractTranslationExtension
    {
        private bool _isRequired;

        public bool IsRequired
        {
            get { return _isRequired; }
            set { _isRequired = value; }
        }

        public TranslateLabelExtension(string key)
            : base(key) { }

        protected override string GetIdentifier()
        {
            string identifier = Key;

            if (IsRequired)
                identifier += ";Required";

            return identifier;
        }

        protected override ITranslationData GetTranslationData()
        {
            string content = this._isRequired ? "{0}:*" : "{0}:";
            return new FormattedTranslationData(Key, content);
        }
    }
}

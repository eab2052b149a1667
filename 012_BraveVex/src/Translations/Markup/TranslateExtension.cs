/*
 * Supplies a translation key and a format string that defaults to "{0}", and builds formatted
 * translation data from both.
 */
using System.Xaml;

namespace BraveVex.Translations.Markup
{
  /// <summary>
  /// Markup extension for simple translation expressions.
  /// </summary>
  public class TranslateExtension : AbstractTranslationExtension
  {
    public string StringFormat { get { return _format; } set { _format = value; } }

    string _format = "{0}";

    public TranslateExtension(string key)
      : base(key)
    {
    }

    protected override string GetIdentifier()
    {
      string translatedObjectKey = Key;
      if (!string.IsNullOrEmpty(StringFormat))
      {
        // Appending the format keeps identifiers distinct for one key used with different formats,
        // e.g. Key "A" with "{0} m" gives "A;{0} m".
        translatedObjectKey += ";" + StringFormat;
      }

      return translatedObjectKey;
    }

    protected override ITranslationData GetTranslationData()
    {
      return new FormattedTranslationData(Key, _format);
    }
  }
}

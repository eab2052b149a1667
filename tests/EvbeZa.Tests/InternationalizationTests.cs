/*
 * Checks the key-value translation provider: which languages it lists, lookup of keys per culture,
 * the marking of unknown keys, the fallback from a regional culture to its language and from an
 * unsupported one to German, and placeholder formatting through the TranslationManager singleton.
 */
using System.Globalization;
using System.Linq;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.Internationalization.KeyValuePairTranslationProvider;
using Xunit;

namespace EvbeZa.Tests
{
    public class InternationalizationTests
    {
        [Fact]
        public void ProviderListsAndLoadsGermanAndEnglish()
        {
            var provider = new KeyValuePairTranslationProvider();
            Assert.Equal(new[] { "de", "en" }, provider.Languages.Select(x => x.Name).OrderBy(x => x));

            provider.ChangeLanguage(new CultureInfo("de"));
            Assert.Equal("Schließen", provider.TranslateString("btnEndeText"));
            provider.ChangeLanguage(new CultureInfo("en"));
            Assert.Equal("Close", provider.TranslateString("btnEndeText"));
            // An unknown key is returned wrapped in exclamation marks.
            Assert.Equal("!noSuchKey!", provider.TranslateString("noSuchKey"));
        }

        [Fact]
        public void CultureFallsBackToLanguageThenGerman()
        {
            // The regional culture "en-US" is narrowed to "en".
            var provider = new KeyValuePairTranslationProvider(new CultureInfo("en-US"));
            Assert.Equal("en", provider.CurrentCulture.Name);

            provider.ChangeLanguage(new CultureInfo("fr"));
            // French is not offered, so the provider switches to German.
            Assert.Equal("de", provider.CurrentCulture.Name);
            // The result carries no exclamation marks, so the key exists in the German set.
            Assert.Equal("unbekannt", provider.TranslateString("unbekannt"));
        }

        [Fact]
        public void FormattedKeyFillsPlaceholders()
        {
            var manager = TranslationManager.Instance;
            var previous = manager.TranslationProvider;
            try
            {
                manager.TranslationProvider = new KeyValuePairTranslationProvider(new CultureInfo("en"));
                Assert.Equal("Updating file 2 of 5 …", manager.TranslateFormatted("lblUpdateStatus3Text", 2, 5));
                Assert.Equal("Copy of Roof A", manager.TranslateFormatted("lblModKopieVonText", "Roof A"));
            }
            finally
            {
                // The singleton's previous provider is restored so that other tests are not
                // affected by the swap.
                manager.TranslationProvider = previous;
            }
        }
    }
}

/*
 * Process-wide translation facade created lazily through Instance. It starts on the null provider,
 * forwards key lookups to whichever provider is assigned, and tries registered object translators
 * in order. Setting CurrentLanguage asks the provider to switch, copies the culture it settled on
 * to the current thread's UI culture and notifies LanguageChanged subscribers with the new and old
 * cultures.
 */
namespace RENMENO.EvbeZa.Internationalization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;

    public class TranslationManager : ITranslationManager
    {
        public event EventHandler<LanguageChangedEventArgs> LanguageChanged;
        
        public ITranslationProvider TranslationProvider { get; set; }

        private List<IObjectTranslator> objectTranslators =
            new List<IObjectTranslator>();

        private TranslationManager()
        {
            // Starting with the null provider makes lookups return [key] until a real provider is
            // assigned.
            this.TranslationProvider = NullTranslationProvider.Instance;
        }

        public CultureInfo CurrentLanguage 
        { 
            get
            { 
                return this.TranslationProvider.CurrentCulture;
            }
            set
            {
                this.SetLanguage(value);
            }
        }

        private void SetLanguage(CultureInfo language)
        {
            // CultureInfo does not overload !=, so this compares references and an equal but
            // distinct instance still triggers a switch.
            if (language != this.TranslationProvider.CurrentCulture)
            {
                var oldCulture = this.TranslationProvider.CurrentCulture;

                if (this.TranslationProvider != null)
                {
                    this.TranslationProvider.ChangeLanguage(language);
                }

                // Read back from the provider, which may have fallen back to another culture than
                // the one requested.
                if (this.CurrentLanguage != null)
                {
                    Thread.CurrentThread.CurrentUICulture = this.CurrentLanguage;
                }
                this.OnLanguageChanged(this.CurrentLanguage, oldCulture);
            }
        }

        public IList<CultureInfo> Languages
        {
            get
            {
                if(this.TranslationProvider != null)
                {
                    // The null provider still gets here and its Languages getter throws
                    // NotSupportedException.
                    return this.TranslationProvider.Languages;
                }
               
                return new List<CultureInfo>();
            }
        }

        public static ITranslationManager Instance
        {
            get { return _translationManager.Value; }
        }

        private void OnLanguageChanged(CultureInfo newInfo, CultureInfo oldInfo)
        {
            if (this.LanguageChanged != null)
            {
                var args = new LanguageChangedEventArgs(newInfo, oldInfo);
                this.LanguageChanged(this, args);
            }
        }

        public void AddObjectTranslator(IObjectTranslator objectTranslator)
        {
            this.objectTranslators.Add(objectTranslator);
        }

        /// <summary>
        /// A blank key joins the arguments, e.g. (1, "a") gives "1, a"; otherwise the translated
        /// text is the format string.
        /// </summary>
        public string TranslateFormatted(string key, params object[] args)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                if (args != null && args.Length > 0)
                {
                    return string.Join(", ", args);
                }

                return string.Empty;
            }
            else
            {
                return string.Format(this.TranslateString(key), args);
            }
        }

        public string TranslateString(string key)
        {
            if (this.TranslationProvider != null)
            {
                // Blank keys never reach the provider.
                if (string.IsNullOrWhiteSpace(key))
                {
                    return string.Empty;
                }

                return this.TranslationProvider.TranslateString(key);
            }
            else
            {
                return "*** no TranslationProvider ***";
            }
        }

        public string TranslateObject(object toTranslate)
        {
            var translator =
                this.objectTranslators
                    .FirstOrDefault(x => x.CanTranslate(toTranslate));

            if (translator == null)
            {
                return string.Format(
                    "No ObjectTranslator found for {0}",
                    toTranslate);
            }

            // Passes this manager so the translator can look up keys itself.
            return translator.TranslateObject(toTranslate, this);
        }

        /// <summary>
        /// Lazy creates the single instance on first Instance access, thread-safe by default.
        /// </summary>
        private static Lazy<ITranslationManager> _translationManager =
            new Lazy<ITranslationManager>(() => new TranslationManager());
    }
}

/*
 * Do-nothing provider shared as one instance: it has no culture, ignores language changes, returns
 * every key in square brackets, e.g. Save gives [Save], and throws NotSupportedException when
 * Languages is read.
 */
namespace RENMENO.EvbeZa.Internationalization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public class NullTranslationProvider : ITranslationProvider
    {
        private static readonly ITranslationProvider instance =
            new NullTranslationProvider();

        public static ITranslationProvider Instance
        {
            get
            {
                return NullTranslationProvider.instance;
            }
        }

        /// <summary>
        /// Private so Instance is the only object.
        /// </summary>
        private NullTranslationProvider()
        {
        }

        public CultureInfo CurrentCulture
        {
            get
            {
                return null;
            }
        }

        public string TranslateString(string resourceKey) 
        {
            return string.Format("[{0}]", resourceKey);
        }

        public void ChangeLanguage(CultureInfo cultureInfo)
        {
        }

        public IList<CultureInfo> Languages
        {
            get
            {
                throw new NotSupportedException();
            }
        }
    }
}

/*
 * Chooses between a German-specific and an international text: any culture whose two-letter code
 * is de, such as de-AT, gets the national one; null or other cultures get the international.
 */
namespace RENMENO.EvbeZa.Internationalization
{
    using System;
    using System.Globalization;

    public static class TranslationTools
    {
        public static string GetNationalGermanTranslation(
            CultureInfo cultureInfo, 
            string nationalTranslation,
            string internationalTranslation)
        {
            if (cultureInfo != null
                && cultureInfo.TwoLetterISOLanguageName.ToLower().Equals("de"))
            {
                return nationalTranslation;
            }

            return internationalTranslation;
        }
    }

}

/*
 * Pairs a translation key with format arguments; a plain string converts implicitly into a key
 * whose Parameters array is empty.
 */
namespace RENMENO.EvbeZa.Internationalization
{
    using System;

    public class TranslationKey
    {
        public string Key { get; private set; }

        public object[] Parameters { get; private set; }

        public TranslationKey(String key, params object[] parameters)
        {
            this.Key = key;
            this.Parameters = parameters;
        }

        public static implicit operator TranslationKey(string s)
        {
            return new TranslationKey(s);
        }
    }
}

/*
 * Carries the culture after and before a language switch, both fixed when the arguments are
 * constructed; either may be null.
 */
namespace RENMENO.EvbeZa.Internationalization
{
    using System;
    using System.Globalization;

    public class LanguageChangedEventArgs : EventArgs
    {
        public CultureInfo NewCultureInfo { get; private set; }

        public CultureInfo OldCultureInfo { get; private set; }

        public LanguageChangedEventArgs(CultureInfo newCultureInfo, CultureInfo oldCultureInfo)
        {
            this.NewCultureInfo = newCultureInfo;
            this.OldCultureInfo = oldCultureInfo;
        }
    }
}

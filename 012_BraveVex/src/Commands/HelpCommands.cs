/*
 * Declares the help-related routed UI commands as shared static instances. Each gets a display
 * text, a qualified name and this class as its owner type, so bindings and command handlers
 * elsewhere refer to the same objects. All of them are created once, in the static constructor.
 */
using System.Windows.Input;

namespace BraveVex.Commands
{
#pragma warning disable 1591
    public static class HelpCommands
    {
        public static RoutedUICommand OpenWebLink { get; set; }
        public static RoutedUICommand ShowLicense { get; set; }
        public static RoutedUICommand ShowManual { get; set; }
        public static RoutedUICommand About { get; set; }
        public static RoutedUICommand RENMENOOnline { get; set; }
        public static RoutedUICommand PowerGridInfo { get; set; }

        /// <summary>
        /// The static constructor runs before the first access to any of these properties, so a
        /// getter returns null only if a caller has replaced its value through the public setter.
        /// </summary>
        static HelpCommands()
        {
            // Unlike the other commands, this one uses its bare name as display text rather than a
            // caption.
            OpenWebLink = new RoutedUICommand("OpenWebLink", "HelpCommands.OpenWebLink", typeof (HelpCommands));

            ShowLicense = new RoutedUICommand("Nutzungsbestimmungen", "HelpCommands.ShowLicense",
                                              typeof (HelpCommands));
            ShowManual = new RoutedUICommand("Dokumentation", "HelpCommands.ShowManual", typeof (HelpCommands));
            About = new RoutedUICommand("Über Sunny Design", "HelpCommands.About", typeof (HelpCommands));
            RENMENOOnline = new RoutedUICommand("RENMENO online", "HelpCommands.RENMENOOnline", typeof(HelpCommands));
            // PowerGridInfo shares its display text with RENMENOOnline, so the two can only be
            // told apart by name.
            PowerGridInfo = new RoutedUICommand("RENMENO online", "HelpCommands.PowerGridInfo", typeof(HelpCommands));
        }
    }

#pragma warning restore 1591
}

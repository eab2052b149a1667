/*
 * Defines twelve routed UI commands for the module type dialogs. Each is created once in the
 * static constructor through one naming helper, so XAML bindings and command handlers share the
 * same instances.
 */
using System.Windows.Input;

namespace BraveVex.Commands
{
    /// <summary>
    /// Routed commands of the module type dialogs (search, manage, favourites).
    /// </summary>
    public static class ModuleCommands
    {
        public static RoutedUICommand Search { get; private set; }
        public static RoutedUICommand ClearSearch { get; private set; }
        public static RoutedUICommand NewModuleItem { get; private set; }
        public static RoutedUICommand ChangeModuleItem { get; private set; }
        public static RoutedUICommand CopyModuleItem { get; private set; }
        public static RoutedUICommand DeleteModuleItem { get; private set; }
        public static RoutedUICommand DeleteManufacturerItem { get; private set; }
        public static RoutedUICommand FavModuleItem { get; private set; }
        public static RoutedUICommand MoveFavoriteUp { get; private set; }
        public static RoutedUICommand MoveFavoriteDown { get; private set; }
        public static RoutedUICommand UnfavoriteModuleType { get; private set; }
        public static RoutedUICommand ToggleFavoriteModuleType { get; private set; }

        /// <summary>
        /// Runs once before any member is first read, so every property is set before a binding
        /// uses it. No shown code assigns them again, and the setters are private.
        /// </summary>
        static ModuleCommands()
        {
            Search = Create("Search");
            ClearSearch = Create("ClearSearch");
            NewModuleItem = Create("NewModuleItem");
            ChangeModuleItem = Create("ChangeModuleItem");
            CopyModuleItem = Create("CopyModuleItem");
            DeleteModuleItem = Create("DeleteModuleItem");
            DeleteManufacturerItem = Create("DeleteManufacturerItem");
            FavModuleItem = Create("FavModuleItem");
            MoveFavoriteUp = Create("MoveFavoriteUp");
            MoveFavoriteDown = Create("MoveFavoriteDown");
            UnfavoriteModuleType = Create("UnfavoriteModuleType");
            ToggleFavoriteModuleType = Create("ToggleFavoriteModuleType");
        }

        /// <summary>
        /// The text is the bare name and the name gets a prefix. For example, "Search" gives text
        /// "Search" and name "ModuleCommands.Search", owned by this class.
        /// </summary>
        private static RoutedUICommand Create(string name)
        {
            return new RoutedUICommand(name, "ModuleCommands." + name, typeof(ModuleCommands));
        }
    }
}

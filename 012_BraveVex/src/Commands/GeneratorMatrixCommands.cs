/*
 * Defines the routed commands of the generator matrix dialog as static properties, each created
 * once in the static constructor with this class as owner type. Elements execute or bind to these
 * shared instances; GeneratorMatrixDialog, for example, executes Initialize once after it has
 * loaded. For each RoutedUICommand, the first string is the German text shown to the user and the
 * second is the command name.
 */
using System.Windows.Input;

namespace BraveVex.Commands
{
	public static class GeneratorMatrixCommands
	{
		static GeneratorMatrixCommands()
		{
			// Initialize is the only plain RoutedCommand here, so it has no Text. It is executed
			// from code, as in GeneratorMatrixDialog's Loaded handler.
			Initialize = new RoutedCommand("GeneratorMatrixCommands.Initialize", typeof(GeneratorMatrixCommands));
			InitialPage = new RoutedUICommand("Startseite", "GeneratorMatrixCommands.InitialPage", typeof(GeneratorMatrixCommands));
			NextPage = new RoutedUICommand("nächste Seite", "GeneratorMatrixCommands.NextPage", typeof(GeneratorMatrixCommands));
			PreviousPage = new RoutedUICommand("vorherige Seite", "GeneratorMatrixCommands.PreviousPage", typeof(GeneratorMatrixCommands));
			FirstPage = new RoutedUICommand("erste Seite", "GeneratorMatrixCommands.FirstPage", typeof(GeneratorMatrixCommands));
			JumpTo = new RoutedUICommand("springe zu", "GeneratorMatrixCommands.JumpTo", typeof(GeneratorMatrixCommands));
			AddSubinstallaton = new RoutedUICommand("Hinzufügen", "GeneratorMatrixCommands.AddSubinstallaton", typeof(GeneratorMatrixCommands));
			Undo = new RoutedUICommand("Undo", "GeneratorMatrixCommands.Undo", typeof(GeneratorMatrixCommands));
			FilterSettings = new RoutedUICommand("Filter", "GeneratorMatrixCommands.FilterSettings", typeof(GeneratorMatrixCommands));
			Close = new RoutedUICommand("Close", "GeneratorMatrixCommands.Close", typeof(GeneratorMatrixCommands));
			Help = new RoutedUICommand("Hilfe", "GeneratorMatrixCommands.Help", typeof(GeneratorMatrixCommands));
			Print = new RoutedUICommand("Drucken", "GeneratorMatrixCommands.Print", typeof(GeneratorMatrixCommands));
			// The command name is GeneratorMatrixCommands.Apply rather than ApplySubproject, so
			// anything that looks this command up by Name must use that string.
			ApplySubproject = new RoutedUICommand("Übernehmen", "GeneratorMatrixCommands.Apply", typeof(GeneratorMatrixCommands));
			CompareLayouts = new RoutedUICommand("Auslegungen vergleichen", "GeneratorMatrixCommands.CompareLayouts", typeof(GeneratorMatrixCommands));
			ToggleLayoutSelection = new RoutedUICommand("Auslegung auswählen", "GeneratorMatrixCommands.ToggleLayoutSelection", typeof(GeneratorMatrixCommands));
		}

		/// <summary>
		/// The first twelve properties have public setters, so any code may replace an instance,
		/// and elements that already hold the previous instance keep executing it. The last three
		/// can only be set inside this class.
		/// </summary>
		public static RoutedCommand Initialize { get; set; }
		public static RoutedUICommand InitialPage { get; set; }
		public static RoutedUICommand NextPage { get; set; }
		public static RoutedUICommand PreviousPage { get; set; }
		public static RoutedUICommand FirstPage { get; set; }
		public static RoutedUICommand JumpTo { get; set; }
		public static RoutedUICommand AddSubinstallaton { get; set; }
		public static RoutedUICommand Undo { get; set; }
		public static RoutedUICommand FilterSettings { get; set; }
		public static RoutedUICommand Close { get; set; }
		public static RoutedUICommand Help { get; set; }
		public static RoutedUICommand Print { get; set; }
		public static RoutedUICommand ApplySubproject { get; private set; }
		public static RoutedUICommand CompareLayouts { get; private set; }
		public static RoutedUICommand ToggleLayoutSelection { get; private set; }
	}
}

/*
 * Holds the routed commands for subproject editing as static properties, each created once in the
 * static constructor. Each command pairs a display text with a command name. Several names carry
 * the prefix ProjectCommands rather than SubprojectCommands, and two names have no prefix at all,
 * so any lookup by Name must use the exact strings given here.
 */
using System.Windows.Input;

namespace BraveVex.Commands
{
	public static class SubprojectCommands
	{
		#region Constructors
		static SubprojectCommands()
		{
			AddGenerator = new RoutedUICommand(
					"Generator hinzufügen",
					"ProjectCommands.AddGeneratorItem",
					typeof(SubprojectCommands));

			DeleteGenerator = new RoutedUICommand(
					"delete",
					"SubprojectCommands.DeleteGenerator",
					typeof(SubprojectCommands));

			AddSubinstallation = new RoutedUICommand(
					"Teilanlage hinzufügen",
					"ProjectCommands.AddSubinstallation",
					typeof(SubprojectCommands));

			DeleteSubinstallation = new RoutedUICommand(
					"Teilanlage löschen",
					"ProjectCommands.DeleteSubinstallation",
					typeof(SubprojectCommands));

			// CloneVirtual and Compare take ProjectCommands as owner type, not this class. They
			// are the only commands here with private setters, so no code outside this class can
			// replace them.
			CloneVirtual = new RoutedUICommand(
					"Auslegung in Vergleichsliste übernehmen",
					"CloneSubprojectVirtual",
					typeof(ProjectCommands));

			Compare = new RoutedUICommand(
					"Konfiguration vergleichen",
					"CompareSubproject",
					typeof(ProjectCommands));

			Rename = new RoutedUICommand(
					"Umbenennen",
					"ProjectCommands.RenameSubProjectItem",
					typeof(SubprojectCommands));

			AddSubinstallationToSubproject = new RoutedUICommand(
					"add subinstallation",
					"ProjectCommands.AddSubinstallationToSubproject",
					typeof(SubprojectCommands));

			ShowModulesMatrix = new RoutedUICommand(
					"show mxMatrix",
					"SubprojectCommands.ShowModulesMatrix",
					typeof(SubprojectCommands));

			PerformAutomaticLayout = new RoutedUICommand(
					"autoLayout",
					"SubprojectCommands.PerformAutomaticLayout",
					typeof(SubprojectCommands));
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Public setters let any code replace these instances, and elements that already hold the
		/// previous instance keep it.
		/// </summary>
		public static RoutedUICommand AddGenerator { get; set; }
		public static RoutedUICommand DeleteGenerator { get; set; }
		public static RoutedUICommand AddSubinstallation { get; set; }
		public static RoutedUICommand DeleteSubinstallation { get; set; }
		public static RoutedUICommand CloneVirtual { get; private set; }
		public static RoutedUICommand Compare { get; private set; }
		public static RoutedUICommand Rename { get; set; }
		public static RoutedUICommand AddSubinstallationToSubproject { get; set; }
		public static RoutedUICommand ShowModulesMatrix { get; set; }
		public static RoutedUICommand PerformAutomaticLayout { get; set; }
		#endregion Properties
	}
}

using System;
using System.Linq;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.QuickYieldPrognosis;

namespace RENMENO.EvbeZa.Domain.DesignProposition
{
	/// <summary>
	/// A data container that stores all relevant information about a certain design configuration
	/// possible for a sub installation.
	/// </summary>
	public class SubinstallationConfig : ICloneable
	{
		/// <summary>
		/// Gets or sets the type of the inverter.
		/// </summary>
		/// <value>The type of the inverter.</value>
		public InverterType InverterType { get; set; }

		/// <summary>
		/// Gets or sets the inverter count.
		/// </summary>
		/// <value>The inverter count.</value>
		public int InverterCount { get; set; }

		/// <summary>
		/// Gets or sets the subgenerator configurations.
		/// </summary>
		/// <value>The subgenerator configurations.</value>
		public SubgeneratorConfig[] SubgeneratorConfigurations { get; set; }

		/// <summary>
		/// Gets or sets the QYP result.
		/// </summary>
		/// <value>The QYP result.</value>
		public QYPResult QypResult { get; set; }

		/// <summary>
		/// Returns the number of modules required for this subinstallation configuration.
		/// </summary>
		public int ModulesCount
		{
			// Modules of one inverter times the inverter count. Subgenerators of 10 and 12 modules
			// with 3 inverters give 66. Throws if SubgeneratorConfigurations is null.
			get { return this.SubgeneratorConfigurations.Sum(x => x.ModulesCount) * InverterCount; }
		}

		/// <summary>
		/// Gets or sets the nominal power ratio.
		/// </summary>
		/// <value>The nominal power ratio.</value>
		public double NominalPowerRatio { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [causes invalid imbalance load].
		/// </summary>
		/// <value>
		///   <c>true</c> if [causes invalid imbalance load]; otherwise, <c>false</c>.
		/// </value>
		public bool CausesInvalidImbalanceLoad { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is without transformer and module needs grounding.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is without transformer and module needs grounding; otherwise, <c>false</c>.
		/// </value>
		public bool IsWithoutTransformerAndModuleNeedsGrounding { get; set; }

		/// <summary>
		/// Gets a value indicating whether this configuration is a so-called 'wildcat configuration'
		/// requiring special attention.
		/// </summary>
		public bool IsWildcatConfiguration
		{
			// Derived from the two flags; it has no setter and changes whenever either flag does.
			get { return CausesInvalidImbalanceLoad || IsWithoutTransformerAndModuleNeedsGrounding; }
		}

		/// <summary>
		/// Gets or sets the ranking.
		/// </summary>
		/// <value>The ranking.</value>
		public double Ranking { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is efficient.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is efficient; otherwise, <c>false</c>.
		/// </value>
		public bool IsEfficient { get; set; }

		/// <summary>
		/// Creates a new subinstallation config object as a copy of this one, all pointers
		/// will remain the same and no deep copy will be created.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// Shallow copy: the subgenerator array, the inverter type and the QYP result are
			// shared, so changing an array element also changes the original.
			var result = new SubinstallationConfig
			             {
			             	InverterType = InverterType,
			             	InverterCount = InverterCount,
			             	QypResult = QypResult,
			             	SubgeneratorConfigurations = SubgeneratorConfigurations,
			             	CausesInvalidImbalanceLoad = CausesInvalidImbalanceLoad,
			             	IsEfficient = IsEfficient,
			             	NominalPowerRatio = NominalPowerRatio,
			             	IsWithoutTransformerAndModuleNeedsGrounding = IsWithoutTransformerAndModuleNeedsGrounding,
			             	Ranking = Ranking
			             };
			return result;
		}

		/// <summary>
		/// Gets the clone.
		/// </summary>
		/// <returns></returns>
		public SubinstallationConfig GetClone()
		{
			// Typed wrapper around Clone, with the same shallow copy.
			return (SubinstallationConfig) Clone();
		}
	}
}

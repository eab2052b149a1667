using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix
{
		/// <summary>
		/// Builds columns of a generator matrix. These columns can be configured
		/// via the <see cref="IMatrixConfiguration"/> property.
		/// </summary>
		public class MatrixColumnBuilder
		{
				/// <summary>
				/// Delegate that returns inverters. Implementing this delegate ensures
				/// both, better testability of the class (no static dependencies) and
				/// caching of loaded inverters (to speed things up).
				/// </summary>
				private Func<IEnumerable<InverterType>> fnGetInverters;

				/// <summary>
				/// Configuration for calculating the subinstallation.
				/// </summary>
				private ConfigurationBuilder configurationsBuilder;

				/// <summary>
				/// Gets or sets an instance of IValuesProvider to be used for
				/// calculating the subinstallation.
				/// </summary>
				/// <value>
				/// The values provider.
				/// </value>
				private ValuesProvider valueProvider;

				/// <summary>
				/// Initializes a new instance of the <see cref="MatrixColumnBuilder"/> class.
				/// </summary>
				/// <param name="generator">The generator context for which matrix
				/// columns should be built.</param>
				/// <param name="fnGetInverters">The delegate to an inverters source.</param>
				/// <param name="config">The configuration to use for calculating the
				/// matrix columns.</param>
				public MatrixColumnBuilder(Generator generator, Func<IEnumerable<InverterType>> fnGetInverters, IMatrixConfigurationReadable config)
				{
						// initialize Qyp values for generator
						generator.Qyp.CalculatePrerequisites(config.QypIntervals);

						// let's create appropriate helper objects
						this.fnGetInverters = fnGetInverters;
						// Gathers generator, prognosis values and configuration so that the
						// builders share one source of values.
						valueProvider = new ValuesProvider
								{
										Generator = generator,
										GeneratorValues = generator.Qyp,
										Config = config
								};

						// get the index of the generator in its parent's collection...
						var genIndex = generator.Parent.Generators.IndexOf(generator);
						// ...and apply the DynamicSizeReductionFactors weighted by generator order index
						valueProvider.DynamicNomPowerMinimum = config.DynamicNomPowerMinimum.GetValue(genIndex == 0 ? 1 : 0, genIndex == 1 ? 1 : 0, genIndex == 2 ? 1 : 0) / 100;

						// The builder holds the values provider, so it must be created after
						// DynamicNomPowerMinimum is set.
						configurationsBuilder = new ConfigurationBuilder(valueProvider);
				}

				/// <summary>
				/// Clears any cached inverter data which were only available by querying
				/// an inverter source.
				/// </summary>
				public void ResetInverters()
				{
						// Only the configuration cache is cleared; the inverter delegate is
						// queried afresh for every column anyway.
						this.configurationsBuilder.ClearCache();
				}

				/// <summary>
				/// Gets the columns.
				/// </summary>
				/// <param name="fromModuleCount">The module count to start building from.</param>
				/// <param name="toModuleCount">The last module count to build a column for.</param>
				/// <returns>
				/// One matrix column for each module count from
				/// <paramref name="fromModuleCount"/> to <paramref name="toModuleCount"/>.
				/// </returns>
				public IList<IMatrixColumn> GetColumns(int fromModuleCount, int toModuleCount)
				{
						// Module counts start at one; a zero-module column has no meaning.
						if (fromModuleCount < 1)
						{
								throw new ArgumentException("May not be less than one", "fromModuleCount");
						}

						if (fromModuleCount > toModuleCount)
						{
								throw new InvalidOperationException("fromModuleCount > toModuleCount");
						}

						// Capacity equals the number of columns, for example 3 to 7 gives 5.
						var matrix = new List<IMatrixColumn>(toModuleCount - fromModuleCount + 1);

						for (int curModuleCount = fromModuleCount; curModuleCount <= toModuleCount; curModuleCount++)
						{
								matrix.Add(this.GetColumn(curModuleCount));
						}

						return matrix;
				}

				public IMatrixColumn GetColumn(int columnModules)
				{
						if (columnModules < 1)
						{
								throw new ArgumentException("May not be less than one", "columnModules");
						}

						var column = new MatrixColumn();

						// set global values
						column.ModuleCount = columnModules;
						// Column peak power is the header module power times the count, for
						// example 250 W times 20 gives 5000 W.
						column.PeakPower = this.valueProvider.ColumnHeadersPModMpp * columnModules;

						// pre-filter inverters
						var invertersSource = fnGetInverters.Invoke().ToList();
						// An empty source would leave nothing to filter or fall back to, so it
						// fails at once.
						if (invertersSource.Count == 0)
						{
								throw new NoInvertersFromSourceException();
						}

						// Filtering depends on the column's module count, so it runs for every
						// column.
						var inverters = PreFilterInverters(invertersSource, this.valueProvider, columnModules);

						// create subinstallations
						var afterInverterCalculation =
								inverters.Select(x => new { InvType = x, Config = this.configurationsBuilder.GetSubinstallationConfiguration(x, columnModules) })
								.Select(x => Tuple.Create(x.InvType, x.Config));

						// fill the column
						FillColumn(column, afterInverterCalculation);

						// figure out by how much the count of modules in the column may have been modified (for formatting purposes)
						// and adjust the cell data, so that clients can check if border formatting should be applied
						this.AdjustColumnInfoToRemainingGeneratorModules(column, this.valueProvider.Generator.ModulesLeft ?? 0, columnModules);

						// specifically bring in line the boolean flags "IsEffecient" of column elements (subinstallations)
						if (column.Elements.Count == 1)
						{
							// A single element is marked efficient without comparing rankings.
							column.Elements[0].Configuration.IsEfficient = true;
						} else if (column.Elements.Count > 1)
						{
							// Keeps the highest Ranking; on a tie the later element wins, because
							// only a strictly greater value replaces it.
							var mostEfficientElement = column.Elements.Aggregate((a, b) => a.Configuration.Ranking > b.Configuration.Ranking ? a : b);
							mostEfficientElement.Configuration.IsEfficient = true;
						}

						return column;
				}

				/// <summary>
				/// Fills a matrix column with content.
				/// </summary>
				/// <param name="column">A column to fill with subinstallations.</param>
				/// <param name="subinstallations">
				/// Subinstallations belonging to the column. The tuples' first items are
				/// an identification of the inverter type and the second items are the
				/// actual Subinstallation for the column.
				/// </param>
				private static void FillColumn(MatrixColumn column, IEnumerable<Tuple<InverterType, SubinstallationConfig>> subinstallations)
				{
						var configurations = new List<IInverterConfiguration>();

						foreach (var item in subinstallations)
						{
								var invType = item.Item1;
								var config = item.Item2;

								// Configurations with no inverters are dropped, so a column may
								// end up with no elements.
								if (config.InverterCount > 0)
								{
										var validConfig = new ValidConfiguration(config, column);
										configurations.Add(validConfig);
								}
						}

						column.Elements = configurations;
				}

				/// <summary>
				/// Sets column infos that aid others in applying formatting.
				/// </summary>
				/// <param name="col">The matrix column to examine.</param>
				/// <param name="modulesLeft">The count of modules left to distribute on the generator.</param>
				/// <param name="columnModules">The column modules.</param>
				public void AdjustColumnInfoToRemainingGeneratorModules(MatrixColumn col, int modulesLeft, int columnModules)
				{
						// Records how the column size relates to the modules still left on the
						// generator; callers pass 0 when that count is unknown.
						if (columnModules > modulesLeft)
						{
								col.ModulesLeftRelationState = MatrixColumnGeneratorSizeRelation.More;
						}
						else if (columnModules < modulesLeft)
						{
								col.ModulesLeftRelationState = MatrixColumnGeneratorSizeRelation.Fewer;
						}
						else if (columnModules == modulesLeft)
						{
								col.ModulesLeftRelationState = MatrixColumnGeneratorSizeRelation.Exact;
						}
				}

				/// <summary>
				/// Prefilters the inverters by several criterias.
				/// </summary>
				/// <param name="invTypes">The inverter types source to filter.</param>
				/// <param name="values">An values provider to take values from.</param>
				/// <param name="moduleCount">The module count for the current column.</param>
				/// <returns>A prefiltered set of inverters.</returns>
				private static IEnumerable<InverterType> PreFilterInverters(IEnumerable<InverterType> invTypes, IValuesProvider values, int moduleCount)
				{
						var filteredInverters = new List<InverterType>();

						// vorfilterung
						// ersmal nur inverter, deren maximalleistung >= 95% der layout nominalleistungsgrenze
						// die liste der nominalleistungen wird bis zum zweiten iterieren mitberechnet

						double maxEta = 0.0;
						// Module power used for preselection, which may differ from the column
						// header power.
						var pModMpp = values.PreselectionPModMpp;
						double modulePower = pModMpp * moduleCount;

						foreach (InverterType invType in invTypes)
						{
								// Limit is module power times NomPowerRatioMax over PowerFactor;
								// for example 5000 W times 1.2 over 1 gives 6000 W.
								if (invType.PInvDCmax <= modulePower * values.NomPowerRatioMax / values.PowerFactor)
								{
										filteredInverters.Add(invType);
										if (invType.EtaInvEuropean > maxEta)
										{
												maxEta = invType.EtaInvEuropean;
										}
								}
						}

						// The efficiency threshold is relative to the best remaining inverter;
						// with the default factor 0 every inverter with positive efficiency
						// passes.
						var etaFactorForPreFiltering = values.Config.EtaFactorForPreFiltering * maxEta;

						// die bestmöglichen inverter behalten
						var mostEfficientInvs = new List<InverterType>();
						foreach (InverterType invType in filteredInverters)
						{
								// Strictly greater, so inverters exactly at the threshold are
								// dropped.
								if (invType.EtaInvEuropean > etaFactorForPreFiltering)
								{
										mostEfficientInvs.Add(invType);
								}
						}

						// falls keine guten inverter im pmax-bereich, alle inverter nehmen
						IEnumerable<InverterType> returnValue;
						// Falls back step by step, so the result is never empty while the source
						// has entries.
						if (mostEfficientInvs.Count > 0)
						{
								returnValue = mostEfficientInvs;
						}
						else if (filteredInverters.Count > 0)
						{
								returnValue = filteredInverters;
						}
						else
						{
								// With no inverter under the power limit, the whole unfiltered
								// source is used.
								returnValue = invTypes;
						}

						return returnValue;
				}
		}
}

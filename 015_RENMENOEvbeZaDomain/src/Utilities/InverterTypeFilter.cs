using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Contracts.Types;

namespace RENMENO.EvbeZa.Domain.Utilities
{
	/// <summary>
	/// Applies a set of settings on a collection of inverter types to generate a restricted result.
	/// </summary>
	public class InverterTypeFilter : IInverterTypeFilter
	{
		/// <summary>
		/// Applies the defined settings on a specific collection of inverters.
		/// </summary>
		/// <param name="inverters">The inverters to filter.</param>
		/// <param name="filterSettings">The filter settings.</param>
		/// <returns>An IEnumerable containing all inverter types absolving the 
		/// given settings.</returns>
		/// <remarks>Not performant, but readable, understandable, adaptable and thoroughly, 
		/// maintainable. ;o)</remarks>
		public IEnumerable<InverterType> Filter(IEnumerable<InverterType> inverters,
			IInverterTypeFilterSettings filterSettings)
		{
			// -1 has every bit set, so with RestrictByLocation any inverter with at least one
			// country bit passes the location check.
			return Filter(inverters, filterSettings, -1, GridCode.None);
		}

		/// <summary>
		/// Applies the defined settings on a specific collection of inverters.
		/// </summary>
		/// <param name="inverters">The inverters to filter.</param>
		/// <param name="filterSettings">The filter settings.</param>
		/// <param name="restrictingGridCode">The restricting grid code.</param>
		/// <returns>An IEnumerable containing all inverter types absolving the 
		/// given settings.</returns>
		/// <remarks>Not performant, but readable, understandable, adaptable and thoroughly, 
		/// maintainable. ;o)</remarks>
		public IEnumerable<InverterType> Filter(IEnumerable<InverterType> inverters,
			IInverterTypeFilterSettings filterSettings,
			GridCode restrictingGridCode)
		{
			// Leaves the country flags open through -1 while still restricting by grid code.
			return Filter(inverters, filterSettings, -1, restrictingGridCode);
		}

		/// <summary>
		/// Applies the defined settings on a specific collection of inverters.
		/// </summary>
		/// <param name="inverters">The inverters to filter.</param>
		/// <param name="filterSettings">The filter settings.</param>
		/// <param name="countryInvFlags">The country inverter flags.</param>
		/// <returns>An IEnumerable containing all inverter types absolving the 
		/// given settings.</returns>
		/// <remarks>Not performant, but readable, understandable, adaptable and thoroughly, 
		/// maintainable. ;o)</remarks>
		public IEnumerable<InverterType> Filter(IEnumerable<InverterType> inverters,
			IInverterTypeFilterSettings filterSettings,
			int countryInvFlags)
		{
			// GridCode.None turns the grid code check off.
			return Filter(inverters, filterSettings, countryInvFlags, GridCode.None);
		}

		/// <summary>
		/// Applies the defined settings on a specific collection of inverters.
		/// </summary>
		/// <param name="inverters">The inverters to filter.</param>
		/// <param name="filterSettings">The filter settings.</param>
		/// <param name="countryInvFlags">The country inverter flags.</param>
		/// <param name="restrictingGridCode">The restricting grid code.</param>
		/// <returns>An IEnumerable containing all inverter types absolving the 
		/// given settings.</returns>
		/// <remarks>Not performant, but readable, understandable, adaptable and thoroughly, 
		/// maintainable. ;o)</remarks>
		public IEnumerable<InverterType> Filter(IEnumerable<InverterType> inverters,
			IInverterTypeFilterSettings filterSettings,
			int countryInvFlags,
			GridCode restrictingGridCode)
		{
			// Deferred: the filter runs each time the result is enumerated, reading the settings
			// as they are then.
			return inverters.Where(x => IsToInclude(x, filterSettings, countryInvFlags, restrictingGridCode));
		}

		/// <summary>
		/// Determines whether an inverter type is to include.
		/// </summary>
		/// <param name="inverterType">Type of the inverter.</param>
		/// <param name="filterSettings">The filter settings.</param>
		/// <param name="countryInvFlags">The country inverter flags.</param>
		/// <param name="restrictingGridCode">The restricting grid code.</param>
		/// <returns>
		///   <c>true</c> if inverter type is to include; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsToInclude(InverterType inverterType,
			IInverterTypeFilterSettings filterSettings,
			int countryInvFlags,
			GridCode restrictingGridCode)
		{
			// The family check applies only when at least one family is selected; with none
			// selected every family passes.
			if (filterSettings.IncludeSunnyBoy || filterSettings.IncludeSunnyCentral ||
				filterSettings.IncludeSunnyMiniCentral || filterSettings.IncludeSunnyTripower)
			{
				// An inverter passes if it belongs to any selected family.
				var include = ((inverterType.IsSunnyBoy && filterSettings.IncludeSunnyBoy)
					|| (inverterType.IsSunnyCentral && filterSettings.IncludeSunnyCentral)
					|| (inverterType.IsSunnyMiniCentral && filterSettings.IncludeSunnyMiniCentral)
					|| (inverterType.IsSunnyTripower && filterSettings.IncludeSunnyTripower));
				if (!include)
					return false;
			}

			// Passes if it matches whichever transformer option is set, or if neither is set. With
			// both set, either kind passes.
			var transforemerRestricted = ((inverterType.IsWithTransformer && filterSettings.LimitToTransformerDevices)
				|| (inverterType.IsWithoutTransformer && filterSettings.ExcludeTransformerDevices)
				|| (!filterSettings.LimitToTransformerDevices && !filterSettings.ExcludeTransformerDevices));

			if (!transforemerRestricted)
				return false;

			// Same pattern for indoor and outdoor: no limit set lets all through, both set lets
			// either through.
			var gridLocationRestricted = ((inverterType.IsIndoor && filterSettings.LimitToIndoorDevices)
				|| (inverterType.IsOutdoor && filterSettings.LimitToOutdoorDevices)
				|| (!filterSettings.LimitToIndoorDevices && !filterSettings.LimitToOutdoorDevices));

			if (!gridLocationRestricted)
				return false;

			// we only need to check this restriction if it is requested, otherwise we
			// don't need to apply this as an extra restriction
			if (inverterType.IsUtilizingReacPower == false && filterSettings.LimitToReacPowerDevices)
				return false;

			// see comment above
			if (inverterType.IsMultiString == false && filterSettings.LimitToMultiStringDevices)
				return false;

			// if the inverter is not relevant, it will be output provieded that no restriction is made to it
			if (inverterType.IsRelevant == false && filterSettings.RestrictByRelevance)
				return false;

			// if the inverter is not admissible to the country flag, then exclude it
			// (only do this when the restriction is present)
			if (filterSettings.RestrictByLocation && (countryInvFlags & inverterType.CountryCode) == 0)
				return false;

			// if the inverter type has a certain grid code then the grid code must be applied to the set
			if (restrictingGridCode != GridCode.None && !inverterType.GridCode.Contains(restrictingGridCode))
				return false;

			// Reached only when every requested restriction is satisfied.
			return true;
		}
	}
}

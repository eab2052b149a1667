/*
 * Compares subproject layouts by their subinstallation configurations regardless of order. Two
 * layouts are equal when they hold the same number of configurations and, after both lists are
 * sorted the same way, each position matches in inverter type and inverter count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.DesignProposition;

namespace RENMENO.EvbeZa.PresentationAdapter.CustomAdapters
{
    public class SubprojectLayoutComparer : IEqualityComparer<SubprojectLayout>
    {
        #region Implementation of IEqualityComparer<in SubprojectLayout>

        /// <summary>
        /// Example: left {(A,2),(B,1)} and right {(B,1),(A,2)} both sort to (A,2),(B,1), so they
        /// are equal. A different number of configurations returns false without sorting anything.
        /// </summary>
        public Boolean Equals(SubprojectLayout left, SubprojectLayout right)
        {
            var leftCount = left.SubinstallationConfigurations.Count;
            if (right.SubinstallationConfigurations.Count == leftCount)
            {
                var leftConfigs = left.SubinstallationConfigurations
                                      .OrderBy(x => x.InverterType.Name)
                                      .ThenBy(x => x.InverterCount)
                                      .ToArray();

                var rightConfigs = right.SubinstallationConfigurations
                                        .OrderBy(x => x.InverterType.Name)
                                        .ThenBy(x => x.InverterCount)
                                        .ToArray();

                return Enumerable.Range(0, leftCount)
                                 .All(i => leftConfigs[i].InverterCount == rightConfigs[i].InverterCount &&
                                           leftConfigs[i].InverterType == rightConfigs[i].InverterType);
            }

            return false;
        }

        public Int32 GetHashCode(SubprojectLayout obj)
        {
            // Uses only the configuration count, which equal layouts always share, so it stays
            // consistent with Equals; null hashes to 0.
            return obj != null ? obj.SubinstallationConfigurations.Count : 0;
        }

        #endregion
    }
}

/*
 * Holds one design proposal built from subinstallation configurations, together with its
 * performance ratio, specific energy yield, nominal AC power and ranking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.DesignProposition
{
    // Class to represent a detailed proposal, which is built from possible subinstallations
    public class SubprojectLayout : ICloneable
    {
        #region public accessors

        public IList<SubinstallationConfig> SubinstallationConfigurations { get; private set; }

        public double PerformanceRatio { get; set; }

        public double SpecEnergyYield { get; set; }
        
        public double NominalACPower { get; set; }

        public double Ranking { get; set; }

        #endregion

        public SubprojectLayout()
        {
            SubinstallationConfigurations = new List<SubinstallationConfig>();
        }

        #region ICloneable Members

        /// <summary>
        /// this function clones this layout
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The clone gets its own list through ToList, so adding or removing configurations
            // does not touch the original; the numeric properties are not copied and start at
            // zero.
            SubprojectLayout newSPL = new SubprojectLayout()
            {
                SubinstallationConfigurations = this.SubinstallationConfigurations.ToList()
            };

            return newSPL;
        }

        #endregion
    }
}

/*
 * Mutable holder for one subgenerator of a design proposal, pairing its string layout with its
 * power and generator.
 */
using System.Xml.Serialization;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Contracts;
using RENMENO.EvbeZa.Contracts.Entities;

namespace RENMENO.EvbeZa.Domain.DesignProposition
{
    public class SubgeneratorConfig
    {
        #region AttributesProperties

        public string IndexLetter { get; set; }

        public int StringLen { get; set; }

        public int StringCount { get; set; }

        public int ModulesCount
        {
            get
            {
                // Computed on each read; for example, 20 modules per string times 3 strings gives
                // 60.
                return StringLen * StringCount;
            }
        }

        public double PGen { get; set; }

        public Generator Generator { get; set; }


        #endregion

    }
}

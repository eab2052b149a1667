/*
 * Holds one sub-project for printing: an ID, a headline, a warning text, and lists of generator
 * and inverter adapters. Both lists are created in the constructor and have private setters. From
 * outside they can be filled or cleared, but never replaced or set to null.
 */
using System;
using System.Collections.Generic;

namespace RENMENO.EvbeZa.Reporting.Adapters
{
    public class SubProjectPrintAdapter
    {
        #region Public Properties
        /// <summary>
        /// SubProjectID property
        /// </summary>
        public Int32 SubProjectID
        {
            get;
            set;
        }
        /// <summary>
        /// SubProjectHeadline property
        /// </summary>
        public string SubProjectHeadline
        {
            get;
            set;
        }
        /// <summary>
        /// SubProjectStateWarning property
        /// </summary>
        public  string SubProjectStateWarning
        {
            get;
            set;
        }

        /// <summary>
        /// Generators property
        /// </summary>
        public List<GeneratorPrintAdapter> Generators
        {
            // Because the setter is private, this reference stays the list made in the constructor
            // for the object's whole lifetime.
            get;private set;
        }

        /// <summary>
        /// Inverters property
        /// </summary>
        public List<InverterPrintAdapter> Inverters
        {
            get; private set;
        }

      
        #endregion

        public SubProjectPrintAdapter()
        {
            Generators = new List<GeneratorPrintAdapter>();
            Inverters = new List<InverterPrintAdapter>();
           
        
        }
    }
}

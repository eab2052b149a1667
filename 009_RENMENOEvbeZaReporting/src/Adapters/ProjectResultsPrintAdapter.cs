/*
 * Gathers the data for one printed project result: letterhead, project and customer details, and
 * one subproject with its generators, inverters, state warning, notes and result fields. It also
 * holds the caption labels, legal notice and version text to print. Only the constructor has
 * logic. It creates the three collections, which callers then fill in place.
 */
using System.Collections.Generic;
using System.Drawing;
using RENMENO.EvbeZa.Reporting.Adapters;

namespace RENMENO.EvbeZa.Reporting.Adapters
{
    public class ProjectResultsPrintAdapter
    {
        public Bitmap LetterheadLogo { get; set; }
        public string LetterheadText { get; set; }
        public string LetterheadInfo { get; set; }
        public string LetterheadLine { get; set; }
        public string ProjectName { get; set; }
        public string ProjectNumber { get; set; }
        public string ProjectFile { get; set; }
        public string ProjectLocation { get; set; }
        public string LocationVoltage { get; set; }
        public string CustomerAddress { get; set; }

        public int SubProjectID { get; set; }
        public string SubProjectHeadline { get; set; }
        /// <summary>
        /// The setter is private, so callers add to the list made in the constructor instead of
        /// replacing it. The same holds for Inverters and ResultFields.
        /// </summary>
        public List<GeneratorPrintAdapter> Generators { get; private set; }
        public List<InverterPrintAdapter> Inverters { get; private set; }
        public string SubProjectStateWarning { get; set; }
        public string ProjectNotes { get; set; }
        public List<ResultFieldPrintAdapter> ResultFields { get; private set; }

        /// <summary>
        /// Caption texts are plain settable strings, so whoever fills this object supplies every
        /// printed label.
        /// </summary>
        public string ProjectNameLabel { get; set; }
        public string ProjectNumberLabel { get; set; }
        public string ProjectFileLabel { get; set; }
        public string ProjectNotesLabel { get; set; }
        public string SignatureLabel { get; set; }
        public string LegalNotice { get; set; }
        public string Version { get; set; }

        /// <summary>
        /// Starts all three lists empty, so a report with no generators, inverters or result fields
        /// gets empty collections rather than null.
        /// </summary>
        public ProjectResultsPrintAdapter()
        {
            Generators = new List<GeneratorPrintAdapter>();
            Inverters = new List<InverterPrintAdapter>();
            ResultFields = new List<ResultFieldPrintAdapter>();
        }

    }
}

using System;
using System.Collections.Generic;

namespace RENMENO.EvbeZa.Reporting.Adapters
{
    /// <summary>
    /// Root data for the evaluation messages report. It holds the project header text plus Groups,
    /// and each group carries its own message list.
    /// </summary>
    public class EvaluationMessagesPrintAdapter
    {
       
        /// <summary>
        /// EvaluationMessagesLabel property
        /// </summary>
        public string EvaluationMessagesLabel
        {
            get; set;
        }

        /// <summary>
        /// ProjectName property
        /// </summary>
        public string ProjectName
        {
            get; set;
        }
        /// <summary>
        /// ProjectNumber property
        /// </summary>
        public string ProjectNumber
        {
            get; set;
        }
        /// <summary>
        /// ProjectFile property
        /// </summary>
        public string ProjectFile
        {
            get; set;
        }
        /// <summary>
        /// ProjectLocation property
        /// </summary>
        public string ProjectLocation
        {
            get; set;
        }
        /// <summary>
        /// Version of report
        /// </summary>
        public string Version
        {
            get; set;
        }

        /// <summary>
        /// Groups property
        /// </summary>
        public List<EvaluationMessagesGroupPrintAdapter> Groups
        {
            get; set;
        }

        /// <summary>
        /// Groups starts empty, so a report without messages iterates nothing. Assigning null
        /// through the setter bypasses this.
        /// </summary>
        public EvaluationMessagesPrintAdapter()
        {
            Groups = new List<EvaluationMessagesGroupPrintAdapter>();
        }


        
    }
}

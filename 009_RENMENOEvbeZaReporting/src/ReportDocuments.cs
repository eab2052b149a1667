using System;

namespace RENMENO.EvbeZa.Reporting
{
    /// <summary>
    /// All available report documents that can be included in a EvbeZa report.
    /// </summary>
    [Flags]
    public enum ReportDocuments
    {
        /// <summary>
        /// No report documents (empty report).
        /// </summary>
        None = 0x0,
        /// <summary>
        /// The report is a <c>Project Overview</c>.
        /// </summary>
        ProjectOverview = 0x1,
        /// <summary>
        /// The report is a <c>Checklist</c>.
        /// </summary>
        Checklist = 0x2,
        /// <summary>
        /// The report is an <c>Evaluation Messages</c> document.
        /// </summary>
        EvaluationMessages = 0x8,
        /// <summary>
        /// The report includes all documents (<c>Project Overview</c>, <c>Checklist</c>, <c>Evaluation Messages</c>).
        /// </summary>
        All = ProjectOverview | Checklist | EvaluationMessages,
    }
}

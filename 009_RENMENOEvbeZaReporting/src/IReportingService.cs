using System.Drawing.Printing;

namespace RENMENO.EvbeZa.Reporting
{
    /// <summary>
    /// The service variant for the EvbeZa reporting logic.
    /// </summary>
    public interface IReportingService
    {
        /// <summary>
        /// Gets an instance of <see cref="IReport"/> for the specified report documents and paper.
        /// </summary>
        /// <param name="documents">The report documents that should be included in the report.</param>
        /// <param name="size">The paper size that the generated report is for.</param>
        /// <returns>An instance of <see cref="IReport"/> for the specified report documents and paper.</returns>
        IReport GetReport(ReportDocuments documents, PaperKind size);
    }
}

namespace RENMENO.EvbeZa.Reporting
{
    /// <summary>
    /// Implemented by instances of single reports.
    /// </summary>
    public interface IReport
    {
        /// <summary>
        /// Sends the current report to the printer. No print dialog is displayed and the print progress dialog is not shown either.
        /// </summary>
        /// <returns>True if the output was successfully sent to the printer; otherwise, false.</returns>
        bool Print();

        /// <summary>
        /// Sends the current report to the printer.
        /// </summary>
        /// <param name="usePrintDialog">Indicates whether the print dialog should be displayed.</param>
        /// <param name="usePrintProgressDialog">Indicates whether the print progress dialog should be displayed.</param>
        /// <returns>True if the output was successfully sent to the printer; otherwise, false.</returns>
        bool Print(bool usePrintDialog, bool usePrintProgressDialog);

        /// <summary>
        /// Saves this report with the specified report format to a file at the indicated location.
        /// </summary>
        /// <param name="fileFormat">The format of the file to save the report to.</param>
        /// <param name="filePath">The file to store the report in.</param>
        void Save(ReportFormat fileFormat, string filePath);
    }
}

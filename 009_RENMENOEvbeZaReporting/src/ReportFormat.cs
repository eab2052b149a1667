namespace RENMENO.EvbeZa.Reporting
{
    /// <summary>
    /// Different report formats.
    /// </summary>
    public enum ReportFormat
    {
        /// <summary>
        /// Portable Document Format (*.pdf).
        /// </summary>
        PdfFile = 0,
    }
}

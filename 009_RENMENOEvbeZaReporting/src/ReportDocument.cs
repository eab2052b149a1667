/*
 * Defines the reporting exceptions and a document type that adds a printer check before printing
 * and saves its pages as PDF. Each Print overload first throws NoPrinterInstalledException when
 * the system lists no installed printer, and only then hands off to the matching overload of the
 * base Document.
 */
using System;
using System.Drawing.Printing;
using DataDynamics.ActiveReports.Export.Pdf;


namespace RENMENO.EvbeZa.Reporting
{
    public class ReportingException : Exception
    {
        public ReportingException()
        {
        }
    }
    /// <summary>
    /// NoPrinterInstalledException derives from ReportingException, so a catch for
    /// ReportingException also catches the missing-printer case.
    /// </summary>
    public class NoPrinterInstalledException : ReportingException { }
}

namespace RENMENO.EvbeZa.Reporting.Implementation
{
    public class ReportDocument : DataDynamics.ActiveReports.Document.Document, IReport
    {
        public ReportDocument()
        {
        }

        /// <summary>
        /// These overloads use new, not override. A call made through a Document-typed reference
        /// goes straight to the base method and skips the printer check.
        /// </summary>
        public new bool Print()
        {
            CheckForInstalledPrinters();

            return base.Print();
        }
        
        public new bool Print(bool showPrintDialog, bool showPrintProgressDialog)
        {
            CheckForInstalledPrinters();

            return base.Print(showPrintDialog, showPrintProgressDialog);
        }
        
        public new bool Print(bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
        {
            CheckForInstalledPrinters();

            return base.Print(showPrintDialog, showPrintProgressDialog, usePrintingThread);
        }

        private void CheckForInstalledPrinters()
        {
            if (PrinterSettings.InstalledPrinters.Count == 0)
                throw new NoPrinterInstalledException();
        }

        /// <summary>
        /// Writes the document to filePath through a PdfExport set to the highest image quality.
        /// </summary>
        public void Save(ReportFormat fileFormat, string filePath)
        {
            DataDynamics.ActiveReports.Export.IDocumentExport dd_CSVExport = new PdfExport { ImageQuality = ImageQuality.Highest };
            dd_CSVExport.Export(this, filePath);
        }
    }
}

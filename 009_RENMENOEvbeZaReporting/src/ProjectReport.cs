using System.Collections.Generic;
using System.Drawing.Printing;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Reporting.ActiveReports;
using RENMENO.EvbeZa.Reporting.Adapters;

namespace RENMENO.EvbeZa.Reporting
{
    /// <summary>
    /// The whole printout: runs the overview, checklist and evaluation messages reports that the
    /// documents ask for, in this order, on the chosen paper and collects their pages in Document.
    /// </summary>
    public class ProjectReport : ActiveReportBase
    {
        public ProjectReport(IList<OverviewPrintAdapter> overview, List<ChecklistPrintAdapter> checklists, IList<EvaluationMessagesPrintAdapter> evaluationMessages, ReportDocuments documents, PaperKind paperKind)
        {
            // Sizes in inches; the designers' paper is Letter.
            this.PageSettings.PaperWidth = paperKind == PaperKind.A4 ? 8.27F : 8.5F;
            this.PageSettings.PaperHeight = paperKind == PaperKind.A4 ? 11.69F : 11F;

            if (documents.Contains(ReportDocuments.ProjectOverview))
                AddPages(new OverviewSubReport(overview));

            if (documents.Contains(ReportDocuments.Checklist))
                AddPages(new ChecklistSubReport(checklists));

            if (documents.Contains(ReportDocuments.EvaluationMessages))
                AddPages(new EvaluationMessagesReport(evaluationMessages));
        }

        private void AddPages(ActiveReportBase report)
        {
            using (report)
            {
                report.PageSettings.PaperWidth = this.PageSettings.PaperWidth;
                report.PageSettings.PaperHeight = this.PageSettings.PaperHeight;
                report.Run();
                this.Document.Pages.AddRange(report.Document.Pages);
            }
        }
    }
}

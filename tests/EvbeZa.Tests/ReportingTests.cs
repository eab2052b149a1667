/*
 * Builds a calculated project through the facades in a fresh temporary root folder, renders
 * reports on A4, saves them as PDF and reads the text back with PdfPig. The constructor sets
 * static state (root path, translation language) before building the facades, and Dispose clears
 * it again. xUnit creates a new instance for each test, so every test starts from its own project
 * and folder.
 */
using System;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.Internationalization.KeyValuePairTranslationProvider;
using RENMENO.EvbeZa.PresentationAdapter;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;
using RENMENO.EvbeZa.Reporting;
using RENMENO.EvbeZa.Reporting.Implementation;
using UglyToad.PdfPig;
using Xunit;

namespace EvbeZa.Tests
{
    /// <summary>
    /// The print and "Save as PDF" job as the print dialog runs it, on a calculated project made
    /// through the facades of a program started as App starts it, all files in a temporary folder.
    /// </summary>
    public class ReportingTests : IDisposable
    {
        /// <summary>
        /// A new Guid per instance keeps the files of one test apart from those of any other.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "EvbeZaReportingTests", Guid.NewGuid().ToString("N"));
        private readonly BusinessFacade business;
        private readonly GuiBusinessFacade gui;

        public ReportingTests()
        {
            // Set before the facades are built so the program's folders fall under root.
            Tools.RootPath = root;
            BusinessTests.Install();
            TranslationManager.Instance.TranslationProvider = new KeyValuePairTranslationProvider();
            TranslationManager.Instance.CurrentLanguage = new CultureInfo("en");
            business = new BusinessFacade(new GlobalEventDispatcher()) { TranslationManager = TranslationManager.Instance };
            gui = new GuiBusinessFacade(business, new PresentationTests.DirectDispatcher());
            var project = PresentationTests.NewCalculatedProject(gui);
            project.Name = "Roof Kassel";
            // Single throws unless exactly one grid has this code; Calculate then runs again so
            // the results match the chosen grid.
            gui.ProjectOperations.SetPowerGrid(gui.ProjectFacade.GetPowerGrids().Single(x => x.GridCode == GridCode.VDEARN4105).KeepAliveToken);
            gui.ProjectOperations.Calculate();
        }

        public void Dispose()
        {
            gui.Dispose();
            business.Dispose();
            Tools.RootPath = null;
            // An IOException, such as a file still being held open, leaves the folder in place
            // instead of failing the test.
            try { Directory.Delete(root, true); } catch (IOException) { }
        }

        private ReportDocument Report(ReportDocuments documents)
        {
            // ResultProvider(true) is the same setup the test at 75 uses, so both see the same
            // values.
            return (ReportDocument)new ReportingService(gui.ProjectFacade.GetProject(), new ResultProvider(true), gui.UserSettingsFacade.GetUserSetting()).GetReport(documents, PaperKind.A4);
        }

        private string[] PdfPages(ReportDocuments documents)
        {
            // The file is named after the enum value, for example "Checklist.pdf", so a repeated
            // call for the same document overwrites its earlier file.
            var path = Path.Combine(root, documents + ".pdf");
            Report(documents).Save(ReportFormat.PdfFile, path);
            using (var pdf = PdfDocument.Open(path))
            {
                // A4 is 210 mm wide, about 595.28 points; precision 0 rounds this to 595, so any
                // other paper size fails.
                Assert.All(pdf.GetPages(), p => Assert.Equal(595, p.Width, 0));
                // Each page becomes one string of its words joined by spaces.
                return pdf.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))).ToArray();
            }
        }

        [Fact]
        public void AllDocumentsOnA4SavedAsPdfHoldNameResultAndDesignCheckMessage()
        {
            var project = gui.ProjectFacade.GetProject();
            string text = string.Join(" ", PdfPages(ReportDocuments.All));
            Assert.Contains(project.Name, text);
            // The first field that has a value must show up in the PDF as printed by ToString
            // under the "en" culture.
            var result = new ResultProvider(true).GetValueList(project, project.SelectedResultFields).First(x => x.Value != null);
            Assert.Contains(result.Value.ToString(), text);
            var message = project.EvaluationMessages.Single(x => x.Display.Contains(DisplayType.ProjectPrint));
            Assert.Contains(TranslationManager.Instance.TranslateFormatted(message.Key, message.Values), text);
        }

        [Fact]
        public void EachDocumentAloneGivesOnlyItsOwnPages()
        {
            // Keys translated to the heading each of the three documents prints.
            var headings = new[] { "DruckTxt04", "grbTPChecklisteText", "grbTPHinweiseText" }.Select(TranslationManager.Instance.TranslateString).ToArray();
            var documents = new[] { ReportDocuments.ProjectOverview, ReportDocuments.Checklist, ReportDocuments.EvaluationMessages };
            int pages = 0;
            for (int i = 0; i < 3; i++)
            {
                string text = string.Join(" ", PdfPages(documents[i]));
                pages += Report(documents[i]).Pages.Count;
                for (int j = 0; j < 3; j++)
                    Assert.Equal(i == j, text.Contains(headings[j]));
            }
            // The page counts of the three documents added up must equal those of All.
            Assert.Equal(Report(ReportDocuments.All).Pages.Count, pages);
        }

        [Fact]
        public void PrintWithoutPrinterEndsInNoPrinterError()
        {
            // No printer is installed on the machine running the tests.
            Assert.Throws<NoPrinterInstalledException>(() => Report(ReportDocuments.ProjectOverview).Print());
        }
    }
}

/*
 * Lets the user choose which project reports to produce, the paper size, and whether to print them
 * or save them as a PDF. The constructor loads user settings and the project and builds a default
 * PDF path from the session's last folder and the project name. It enables the checklist and
 * message reports only when the project has content for them. On confirm, the selected options are
 * combined into ReportDocuments flags, a ReportingService builds the report, and the report is
 * either printed or saved and opened. Known output failures become error messages instead of
 * confirming the dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq.Expressions;
using Microsoft.Win32;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.ApplicationState;
using BraveVex.Commands;
using RENMENO.EvbeZa.Reporting;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;

namespace BraveVex.Dialogs
{
    public class PrintDialog : DialogModel
    {
        /// <summary>
        /// User settings and project are read once in the constructor and passed unchanged to the
        /// ReportingService on confirm.
        /// </summary>
        private UserSettingsPresentationAdapter _settings;
        private ProjectPresentationAdapter _project;
        /// <summary>
        /// Created in the constructor and disposed in Dispose when it implements IDisposable.
        /// </summary>
        private IResultProvider _resultProvider;
        #region Properties
        private bool isPrintingSelected;
        public bool IsPrintingSelected
        {
            get { return isPrintingSelected; }
            set
            {
                isPrintingSelected = value;
                OnPropertyChanged(() => IsPrintingSelected);
            }
        }

        private string pdfPath;
        public string PdfPath
        {
            get { return pdfPath; }
            set
            {
                pdfPath = value;
                OnPropertyChanged(() => PdfPath);
            }
        }

        private bool isProjectOverviewSelected;
        public bool IsProjectOverviewSelected
        {
            get { return isProjectOverviewSelected; }
            set
            {
                isProjectOverviewSelected = value;
                OnPropertyChanged(() => IsProjectOverviewSelected);
            }
        }

        private bool isChecklistSelected;
        public bool IsChecklistSelected
        {
            get { return isChecklistSelected; }
            set
            {
                isChecklistSelected = value;
                OnPropertyChanged(() => IsChecklistSelected);
            }
        }

        private bool isMessagesSelected;
        public bool IsMessagesSelected
        {
            get { return isMessagesSelected; }
            set
            {
                isMessagesSelected = value;
                OnPropertyChanged(() => IsMessagesSelected);
            }
        }

        private bool isChecklistEnabled;
        public bool IsChecklistEnabled
        {
            get { return isChecklistEnabled; }
            set
            {
                isChecklistEnabled = value;
                OnPropertyChanged(() => IsChecklistEnabled);
            }
        }

        private bool isMessagesEnabled;
        public bool IsMessagesEnabled
        {
            get { return isMessagesEnabled; }
            set
            {
                isMessagesEnabled = value;
                OnPropertyChanged(() => IsMessagesEnabled);
            }
        }

        /// <summary>
        /// Pairs each PaperKind with its display label; SelectedPaperSize holds only the PaperKind
        /// part.
        /// </summary>
        public ObservableCollection<Tuple<PaperKind, string>> PaperFormats { get; private set; }

        private PaperKind selectedPaperSize;
        public PaperKind SelectedPaperSize
        {
            get { return selectedPaperSize; }
            set
            {
                selectedPaperSize = value;
                OnPropertyChanged(() => SelectedPaperSize);
            }
        }
        #endregion

        #region Constructor
        public PrintDialog(bool isPrintingPreSelected)
        {
            Title = Translator.TranslateString("dlgAusgabeText");
            _resultProvider = new ResultProvider(true);
            IsPrintingSelected = isPrintingPreSelected;
            IsProjectOverviewSelected = true;
            PaperFormats = new ObservableCollection<Tuple<PaperKind, string>>();
            PaperFormats.Add(new Tuple<PaperKind, string>(PaperKind.A4, "DIN A4"));
            PaperFormats.Add(new Tuple<PaperKind, string>(PaperKind.Letter, "Letter"));
            SelectedPaperSize = PaperKind.A4;
            _settings = BusinessAccess.UserSettingsFacade.GetUserSetting();
            _project = BusinessAccess.ProjectFacade.GetProject();
            // The default file name is the project name with a .pdf extension, passed through
            // Tools.GetValidPath. Example: a project named Roof gives Roof.pdf in the last folder
            // chosen this session.
            var defaultPdfName = Tools.GetValidPath(string.Format("{0}.pdf", _project.Name));
            var defaultPdfPath = BusinessAccess.Session.SelectedPdfDialogPath;
            PdfPath = Path.Combine(defaultPdfPath, defaultPdfName);
            // Checklist and message reports are enabled only when the project has content for
            // them, and start selected exactly when they are enabled.
            IsChecklistEnabled = _project.HasAnySubinstallation();
            IsChecklistSelected = IsChecklistEnabled;
            IsMessagesEnabled = _project.AnyChildHasResultViewEvaluationMessages;
            IsMessagesSelected = IsMessagesEnabled;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (_resultProvider is IDisposable)
                ((IDisposable)_resultProvider).Dispose();
            base.Dispose(isDisposing);
        }
        #endregion

        #region Methods
        protected override void SetCommands(ICommandHandler commandHandler)
        {
            base.SetCommands(commandHandler);
            // Browsing for a file is offered only in PDF mode, since printing needs no path.
            commandHandler.Register(DialogCommands.Select, () => !IsPrintingSelected, OnSelectFilePath);
        }

        protected override void OnDialogConfirmed()
        {
            try
            {
                // Starts with no documents, then ORs in each selected report. Example: overview
                // and messages selected give ProjectOverview | EvaluationMessages.
                ReportDocuments documents = 0;

                if (IsProjectOverviewSelected)
                    documents = documents | ReportDocuments.ProjectOverview;

                if (IsChecklistSelected)
                    documents = documents | ReportDocuments.Checklist;

                if (IsMessagesSelected)
                    documents = documents | ReportDocuments.EvaluationMessages;

                IReportingService reportingService = new ReportingService(_project, _resultProvider, _settings);
                IReport report = reportingService.GetReport(documents, SelectedPaperSize);

                if (!IsPrintingSelected)
                {
                    report.Save(ReportFormat.PdfFile, PdfPath);
                    // Process.Start with a file path opens the saved PDF in whatever application
                    // is associated with .pdf files.
                    Process.Start(PdfPath);
                }
                else
                    report.Print();

               // Reached only when the report was produced, so a caught exception skips the base
               // confirmation.
               base.OnDialogConfirmed();
            }
            catch (NoPrinterInstalledException)
            {
                // Each handled failure maps to its own error text key; exception types not listed
                // here propagate to the caller.
                BusinessAccess.MessageDispatcher.TriggerErrorMessage(
                    "FehlerTxt19", false);
            }
            catch (IOException)
            {
                BusinessAccess.MessageDispatcher.TriggerErrorMessage(
                    "FehlerTxt25", false);
            }
            catch (Win32Exception)
            {
                BusinessAccess.MessageDispatcher.TriggerErrorMessage(
                    "FehlerTxt3", false);
            }
        }

        protected override void OnDialogCanceled()
        {
            base.OnDialogCanceled();
        }

        /// <summary>
        /// The file picker opens on the folder and name of the current PdfPath. An existing file is
        /// not required, but the folder must exist. The chosen folder is stored in the session so
        /// the next PrintDialog defaults to it.
        /// </summary>
        private void OnSelectFilePath()
        {
            var dialog = new SaveFileDialog();
            var fileTypeText = Translator.TranslateString("lblAusgabePDFText");
            dialog.Filter = string.Format("{0} (*.pdf)|*.pdf", fileTypeText);
            dialog.InitialDirectory = Path.GetDirectoryName(PdfPath);
            dialog.FileName = Path.GetFileName(PdfPath);
            dialog.CheckFileExists = false;
            dialog.CheckPathExists = true;
            if (dialog.ShowDialog() == true)
            {
                BusinessAccess.Session.SelectedPdfDialogPath = Path.GetDirectoryName(dialog.FileName);
                PdfPath = dialog.FileName;
            }
        }

        /// <summary>
        /// The messages report alone is not enough: at least the overview or the checklist must be
        /// selected. Example: only messages selected fails validation. In PDF mode the path must
        /// also be non-empty.
        /// </summary>
        protected override bool OnInputValidated()
        {
            var isEnabled = true;

            // At least one item has to be selected
            isEnabled &= (IsProjectOverviewSelected || IsChecklistSelected);

            // If selected, a valid filepath has to be provided.
            isEnabled &= IsPrintingSelected || !string.IsNullOrEmpty(PdfPath);
            return isEnabled;
        }
        #endregion
    }
}

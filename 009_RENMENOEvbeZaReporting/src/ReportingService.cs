/*
 * Builds the printable report for a project. GetReport collects three sets of print-adapter data
 * from the project, the user settings and the result provider. It hands them, with the chosen
 * documents and paper size, to ProjectReport and copies the rendered pages into a new report
 * document. GetOverviewData fills letterhead, project, subproject, generator, inverter and
 * result-field data; GetChecklistData makes one checklist per subinstallation of the non-virtual
 * subprojects; GetEvaluationMessagesData groups the messages marked for project print by project,
 * subproject, generator and subinstallation. Shared helpers translate keys through one translation
 * manager, turn missing values into "---" and load state icons and images from embedded resources
 * as byte arrays.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.Messages;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;
using RENMENO.EvbeZa.Reporting.ActiveReports;
using RENMENO.EvbeZa.Reporting.Adapters;
using StringPrintAdapter = RENMENO.EvbeZa.Reporting.Adapters.StringPrintAdapter;

namespace RENMENO.EvbeZa.Reporting
{
    /// <summary>
    /// Holds the project, settings and result provider given at construction and reads their
    /// properties only when GetReport runs, so a report reflects the project as it is at that call.
    /// </summary>
    public class ReportingService : IReportingService
    {
        #region Fields

        /// <summary>
        /// Source of all project, subproject, generator and subinstallation data. Checklist helpers
        /// also read it through this field even where a project parameter is passed, e.g. grid
        /// voltage in SetSubinstallationDetails and SetMppTrackerLabels.
        /// </summary>
        private ProjectPresentationAdapter project;

        /// <summary>
        /// Letterhead flag, picture, text and info, read only by GetOverviewData.
        /// </summary>
        private UserSettingsPresentationAdapter settings;

        /// <summary>
        /// Computes the values for the project's selected result fields in GetOverviewData.
        /// </summary>
        private IResultProvider resultProvider;

        /// <summary>
        /// Instance translation helpers go through this field; the static GetValue uses
        /// TranslationManager.Instance directly because it has no instance to read from.
        /// </summary>
        private ITranslationManager translator;
        
        #endregion

        #region Constructor
        
        /// <summary>
        /// References are stored as given without checks; all three must be non-null before
        /// GetReport is called, because the data builders dereference them directly.
        /// </summary>
        public ReportingService(ProjectPresentationAdapter project, IResultProvider resultProvider, UserSettingsPresentationAdapter settings)
        {
            this.project = project;
            this.settings = settings;
            this.resultProvider = resultProvider;

            // The translator is taken from the process-wide singleton instead of being passed in.
            this.translator = RENMENO.EvbeZa.Internationalization.TranslationManager.Instance;
        }

        #endregion

        #region Implementation of IReportingService

        /// <summary>
        /// Returns an intance of IReport containing the pages of the requested documents in paper format.
        /// </summary>
        /// <param name="documents">ReportDocuments, which should be included in the report.</param>
        /// <param name="size">Paper format of the pages.</param>
        public IReport GetReport(ReportDocuments documents, PaperKind size)
        {
            // Empty container that receives the rendered pages and is returned to the caller.
            var report = new Implementation.ReportDocument();

            // All three data sets are built before rendering, whichever documents are requested;
            // the overview and evaluation-message lists each hold exactly one adapter, the
            // checklist list one per subinstallation.
            var projectReport = new ProjectReport(GetOverviewData(), GetChecklistData(), GetEvaluationMessagesData(), documents, size);

            // Only the pages are copied from the rendered project report into the returned
            // document.
            report.Pages.AddRange(projectReport.Document.Pages);
            
            return report;
        }

        /// <summary>
        /// In ActiveReports the first call of a print method takes some time.
        /// This initialization call decreases the runtime of other calls.
        /// </summary>
        public static void Initialize()
        {
            // The objects are discarded at once; only their construction matters, so the method
            // has no other effect and can be called early, e.g. at startup.
            var pdfExport = new DataDynamics.ActiveReports.Export.Pdf.PdfExport();
            var document = new DataDynamics.ActiveReports.Document.Document();
        }

        #endregion
        
        #region Private Methods

        #region Evaluation Messages

        /// <summary>
        /// Returns one adapter holding header texts, the footer version and a list of groups: a
        /// root group for the project, then one group per non-virtual subproject that has at least
        /// one printable message. At every level only messages whose Display includes ProjectPrint
        /// are taken.
        /// </summary>
        IList<EvaluationMessagesPrintAdapter> GetEvaluationMessagesData()
        {
            // The root report adapter
            var adapter = new EvaluationMessagesPrintAdapter
            {
                EvaluationMessagesLabel = Translate("grbTPHinweiseText"),

                ProjectName = Format("{0}: {1}", Translate("lblProjektNameText"), project.Name),
                ProjectNumber = Format("{0}: {1}", Translate("lblProjektNummerText"), project.ProjectNumber),
                ProjectFile = Format("{0}: {1}", Translate("DruckTxt07"), GetValue(project.FileName))
            };

            // The location line is set only when both country and location exist; otherwise it
            // stays unset.
            if (project.Country != null && project.Location != null)
            {
                adapter.ProjectLocation = Format("{0}: {1} / {2}", Translate("lblPVStandortText"),
                    project.Country.CountryName, project.Location.LocationName);
            }

            // Add footer text
            var version = System.Reflection.Assembly.GetCallingAssembly().GetName().Version;

            // Footer version comes from the assembly reported by GetCallingAssembly; the #00
            // format pads the minor part to two digits, so minor 2 prints as 02.
            adapter.Version = Format("Sunny Design {0}.{1:#00}.{2}.{3}", version.Major, version.Minor, version.Build, (Revision)version.Revision); ;

            #region Generator and Inverter specific messages

            // Rootlevel group
            var rootGroup = new EvaluationMessagesGroupPrintAdapter
            {
                Name = project.Name,
                StateIcon = GetStateIconBytes(project.ProjectState.State)
            };

            // Root messages
            foreach (var message in project.EvaluationMessages.Where(x => x.Display.Contains(DisplayType.ProjectPrint)))
            {
                // Each project-level message becomes its own item with its own state icon, its key
                // and values translated together.
                rootGroup.Messages.Add(new EvaluationMessagesItemPrintAdapter
                    {
                        Messages = TranslateFormatted(message.Key, message.Values),
                        StateIcon = GetStateIconBytes(message.Type)
                    });
            }

            // The root group is added even when it holds no messages, unlike the subproject groups
            // below.
            adapter.Groups.Add(rootGroup);

            // Virtual subprojects are left out of the printout here and in the overview and
            // checklists.
            var subprojects = project.Subprojects.Where(x => x.IsVirtual == false);

            // Subproject-level groups
            foreach (var subproject in subprojects)
            {
                // The group icon comes from the subproject state, independent of the icons of the
                // messages it holds.
                var subgroup = new EvaluationMessagesGroupPrintAdapter
                    {
                        Name = subproject.Name,
                        StateIcon = GetStateIconBytes(subproject.SubprojectState.State)
                    };

                // Subproject-level group messages
                foreach (var subgroupMessage in subproject.EvaluationMessages.Where(x => x.Display.Contains(DisplayType.ProjectPrint)))
                {
                    // Subproject messages go straight into the group, one item per message.
                    subgroup.Messages.Add(new EvaluationMessagesItemPrintAdapter
                        {
                            Messages = TranslateFormatted(subgroupMessage.Key, subgroupMessage.Values),
                            StateIcon = GetStateIconBytes(subgroupMessage.Type)
                        });
                }
                
                // Generator-level messages
                foreach (var generator in subproject.Generators)
                {
                    // Deferred query; it is enumerated twice, once by Count and once by Select.
                    var generatorEvaluationMessages = generator.EvaluationMessages.Where(x => x.Display.Contains(DisplayType.ProjectPrint));

                    // Generators without printable messages get no item.
                    if (generatorEvaluationMessages.Count() > 0)
                    {
                        // All of a generator's messages merge into one item titled by the
                        // generator name and separated by a blank line; two messages A and B print
                        // as A, an empty line, then B.
                        subgroup.Messages.Add(new EvaluationMessagesItemPrintAdapter
                            {
                                Title = generator.Name,
                                StateIcon = GetStateIconBytes(generator.GeneratorState.State),
                                Messages = string.Join(Environment.NewLine + Environment.NewLine, generatorEvaluationMessages.Select(x => TranslateFormatted(x.Key, x.Values)))
                            });
                    }
                }

                

                // Inverter / Subinstallation -level messages
                foreach (var inverter in subproject.Subinstallations)
                {
                    // Same pattern as for generators, applied to each subinstallation with its own
                    // state icon.
                    var subinstallationEvaluationMessages = inverter.EvaluationMessages.Where(x => x.Display.Contains(DisplayType.ProjectPrint));

                    if (subinstallationEvaluationMessages.Count() > 0)
                    {
                        subgroup.Messages.Add(new EvaluationMessagesItemPrintAdapter
                            {
                                Title = inverter.Name,
                                StateIcon = GetStateIconBytes(inverter.SubinstallationState.State),
                                Messages = string.Join(Environment.NewLine + Environment.NewLine, subinstallationEvaluationMessages.Select(x => TranslateFormatted(x.Key, x.Values)))
                            });
                    }
                }

                // Don't add empty groups
                if (subgroup.Messages.Count > 0)
                {
                    // A subproject group is added only if its own, generator or subinstallation
                    // messages produced at least one item.
                    adapter.Groups.Add(subgroup);
                }
            }
            #endregion

            // The list always holds exactly this one adapter.
            return new List<EvaluationMessagesPrintAdapter> { adapter };
        }

        #endregion

        #region Overview
        
        /// <summary>
        /// Builds the single overview adapter: letterhead, customer, project header, generator and
        /// inverter rows per non-virtual subproject, and the selected result fields laid out in two
        /// columns.
        /// </summary>
        IList<OverviewPrintAdapter> GetOverviewData()
        {
            var adapter = new OverviewPrintAdapter();

            // Set logo
            if (settings.LetterHeadHasPicture)
            {
                // The picture is copied only when the settings flag is set, even if a picture is
                // stored.
                adapter.LetterheadLogo = settings.LetterHeadPicture;
            }

            if (!string.IsNullOrEmpty(settings.LetterHead))
            {
                // Lines become one line joined by " • ": carriage returns are removed, then the
                // text is split on line feeds dropping empty lines, so "A\r\nB\r\n\r\nC" gives "A
                // • B • C". The full multiline text is kept in LetterheadText.
                adapter.LetterheadLine = string.Join(" • ", settings.LetterHead.Replace("\r", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
                adapter.LetterheadText = settings.LetterHead;
            }

            if (!string.IsNullOrEmpty(settings.LetterHeadInfo))
            {
                // Info is appended after a blank line, onto the letterhead text when one was set.
                adapter.LetterheadText += Format("\r\n\r\n{0}", settings.LetterHeadInfo);
            }

            // Logo and Contact information 
            if (!string.IsNullOrEmpty(project.Customer))
            {
                // Customer text is copied only when non-empty.
                adapter.CustomerAddress = project.Customer;
            }

            if (project.Location != null && project.Location.IsWeatherDataUserDefined)
            {
                // A weather-data note is added only for user-defined weather data and shows its
                // reference.
                adapter.ImportedWeatherData = Format("{0} ({1})", Translate("rdbOrtUserDatenText"), project.Location.Reference);
            }

            // Project related data
            adapter.ProjectName = project.Name;
            // GetValue turns a missing number or file name into "---".
            adapter.ProjectNumber = GetValue(project.ProjectNumber);
            adapter.ProjectFile = GetValue(project.FileName);

            if (project.Country != null && project.Location != null)
            {
                adapter.ProjectLocation = Format("{0}: {1} / {2}", Translate("lblPVStandortText"), project.Country.CountryName,
                                                 project.Location.LocationName);
            }

            // The grid voltage line is set whether or not a location exists.
            adapter.LocationVoltage = Format("{0}: {1}", Translate("CheckList5Text"), project.GridVoltageFullString);
            
            // Common texts
            adapter.ProjectNameLabel = TranslateLabel("lblProjektNameText");
            adapter.ProjectNumberLabel = TranslateLabel("lblProjektNummerText");
            adapter.ProjectFileLabel = TranslateLabel("DruckTxt07");
            adapter.ProjectNotesLabel = TranslateLabel("DruckTxt03");
            
            // Notes are copied only when the comment is non-empty; the notes label is set
            // regardless.
            if (!string.IsNullOrEmpty(project.Comment))
            {
                adapter.ProjectNotes = project.Comment;
            }

            adapter.SignatureLabel = Translate("DruckTxt04");
            adapter.LegalNotice = Format("*{0}", Translate("lblErgNutzungText"));

            // Add footer text
            var version = System.Reflection.Assembly.GetCallingAssembly().GetName().Version;

            adapter.Version = Format("Sunny Design {0}.{1:#00}.{2}.{3}", version.Major, version.Minor, version.Build, (Revision)version.Revision);
            
            // Subproject and Generator data
            foreach (var subproject in project.Subprojects.Where(x => x.IsVirtual == false))
            {
                var subProjectAdapter = new SubProjectPrintAdapter();
                
                
                // The ID is the index in the full subproject list, virtual ones included, so IDs
                // can skip numbers: with subprojects [virtual, A, B] the IDs are 1 and 2.
                subProjectAdapter.SubProjectID = project.Subprojects.IndexOf(subproject);

                if (!string.IsNullOrEmpty(subproject.Name))
                {
                    // A lone non-virtual subproject gets the plain headline; with several, its
                    // name is appended to tell them apart. An unnamed subproject gets no headline
                    // at all.
                    if (project.Subprojects.Where(x => x.IsVirtual == false).Count() == 1)
                    {
                        subProjectAdapter.SubProjectHeadline = Translate("DruckTxt01");
                    }
                    else
                    {
                        subProjectAdapter.SubProjectHeadline = Format("{0} {1}", Translate("DruckTxt01"), subproject.Name);
                    }
                }

                // Generator details
                foreach (var generator in subproject.Generators)
                {
                    var generatorAdapter = new GeneratorPrintAdapter();

                    // Title of generator
                    generatorAdapter.GeneratorName = string.Empty;

                    // Name parts are appended only when present: 12 modules of maker M, model P,
                    // named G1 give "12 x M P (G1)"; with nothing set the name stays empty.
                    if (generator.UsedModules != null)
                    {
                        generatorAdapter.GeneratorName += Format("{0} x ", generator.UsedModules);
                    }

                    if (generator.PvModule != null)
                    {
                        generatorAdapter.GeneratorName += Format("{0} {1} ", generator.PvModule.Manufacturer, generator.PvModule.Name);
                    }

                    if (!string.IsNullOrEmpty(generator.Name))
                    {
                        generatorAdapter.GeneratorName += Format("({0})", generator.Name);
                    }

                    // Detail line of generator
                    generatorAdapter.GeneratorDetails = String.Empty;

                    // Semicolons in the direction summary are shown as commas; the mounting type
                    // is translated from its object value.
                    generatorAdapter.GeneratorDetails = Format("{0}, ", generator.DirectionSummaryStringLabel.Replace(';', ','));
                    generatorAdapter.GeneratorDetails += Format("{0}: {1}", Translate("lblPVMontageartText"), TranslateObject(generator.Installation));

                    if (generator.PeakPower != null)
                    {
                        // Peak power is appended only when set, using its measured-value form.
                        generatorAdapter.GeneratorDetails += Format(", {0}: {1}", Translate("rdbPVLeistungText"), generator.PeakPowerMeasuredValue);
                    }

                    subProjectAdapter.Generators.Add(generatorAdapter);
                }

                // Inverter details
                foreach (var subinstallation in subproject.Subinstallations)
                {
                    // Each subinstallation gets one inverter row with the same translated
                    // headline, the inverter's small image and the subinstallation name.
                    var inverterAdapter = new InverterPrintAdapter();
                    inverterAdapter.InverterTypeHeadline = TranslateLabel("grbWRWechselrichterText");
                    inverterAdapter.InverterTypeImage = subinstallation.Inverter.SmallImage;
                    inverterAdapter.InverterTypeName = subinstallation.Name;

                    subProjectAdapter.Inverters.Add(inverterAdapter);
                }

                // Subproject state warning
                if (subproject.SubprojectState.State == ProjectItemState.Error)
                {
                    // The warning appears only for subprojects in Error state; the state message
                    // is itself a key, translated before being inserted into the warning text.
                    subProjectAdapter.SubProjectStateWarning = TranslateFormatted("DruckTxt06", Translate(subproject.SubprojectState.Message));
                }
                
                //Add adapter to list after details have been computed
                adapter.SubProjects.Add(subProjectAdapter);
            }

            // Results
            var ResultFields = new List<ResultFieldPrintAdapter>();

            // Values are read by position, so the provider must return one value per selected
            // field in the same order; a shorter list throws when indexed below.
            IList<ResultValue> results = this.resultProvider.GetValueList(project, project.SelectedResultFields);

            for (int i = 0; i < project.SelectedResultFields.Count; i++)
            {
                // Fields fill column 1 first, and the split point is half the count rounded away
                // from zero. With 5 fields, 2.5 rounds to 3, so indices 0–2 go in column 1 and 3–4
                // in column 2.
                ResultFieldPrintAdapter field = new ResultFieldPrintAdapter()
                {
                    Headline = Format("{0}", Translate("DruckTxt02")),
                    ResultFieldLabel = Format("{0}:", results[i].Identifier.Name),
                    ResultFieldValue = Format("{0}", results[i].Value),
                    ColumnNumber = i < Math.Round((double)project.SelectedResultFields.Count / 2, MidpointRounding.AwayFromZero) ? "1" : "2",
                };

                ResultFields.Add(field);
            }

            // For an odd count, an empty field is appended to column 2 so both columns have equal
            // length; with 5 fields column 2 then has 3 entries. Zero fields produce no entries.
            if (project.SelectedResultFields.Count % 2 != 0)
            {
                ResultFieldPrintAdapter field = new ResultFieldPrintAdapter();

                field.ColumnNumber = "2";

                ResultFields.Add(field);
            }

            adapter.ResultFields = ResultFields;

            return new List<OverviewPrintAdapter> { adapter };
        }

        #endregion

        #region Checklists

        /// <summary>
        /// Builds one checklist adapter per subinstallation of every non-virtual subproject,
        /// numbered from 0 across the whole project in iteration order. Each carries the repeated
        /// project header, labels, inverter values, one string row per MPP tracker, help notes and
        /// a state image.
        /// </summary>
        List<ChecklistPrintAdapter> GetChecklistData()
        {
            int checklistCounter = 0;

            List<ChecklistPrintAdapter> checklistData = new List<ChecklistPrintAdapter>();

            foreach (var subproject in project.Subprojects.Where(x => x.IsVirtual == false))
            {
                foreach (var inverter in subproject.Subinstallations)
                {
                    //// Create main adapter
                    ChecklistPrintAdapter checklistPrintAdapter = new ChecklistPrintAdapter();

                    //// Add statics only contained once
                    checklistPrintAdapter.ChecklistID = checklistCounter++;
                    SetChecklistLabels(checklistPrintAdapter);

                    //// Add project details
                    SetProjectDetails(checklistPrintAdapter, this.project);
                    
                    // Add sub project details
                    if (!string.IsNullOrEmpty(subproject.Name))
                    {
                        checklistPrintAdapter.SubProjectName = Format("{0}", subproject.Name);
                    }

                    // Must be set before SetSubinstallationLabels and SetSubinstallationDetails,
                    // which read this flag back from the adapter to decide whether to fill the
                    // cutoff fields.
                    checklistPrintAdapter.ApplyEffectivePowerCutoff = this.project.ApplyEffectivePowerCutoff;
                    // Inverter related data
                    checklistPrintAdapter.SubinstallationIsUtilizingReacPower = inverter.Inverter.IsUtilizingReacPower;
                    SetSubinstallationLabels(checklistPrintAdapter, inverter);
                    SetSubinstallationDetails(checklistPrintAdapter, inverter);

                    // Fill string details (strings per mppTracker
                    StringPrintAdapter stringPrintAdapter = new StringPrintAdapter();
                    // This adapter holds the column labels of the string table; its fields carry
                    // label text rather than values.
                    SetMppTrackerLabels(stringPrintAdapter, inverter);
                    checklistPrintAdapter.SubinstallationStringLabels = stringPrintAdapter;

                    // Each MPP tracker yields one row, in the subinstallation's tracker order.
                    foreach (MPPTrackerPresentationAdapter mppTracker in inverter.MPPTrackers)
                    {
                        StringPrintAdapter stringAdapter = new StringPrintAdapter();

                        SetMppTrackerDetails(stringAdapter, mppTracker);
                        checklistPrintAdapter.SubinstallationStrings.Add(stringAdapter);
                    }

                    // Inverter help states
                    SetSubinstallationHelpState(checklistPrintAdapter, inverter);
                    
                    SDSubinstallationState state = inverter.ElectricalState;

                    // The image is picked from the electrical state; an unmapped state yields an
                    // empty byte array rather than null.
                    checklistPrintAdapter.SubinstallationStateImage = GetStateImage(state);

                    checklistPrintAdapter.InverterImage = inverter.Inverter.LargeImage;
                    checklistPrintAdapter.InverterName = inverter.Inverter.Name;

                    // Add footer text
                    Version version = System.Reflection.Assembly.GetCallingAssembly().GetName().Version;

                    checklistPrintAdapter.Version = Format("Sunny Design {0}.{1:#00}.{2}.{3}", version.Major, version.Minor, version.Build, (Revision)version.Revision);

                    //// Add printAdapter
                    checklistData.Add(checklistPrintAdapter);
                }
            }

            return checklistData;
        }
        
        /// <summary>
        /// Fixed texts, identical on every checklist.
        /// </summary>
        void SetChecklistLabels(ChecklistPrintAdapter adapter)
        {
            adapter.ChecklistLabel = Translate("grbTPChecklisteText");
            adapter.ChecklistOverviewLabel = Translate("DruckTxt01");
            adapter.ChecklistDetailsLabel = Translate("DruckTxt02");
            adapter.GeneratorsLabel = TranslateLabel("lblPVModultypText");
        }

        /// <summary>
        /// Fills the header lines from the given project; the location line is left unset when
        /// country or location is missing.
        /// </summary>
        void SetProjectDetails(ChecklistPrintAdapter adapter, ProjectPresentationAdapter project)
        {
            adapter.ProjectName = Format("{0}: {1}", Translate("lblProjektNameText"), project.Name);
            adapter.ProjectNumber = Format("{0}: {1}", Translate("lblProjektNummerText"), project.ProjectNumber);
            adapter.ProjectFile = Format("{0}: {1}", Translate("DruckTxt07"),  GetValue(project.FileName));

            if (project.Country != null && project.Location != null)
            {
                adapter.ProjectLocation = Format("{0}: {1} / {2}", Translate("lblPVStandortText"), project.Country.CountryName, project.Location.LocationName);
            }
            else
            {
                TranslateLabel("lblPVStandortText");
            }

            SetProjectTemperatures(adapter, project);
        }

        /// <summary>
        /// Chooses one set of three temperatures: local (ambient) values when the project uses
        /// local temperatures, otherwise cell values. The min, design and max labels are shared by
        /// both.
        /// </summary>
        void SetProjectTemperatures(ChecklistPrintAdapter adapter, ProjectPresentationAdapter project)
        {
            //// Cell or local temperatures
            if (project.UsesLocalTemperatures)
            {
                adapter.PvTemperaturLabel = TranslateLabel("lblPVTemperaturSurroundText");
                adapter.PvTemperaturLow = Format("{0}: {1}", Translate("lblPVTempMinText"),
                    project.TempLocMinMeasuredValue);
                adapter.PvTemperaturMid = Format("{0}: {1}", Translate("lblPVTempArbeitText"),
                    project.TempLocDesignMeasuredValue);
                adapter.PvTemperaturHigh = Format("{0}: {1}", Translate("lblPVTempMaxText"),
                    project.TempLocMaxMeasuredValue);
            }
            else
            {
                adapter.PvTemperaturLabel = TranslateLabel("lblPVTemperaturText");

                adapter.PvTemperaturLow = Format("{0}: {1}", Translate("lblPVTempMinText"),
                    project.TempCellMinMeasuredValue);
                adapter.PvTemperaturMid = Format("{0}: {1}", Translate("lblPVTempArbeitText"),
                    project.TempCellDesignMeasuredValue);
                adapter.PvTemperaturHigh = Format("{0}: {1}", Translate("lblPVTempMaxText"),
                    project.TempCellMaxMeasuredValue);
            }
        }

        /// <summary>
        /// Labels depend on the inverter: without reactive power the AC power label is a fixed
        /// translation, with it the subinstallation's own effective label. The power factor label
        /// is empty without reactive power.
        /// </summary>
        void SetSubinstallationLabels(ChecklistPrintAdapter adapter, SubinstallationPresentationAdapter subinstallation)
        {
            adapter.SubinstallationGeneratorPeakLabel = TranslateLabel("CheckList0Text");
            adapter.SubinstallationModuleCountLabel = TranslateLabel("CheckList6Text");
            adapter.SubinstallationInverterCountLabel = TranslateLabel("CheckList2Text");
            adapter.SubinstallationMaxDCPowerLabel = subinstallation.Inverter.MaxDcPowerLabel;
            
            // Relies on ApplyEffectivePowerCutoff having already been copied to the adapter by
            // GetChecklistData.
            if (adapter.ApplyEffectivePowerCutoff)
	        {
                adapter.SubinstallationACPowerCutoffLabel = TranslateLabel("CheckList31Text");
	        }

            if (subinstallation.Inverter.IsUtilizingReacPower == false)
            {
                adapter.SubinstallationMaxACPowerLabel = TranslateLabel("systemTxt8");
            }
            else
            {
                adapter.SubinstallationMaxACPowerLabel = subinstallation.MaxAcPowerEffectiveLabel;
            }

            adapter.SubinstallationGridVoltageLabel = TranslateLabel("CheckList5Text");
            adapter.SubinstallationNomPowerRatioLabel = TranslateLabel("ErgList7Text");

            if (subinstallation.Inverter.IsUtilizingReacPower == true)
            {
                adapter.SubinstallationPowerFactorLabel = TranslateLabel("CheckList20Text");
            }
            else
            {
                adapter.SubinstallationPowerFactorLabel = string.Empty;
            }

        }

        /// <summary>
        /// Values mirror the labels from SetSubinstallationLabels under the same reactive-power and
        /// cutoff conditions, so each label has a matching value.
        /// </summary>
        void SetSubinstallationDetails(ChecklistPrintAdapter adapter, SubinstallationPresentationAdapter subinstallation)
        {
            adapter.GeneratorsInverter = subinstallation.Name;
            adapter.SubinstallationGeneratorPeak = subinstallation.PGenMeasuredValue;
            // Counts go through GetValue, so a missing count prints "---".
            adapter.SubinstallationModuleCount = GetValue(subinstallation.ModulesTotalConnected);
            adapter.SubinstallationInverterCount = GetValue(subinstallation.InverterCount);
            adapter.SubinstallationMaxDCPower = subinstallation.PInvDCmaxMeasuredValue;

            if (adapter.ApplyEffectivePowerCutoff)
            {
                adapter.SubinstallationACPowerCutoff = subinstallation.ACPowerCutoffMeasuredValue;
            }


            // Without reactive power the plain maximum AC power is shown; with it, the effective
            // value.
            if (subinstallation.Inverter.IsUtilizingReacPower == false)
            {
            	adapter.SubinstallationMaxACPower = subinstallation.PInvACmaxMeasuredValue;
            }
            else
            {
                adapter.SubinstallationMaxACPower = subinstallation.PInvAcEffectiveMeasuredValue;
            }
            
            // Grid voltage comes from the project field and is the same for every subinstallation.
            adapter.SubinstallationGridVoltage = project.InternalGridVoltageMeasuredValue;
            adapter.SubinstallationNomPowerRatio = subinstallation.NomPowerRatioMeasuredValue;
            // The ratio icon is set only when a ratio exists, and boundaries count as Ok. With min
            // 0.8 and max 1.2, a value of 1.2 is Ok and 1.25 gives Warning.
            if (subinstallation.NomPowerRatio != null)
            {
                if (subinstallation.NomPowerRatioMeasuredValue.Value < subinstallation.NomPowerRatioMin.Value || subinstallation.NomPowerRatioMeasuredValue.Value > subinstallation.NomPowerRatioMax.Value)
                {
                    adapter.SubinstallationNomPowerRatioState = GetStateIconBytes(ProjectItemState.Warning);
                }
                else
                {
                    adapter.SubinstallationNomPowerRatioState = GetStateIconBytes(ProjectItemState.Ok);
                }
            }

            if (subinstallation.Inverter.IsUtilizingReacPower == true)
            {
                // The power factor value is filled only with reactive power, matching its label.
                adapter.SubinstallationPowerFactor = GetValue(subinstallation.PowerFactor);
            }
        }

        /// <summary>
        /// Fills the label row of the string table; some labels depend on the project grid and on
        /// the subinstallation's voltage source and short-circuit data.
        /// </summary>
        void SetMppTrackerLabels(StringPrintAdapter adapter, SubinstallationPresentationAdapter subinstallation)
        {
            adapter.GeneratorName = TranslateLabel("CheckList23Text");
            adapter.StringQuantity = TranslateLabel("CheckList18Text");
            adapter.StringModuleCount = TranslateLabel("DruckTxt10");
            adapter.StringPower = TranslateLabel("CheckList8Text");
            adapter.StringMidTempMppVoltage = TranslateLabel("CheckList24Text");
            adapter.StringLowTempMppVoltage = TranslateLabel("CheckList25Text");

            if (project.PowerGrid != null)
            {
                // With a grid, the minimum MPP voltage label includes the grid voltage through a
                // formatted key; the label ends with a colon either way.
                adapter.StringMinMppVoltage = Format("{0} {1}:", Translate("CheckList13aText"), TranslateFormatted("CheckList13bText", project.InternalGridVoltageMeasuredValue));
            }
            else
            {
                adapter.StringMinMppVoltage = TranslateLabel("CheckList13aText");
            }

            adapter.StringNeutralVoltage = TranslateLabel("CheckList14Text");

            // The source name is inserted only when known; otherwise the key is filled with a bare
            // colon.
            if (subinstallation.USysMaxSource != USysMaxSource.Unknown)
            {
                adapter.StringMaxDcVoltage = TranslateFormatted("CheckList15Text", Format("{0}:", subinstallation.USysMaxSourceName));
            }
            else
            {
                adapter.StringMaxDcVoltage = TranslateFormatted("CheckList15Text", ":");
            }

            adapter.StringMaxGeneratorPower = TranslateLabel("CheckList16Text");
            adapter.StringMaxDcPower = TranslateFormatted("CheckList17Text", ":");

            // Short-circuit labels appear only when the subinstallation has short-circuit data;
            // SetMppTrackerDetails fills the matching values under the same condition.
            if (subinstallation.HasShortCircuitCurrent)
            {
                adapter.StringPvShortPower = TranslateLabel("CheckList27Text");

                adapter.StringInvShortPower = TranslateFormatted("CheckList26Text", ":");
            }
        }

        /// <summary>
        /// Fills one row for an MPP tracker from its connected subgenerator, that subgenerator's
        /// parent generator and the tracker's parent subinstallation. A tracker without a
        /// subgenerator gets "---" for every subgenerator value; subinstallation values and state
        /// icons are still filled.
        /// </summary>
        void SetMppTrackerDetails(StringPrintAdapter adapter, MPPTrackerPresentationAdapter mppTracker)
        {
            SubgeneratorPresentationAdapter subgenerator = mppTracker.ConnectedSubgenerator;
            GeneratorPresentationAdapter generator = subgenerator != null ? (GeneratorPresentationAdapter)subgenerator.Parent : null;
            // The parent is cast directly, so the tracker's parent must be a subinstallation.
            SubinstallationPresentationAdapter subinstallation = (SubinstallationPresentationAdapter)mppTracker.Parent;

            // The headline is the translated input label for the tracker letter, followed by a
            // colon.
            adapter.StringHeadline = Format("{0}:", TranslateFormatted("KEY_EingangX", mppTracker.IndexLetter));

            adapter.StringQuantity = GetValue(subgenerator, x => x.StringCount);
            adapter.StringModuleCount = GetValue(subgenerator, x => x.ModulesPerString);
            adapter.StringPower = GetValue(subgenerator, x => x.PGenMeasuredValue);
            adapter.StringLowTempMppVoltage = GetValue(subgenerator, x => x.UGenMPPminMeasuredValue);
            adapter.StringMidTempMppVoltage = GetValue(subgenerator, x => x.UGenMPPdesMeasuredValue);
            // Minimum MPP and maximum DC voltage come from the subinstallation, so every row of
            // one checklist shows the same values there.
            adapter.StringMinMppVoltage = subinstallation.MinMPPVoltageMeasuredValue;
            adapter.StringNeutralVoltage = GetValue(subgenerator, x => x.UGen0TMinMeasuredValue);
            adapter.StringMaxDcVoltage = subinstallation.USysMaxMeasuredValue;
            adapter.StringMaxGeneratorPower = GetValue(subgenerator, x => x.IGenDCMaxMeasuredValue);
            adapter.StringMaxDcPower = mppTracker.IInverterDCMaxPermMeasuredValue;

            if (subinstallation.HasShortCircuitCurrent)
            {
                adapter.StringPvShortPower = GetValue(subgenerator, x => x.IGenDCSCMaxMeasuredValue);
                // The inverter short-circuit current is looked up by tracker index in the
                // inverter's per-input list.
                adapter.StringInvShortPower = GetValue(subinstallation.Inverter.IInvSCMaxMeasuredValues[mppTracker.Index]);
            }

            adapter.GeneratorHeadline = Format("{0}:", mppTracker.IndexLetter);

            // Must run after StringHeadline is set above, because the generator headline is built
            // from it.
            SetMppGeneratorDetails(adapter, generator, subgenerator);
            SetMppStateIcons(adapter, mppTracker);
        }

        /// <summary>
        /// The generator name falls back to "---" without a generator. A named generator adds its
        /// name to the headline and a detail line; an unnamed or missing one gets " ---" appended
        /// instead.
        /// </summary>
        void SetMppGeneratorDetails(StringPrintAdapter adapter, GeneratorPresentationAdapter generator, SubgeneratorPresentationAdapter subgenerator)
        {
            adapter.GeneratorHeadline = adapter.StringHeadline;
            adapter.GeneratorName = GetValue(generator, x => x.Name);

            if (generator != null && !string.IsNullOrEmpty(generator.Name))
            {
                adapter.GeneratorHeadline += Format(" {0}", generator.Name);

                adapter.GeneratorManufacturer = GetValue(generator, x => x.PvModule.Manufacturer);
                adapter.GeneratorType = GetValue(generator, x => x.PvModule.Name);
                adapter.GeneratorAngles = generator.DirectionSummaryStringLabel.Replace(';', ',');
                adapter.GeneratorInstallation = Format("{0}: {1}", Translate("lblPVMontageartText"), GetValue(generator.Installation));
                // Joins the module line, angles and installation with commas; a null module count
                // prints as 0, e.g. "0 x M P, …". The subgenerator is non-null here because the
                // generator was taken from its parent.
                adapter.GeneratorDetails = string.Join(", ", new [] { string.Format("{0} x {1} {2}", subgenerator.ModulesGen ?? 0, adapter.GeneratorManufacturer, adapter.GeneratorType),

                                                                      adapter.GeneratorAngles,
                                                                      
                                                                      adapter.GeneratorInstallation
                                                                     });
            }
            else
            {
                adapter.GeneratorHeadline += " ---";
            }
            
        }

        /// <summary>
        /// One icon per checked value, each from the tracker's own state for that value.
        /// </summary>
        void SetMppStateIcons(StringPrintAdapter adapter, MPPTrackerPresentationAdapter mppTracker)
        {
            adapter.LowTempMppVoltageStateIcon = GetStateIconBytes(mppTracker.UGenMPPMinState.State);
            adapter.MidTempMppVoltageStateIcon = GetStateIconBytes(mppTracker.UGenMPPDesState.State);
            adapter.NeutralVoltageStateIcon = GetStateIconBytes(mppTracker.UGen0TminState.State);
            adapter.MaxGeneratorPowerStateIcon = GetStateIconBytes(mppTracker.IGenDCmaxState.State);
        }

        /// <summary>
        /// The ratio note is the subinstallation state message as is. The configuration note joins
        /// all help messages, each translated and followed by a blank line, so it ends with two
        /// line breaks when any message exists and is empty when none does.
        /// </summary>
        void SetSubinstallationHelpState(ChecklistPrintAdapter adapter, SubinstallationPresentationAdapter subinstallation)
        {
            adapter.NoteNomPowerRatio = subinstallation.SubinstallationStateMessage;

            var sb = new System.Text.StringBuilder();
            foreach (var message in GetConfigurationHelpMessages(subinstallation))
            {
                sb.Append(TranslateFormatted(message.MessageText, message.Values)).Append("\r\n\r\n");
            }

            adapter.NoteGeneratorConfiguration = sb.ToString();
        }

        /// <summary>
        /// Messages are either one SingleMessage or a container whose SingleMessage entries are
        /// taken, dropping those with one fixed key; entries of other types are skipped.
        /// </summary>
        private List<SingleMessage> GetConfigurationHelpMessages(SubinstallationPresentationAdapter subinstallation)
        {
            var messages = new List<SingleMessage>();
            if (subinstallation.SubinstallationState.Messages is SingleMessage)
            {
                messages.Add((SingleMessage)subinstallation.SubinstallationState.Messages);
            }
            else if (subinstallation.SubinstallationState.Messages.Messages.Count > 0) //multiple messages
            {
                messages.AddRange(subinstallation.SubinstallationState.Messages.Messages.OfType<SingleMessage>().Where(message => message.MessageText != "hilfeStatus200"));
            }
            
            return messages;
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// string.Format without a provider uses the current culture, so formatted numbers follow
        /// it.
        /// </summary>
        string Format(string formatString, params object[] parameters)
        {
            return string.Format(formatString, parameters);
        }

        string Translate(string key)
        {
            return translator.TranslateString(key);
        }

        /// <summary>
        /// Translated text followed by a colon, used for row and column labels.
        /// </summary>
        string TranslateLabel(string key)
        {
            return Format("{0}:", Translate(key));
        }

        string TranslateObject(object obj)
        {
            return translator.TranslateObject(obj);
        }

        string TranslateFormatted(string key, params object[] values)
        {
            return translator.TranslateFormatted(key, values);
        }

        /// <summary>
        /// Turns any value into display text: null becomes "---", enums are translated, and
        /// everything else uses ToString.
        /// </summary>
        static string GetValue(object value)
        {
            if (value != null)
            {
                if (value is Enum)
                {
                    return TranslationManager.Instance.TranslateObject(value);
                }
                else
                {
                    return value.ToString();
                }
            }
            
            return "---";
        }

        /// <summary>
        /// Applies the selector only when the entity exists, so a missing entity and a null
        /// selected value both print "---".
        /// </summary>
        static string GetValue<T>(T entity, Func<T, Object> expression) where T : IManagedEntityPresentationAdapter
        {
            if (entity != null)
            {
                return GetValue(expression(entity));
            }

            return "---";
        }

        /// <summary>
        /// States without an icon resource throw inside GetStateIconRessourceStream; that is caught
        /// here and gives null, so the item has no icon.
        /// </summary>
        static byte[] GetStateIconBytes(ProjectItemState state)
        {
            try
            {
                var icon = GetStateIconRessourceStream(state);

                return GetBytesFromStream(icon);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Maps message severity to a project state; any type other than Error and Warning uses the
        /// Ok icon.
        /// </summary>
        static byte[] GetStateIconBytes(MessageType messageType)
        {
            switch (messageType)
            {
                case MessageType.Error:
                    return GetStateIconBytes(ProjectItemState.Error);
                case MessageType.Warning:
                    return GetStateIconBytes(ProjectItemState.Warning);
                default:
                    return GetStateIconBytes(ProjectItemState.Ok);
            }
        }

        /// <summary>
        /// Unmapped states give an empty array, not null as GetStateIconBytes does.
        /// </summary>
        static byte[] GetStateImage(SDSubinstallationState state)
        {
            try
            {
                var stateImage = GetStateImageRessourceStream(state);

                return GetBytesFromStream(stateImage);
            }
            catch (InvalidOperationException)
            {
                return new byte[0];
            }
        }

        /// <summary>
        /// Reads the whole stream in blocks of 4096 bytes into an array of its length, so the
        /// stream must support Length. A 10000-byte stream is read as 4096, 4096 and 1808 bytes at
        /// offsets 0, 4096 and 8192.
        /// </summary>
        static byte[] GetBytesFromStream(Stream stream)
        {
            byte[] bytes = new byte[stream.Length];

            long bytesToRead = stream.Length;

            for (int i = 0; i < stream.Length; i += 4096)
            {
                bytesToRead = stream.Length - i;

                stream.Read(bytes, i, bytesToRead < 4096 ? (int)bytesToRead : 4096);
            }

            return bytes;
        }

        /// <summary>
        /// Maps each project state to one of three embedded icons; any other value throws, which
        /// the caller turns into null.
        /// </summary>
        static Stream GetStateIconRessourceStream(ProjectItemState state)
        {
            // InProgress and Undefined share the Ok icon, so only Warning and Error stand out in
            // the printout.
            if (state == ProjectItemState.Ok || state == ProjectItemState.InProgress || state == ProjectItemState.Undefined)
            {
                return GetRessourceStream("RENMENO.EvbeZa.Reporting.StateIcons.ok.png");
            }

            if (state == ProjectItemState.Warning)
            {
                return GetRessourceStream("RENMENO.EvbeZa.Reporting.StateIcons.warning.png");
            }

            if (state == ProjectItemState.Error)
            {
                return GetRessourceStream("RENMENO.EvbeZa.Reporting.StateIcons.error.png");
            }
            
            // it's not possible to be here
            throw new InvalidOperationException("Invalid project state!");
        }

        /// <summary>
        /// Several states share one image: four states map to state_01 and the two hysteresis
        /// states to state_06. States not listed throw InvalidOperationException, which the caller
        /// turns into an empty array.
        /// </summary>
        static Stream GetStateImageRessourceStream(SDSubinstallationState state)
        {
            if (state == SDSubinstallationState.PLowTempLimit || state == SDSubinstallationState.PCutOff || state == SDSubinstallationState.ApplyCosPhi || state == SDSubinstallationState.ApplyOverload)
            {
                return GetRessourceStream("RENMENO.EvbeZa.Reporting.StateImages.state_01.bmp");
            }

            if (state == SDSubinstallationState.RTG0)
            {
                return GetRessourceStream("RENMENO.EvbeZa.Reporting.StateImages.state_02.bmp");
            }

            if (state == SDSubinstallationState.ZfaultMode)
            {
                return GetRessourceStream("RENMENO.EvbeZa.Reporting.StateImages.state_03.bmp");
            }

            if (state == SDSubinstallationState.MPPToolSupply)
            {
                return GetRessourceStream("RENMENO.EvbeZa.Reporting.StateImages.state_04.bmp");
            }

            if (state == SDSubinstallationState.SubinstallationLimit)
            {
                return GetRessourceStream("RENMENO.EvbeZa.Reporting.StateImages.state_05.bmp");
            }

            if (state == SDSubinstallationState.Hyst02QMaxEnable || state == SDSubinstallationState.Hyst02QMaxDisable)
            {
                return GetRessourceStream("RENMENO.EvbeZa.Reporting.StateImages.state_06.bmp");
            }

            if (state == SDSubinstallationState.Init)
            {
                return GetRessourceStream("RENMENO.EvbeZa.Reporting.StateImages.state_07.bmp");
            }

            if (state == SDSubinstallationState.POverMax)
            {
                return GetRessourceStream("RENMENO.EvbeZa.Reporting.StateImages.state_08.bmp");
            }

            // this isn't possible to reach
            throw new InvalidOperationException("Invalid subinstallation state!");
        }

        /// <summary>
        /// Looks up a manifest resource by its full name in the assembly reported by
        /// GetCallingAssembly; the names above must match the embedded resource names exactly,
        /// including case.
        /// </summary>
        static Stream GetRessourceStream(string path)
        {
            return System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(path);
        }

        #endregion

        #endregion
    }
}

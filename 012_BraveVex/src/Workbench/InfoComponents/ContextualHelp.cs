/*
 * Shows context help for whichever area of the project model is visible, built from embedded XAML
 * templates whose %key% placeholders become translated, XML-escaped text. Changes to the model's
 * area-visibility flags, to the selected subinstallation or to the language all run
 * ShowHelpMessages, which resets the message list and picks one template per visible area. When
 * the installation area is visible and a subinstallation is selected, a state-specific template is
 * filled with the nominal power ratio limits. The help-flagged evaluation messages of that
 * subinstallation, its subproject and its project are also collected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Documents;
using System.Windows.Markup;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Workbench.InfoComponents
{
    public class ContextualHelp : InfoComponent
    {
        /// <summary>
        /// The single parsed document. Readers of Document get copies of it, never this instance.
        /// </summary>
        private FlowDocument document;
        public FlowDocument Document
        {
            // we clone it here because a FlowDocument can not be assigned to several panes without cloning it because of design construct of .NET
            get
            { 
                if (document == null)
                    return null;                
                using (var stream = new MemoryStream())
                {
                    // Serializes the stored document and parses it back into a new object, so each
                    // read costs a full write and parse.
                    XamlWriter.Save(document, stream);
                    // Rewinds the stream; otherwise the reader would start where the writer
                    // stopped and find no data.
                    stream.Seek(0, SeekOrigin.Begin);
                    return (FlowDocument)XamlReader.Load(stream);
                }
            }
            // Stores the instance as given and raises the notification, so bound panes read a
            // fresh copy through the getter.
            set { document = value; OnPropertyChanged(() => Document); }
        }

        private NotifyingArrayList<string> evaluationMessages;
        public NotifyingArrayList<string> EvaluationMessages
        {   
            get { return evaluationMessages; }
            set { evaluationMessages = value; OnPropertyChanged(() => EvaluationMessages); }
        }
        
        private bool isSubinstallationStateVisible;
        public bool IsSubinstallationStateVisible
        {
            get { return isSubinstallationStateVisible; }
            set { isSubinstallationStateVisible = value; OnPropertyChanged(() => IsSubinstallationStateVisible); }
        }

        #region Constructor

        public ContextualHelp(ProjectPresentationAdapter model, IWorkbenchModel parent): base(model, parent)
        {
            // Starts empty; ShowHelpMessages sets it to null until a subinstallation's messages
            // are gathered.
            EvaluationMessages = new NotifyingArrayList<string>();
            // Removed again in Dispose(bool).
            Translator.LanguageChanged += OnLanguageChanged;
        }

        #endregion

        protected override void SetTitle()
        {
            Title = Translator.TranslateString("lblProgrammHilfeText");
        }

        #region Methods

        /// <summary>
        /// Areas are checked in the order settings, installation, cabling, consumption, results. If
        /// several flags are true, the last match wins because each assignment overwrites Document.
        /// If none is true, Document keeps its previous value, while the message list and the state
        /// panel are still cleared first.
        /// </summary>
        private void ShowHelpMessages()
        {
            IsSubinstallationStateVisible = false;            
            EvaluationMessages = null;

            if (Model.IsSettingsAreaVisible)
            {
                Document = GetDocument("ProjectSettings");
            }

            if (Model.IsInstallationAreaVisible)
            {
                // With a selection, RefreshSubinstallationState sets Document, possibly to null,
                // and makes the state panel visible.
                if (SelectedSubinstallation != null)
                {
                    RefreshSubinstallationState();
                    RefreshEvaluationMessages();
                }
                else
                {
                    Document = GetDocument("Subinstallation");
                }
            }

            if (Model.IsCablingAreaVisible)
            {
                Document = GetDocument("CableLosses");
            }

            if (Model.IsConsumptionAreaVisible)
            {
                Document = GetDocument("SelfConsumption");
            }

            if (Model.IsResultsAreaVisible)
            {
                Document = GetDocument("ProjectResults");
            }
        }

        private void RefreshSubinstallationState()
        {
            // Missing limits default to 90 and 110 percent.
            double minimal = SelectedSubinstallation.NomPowerRatioMin ?? 90;
            double maximal = SelectedSubinstallation.NomPowerRatioMax ?? 110;

            // Only a subinstallation past Init with at least one connected module gets a state
            // template. Otherwise Document becomes null, but the state panel is still shown.
            if (SelectedSubinstallation.ElectricalState != SDSubinstallationState.Init && 
                SelectedSubinstallation.ModulesTotalConnected > 0)
            {
                // Format arguments keyed by translation key. If a template contains
                // %hilfeStatus100%, its translated text gets minimal as {0} and maximal as {1}, so
                // 90 and 110 with the defaults. hilfeStatus101 receives only maximal as {0}, and
                // hilfeStatus102 only minimal.
                var data = new Dictionary<string, object[]> {
                    { "hilfeStatus100", new object[]{ minimal, maximal } },
                    { "hilfeStatus101", new object[]{ maximal } },
                    { "hilfeStatus102", new object[]{ minimal } }
                };
                
                var state = GetState(SelectedSubinstallation.ElectricalState);
                // For example, State1Upper gives "Subinstallation.State1Upper", which GetDocument
                // loads as BraveVex.HelpTemplates.Subinstallation.State1Upper.xaml.
                var fileName = String.Format("Subinstallation.{0}", state);                
                Document = GetDocument(fileName, data );
            }
            else
            {
                Document = null;
            }
            IsSubinstallationStateVisible = true;
        }

        private void RefreshEvaluationMessages()
        {
            SubinstallationPresentationAdapter subinstallation = SelectedSubinstallation;
            // Requires the subinstallation's parent to be a subproject and that subproject's
            // parent a project; any other parent type throws InvalidCastException.
            SubprojectPresentationAdapter subproject = (SubprojectPresentationAdapter)(subinstallation.Parent);
            ProjectPresentationAdapter project = (ProjectPresentationAdapter)(subproject.Parent);
            
            // Order is subinstallation first, then subproject, then project. Only messages whose
            // Display includes Help are kept, each translated with its Values as format arguments.
            List<string> messages = new List<string>(
                subinstallation.EvaluationMessages.Concat(subproject.EvaluationMessages)
                    .Concat(project.EvaluationMessages)
                    .Where(x => x.Display.Contains(DisplayType.Help))
                    .Select(x => Translator.TranslateFormatted(x.Key, (object[])x.Values)));            
            // A new list instance is assigned so the property change notification fires.
            EvaluationMessages = new NotifyingArrayList<string>(messages);
        }

        private FlowDocument GetDocument(string name, Dictionary<string, object[]> args = null)
        {
            // For example, "ProjectSettings" maps to the embedded resource
            // BraveVex.HelpTemplates.ProjectSettings.xaml in this assembly.
            var ressourceName = string.Format("BraveVex.HelpTemplates.{0}.xaml", name);
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();

            // GetManifestResourceStream returns null for an unknown name, and StreamReader then
            // throws ArgumentNullException.
            using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(ressourceName)))
            {
                // Placeholders are replaced before parsing, so the XAML reader sees only escaped
                // text in their place.
                string xaml = TranslateTemplate(reader.ReadToEnd(), args);                

                using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xaml)))
                {
                    FlowDocument document = (FlowDocument)XamlReader.Load(stream);
                    return document;
                }                
            }
        }

        private string TranslateTemplate(string xaml, Dictionary<string, object[]> args)
        {
            // The lazy match takes the shortest text between two percent signs, so "%a% and %b%"
            // yields keys a and b, not one key "a% and %b".
            Regex regex = new Regex("%(.*?)%");
            return regex.Replace(xaml, match =>
                {
                        string result = Translator.TranslateString(match.Groups[1].Value);
                        // Only keys present in args go through String.Format; for the others,
                        // braces in the translation stay literal.
                        if (args != null && args.ContainsKey(match.Groups[1].Value))
                        {
                            result = String.Format(result, args[match.Groups[1].Value]);
                        }
                        // Escaping keeps translated text from breaking the surrounding XAML
                        // markup.
                        return ReplaceSpecialXamlCharacters(result);
                });
        }

        /// <summary>
        /// Converts text for use in XML content or attribute values. For example, a&lt;b &amp; "c"
        /// becomes a&amp;lt;b &amp;amp; &amp;quot;c&amp;quot;.
        /// </summary>
        private string ReplaceSpecialXamlCharacters(string xaml)
        {
            // The ampersand is escaped first; doing it later would turn the entities produced by
            // the next lines into "&amp;lt;" and similar.
            xaml = xaml.Replace("&", "&amp;");
            xaml = xaml.Replace("<", "&lt;");
            xaml = xaml.Replace(">", "&gt;");
            xaml = xaml.Replace("\"", "&quot;");                        
            return xaml;
        }

        /// <summary>
        /// Maps each listed state to the template name suffix; Init and any other unlisted value
        /// give null.
        /// </summary>
        private string GetState(SDSubinstallationState state)
        {
            switch (state)
            {                
                case SDSubinstallationState.State1: return "State1";
                case SDSubinstallationState.State1Upper: return "State1Upper";
                case SDSubinstallationState.State1Lower: return "State1Lower";

                case SDSubinstallationState.State2: return "State2";
                case SDSubinstallationState.State3: return "State3";
                case SDSubinstallationState.State4: return "State4";

                case SDSubinstallationState.State5: return "State5";
                case SDSubinstallationState.State6: return "State6";
                case SDSubinstallationState.State7: return "State7";

                case SDSubinstallationState.State8: return "State8";
                case SDSubinstallationState.State11: return "State11";
                case SDSubinstallationState.State12: return "State12";

                default: return null;                    
            }            
        }        

        /// <summary>
        /// Reacts to the selected subinstallation only while the installation area is visible.
        /// Other property names are only passed on to the base.
        /// </summary>
        protected override void OnSelectedSubinstallationChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "ElectricalState":         
                    if (Model.IsInstallationAreaVisible) RefreshSubinstallationState();
                    break;

                case "EvaluationMessages":
                    if (Model.IsInstallationAreaVisible) RefreshEvaluationMessages();
                    break;
            }
            base.OnSelectedSubinstallationChanged(propertyName);
        }
        
        /// <summary>
        /// A model message change refreshes the list only with a selection, since
        /// RefreshEvaluationMessages dereferences it. Any visibility flag change rebuilds the whole
        /// help.
        /// </summary>
        protected override void OnModelPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "EvaluationMessages":
                    if (SelectedSubinstallation != null) 
                        RefreshEvaluationMessages();
                    break;

                case "IsSettingsAreaVisible":
                case "IsInstallationAreaVisible":
                case "IsCablingAreaVisible":
                case "IsConsumptionAreaVisible":
                case "IsResultsAreaVisible":
                    ShowHelpMessages();
                    break;
            }
            base.OnModelPropertyChanged(propertyName);
        }

        #endregion

        /// <summary>
        /// The selection change rebuilds help only once a model exists, because ShowHelpMessages
        /// reads its area flags.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "SelectedSubinstallation":
                    if (base.Model != null)
                    {                        
                        ShowHelpMessages();
                    }
                    break;
            }
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Reloads the templates so placeholders are translated into the new language.
        /// </summary>
        private void OnLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            ShowHelpMessages();
        }

        #region Dispose        

        protected override void Dispose(bool isDisposing)
        {
            // The unsubscription happens only on the disposing path.
            if (isDisposing)
            {
                Translator.LanguageChanged -= OnLanguageChanged;                                   
            }
            base.Dispose(isDisposing);
        }
        #endregion
    }
}

/*
 * Builds a message rule set for every grid code by registering fixed rules in its constructor,
 * grouped into generator, subinstallation, subproject and project rules. Each rule is a message
 * object with a severity (Error, Alert or Optimal), a text key and sometimes a display kind. It
 * also carries a ShowWhen predicate over the evaluation context and may carry an Insert value that
 * fills in the text. Rules are added in the order the constructor calls the four helper methods.
 */
namespace RENMENO.EvbeZa.Domain.ProjectRules.RuleSets
{
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Reflection.Emit;
    using RENMENO.EvbeZa.Contracts.Types;
    using RENMENO.EvbeZa.Domain.Infrastructure;
    using RENMENO.EvbeZa.Domain.ProjectRules;
    using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
    using RENMENO.EvbeZa.Domain.ProjectEntities;


    public partial class BasicEvaluation : ProjectRuleSet
    {
        public BasicEvaluation()
        {
            // The name is left empty and the grid code is set to All before any rule is added.
            Name = string.Empty;
            GridCode = RENMENO.EvbeZa.Contracts.Types.GridCode.All;
        
            // Generator rules go first, then subinstallation, subproject and project rules.
            AddGeneratorRules();
            AddSubinstallationRules();
            AddSubprojectRules();
            AddProjectRules();
        }
    
        private void AddProjectRules()
        {
            // This rule and the next split on UsesTriPhaseLayout, so whenever HasImbalanceOverload
            // is true exactly one of the two errors matches, both as a message box.
            AddProjectRule(new ProjectMessage(MessageType.Error, "FehlerTxt27")
                                {
                                    DisplayType = DisplayType.MessageBox
                                }.ShowWhen(x => (x.Project.HasImbalanceOverload &&
                                                 x.Project.UsesTriPhaseLayout)));
            AddProjectRule(new ProjectMessage(MessageType.Error, "FehlerTxt24")
                                {
                                    DisplayType = DisplayType.MessageBox
                                }.ShowWhen(x => (x.Project.HasImbalanceOverload &&
                                                 !x.Project.UsesTriPhaseLayout)));
            // The null check on PowerGrid comes first so the property access cannot fail, and
            // subinstallations without an inverter are skipped inside Any; the alert fires when
            // the grid supports a single-phase layout yet some inverter has three phases.
            AddProjectRule(new ProjectMessage(MessageType.Alert, DisplayType.List, "FehlerTxt22")
                                .ShowWhen(x => x.Project.PowerGrid != null && x.Project.PowerGrid.SupportsSinglePhaseLayout &&
                                               x.Subinstallations.Any(s => s.Inverter != null && s.Inverter.PhasesCount == 3)));

        }

        /// <summary>
        /// Registers no rules.
        /// </summary>
        private void AddSubprojectRules()
        {
         
        }

        private void AddGeneratorRules()
        {
            // Short-circuits on a missing PV module; otherwise it alerts when the module is
            // grounded and no module has been placed yet, e.g. ModuleCount 20 and ModulesLeft 20.
            AddProjectRule(new GeneratorMessage(MessageType.Alert, DisplayType.List, "FehlerTxt21")
                                .ShowWhen(x => (x.Generator.PvModule != null && (x.Generator.PvModule.Grounding != Grounding.None) &&
                                                x.Generator.ModulesLeft == x.Generator.ModuleCount)));
        }

        private void AddSubinstallationRules()
        {
            // Insert supplies the number for the text; when NomPowerRatioMax is null, 110.0 is
            // used instead.
            AddProjectRule(new SubinstallationMessage(MessageType.Alert, "hilfeStatus101")
                                .ShowWhen(x => x.Subinstallation.ElectricalState == SDSubinstallationState.State1Upper)
                                .Insert(x => x.Subinstallation.NomPowerRatioMax ?? 110.0));

            // Same pattern for the lower bound, with 90.0 used when NomPowerRatioMin is null.
            AddProjectRule(new SubinstallationMessage(MessageType.Alert, "hilfeStatus102")
                                .ShowWhen(x => x.Subinstallation.ElectricalState == SDSubinstallationState.State1Lower)
                                .Insert(x => x.Subinstallation.NomPowerRatioMin ?? 90.0));

            // This and the following state rules compare ElectricalState for equality, so each
            // state value selects its own message and severity.
            AddProjectRule(new SubinstallationMessage(MessageType.Alert, "hilfeStatus116")
                                .ShowWhen(x => x.Subinstallation.ElectricalState == SDSubinstallationState.State12));

            AddProjectRule(new SubinstallationMessage(MessageType.Error, "hilfeStatus103")
                                .ShowWhen(x => x.Subinstallation.ElectricalState == SDSubinstallationState.State2));

            AddProjectRule(new SubinstallationMessage(MessageType.Error, "hilfeStatus104")
                                .ShowWhen(x => x.Subinstallation.ElectricalState == SDSubinstallationState.State3));

            AddProjectRule(new SubinstallationMessage(MessageType.Error, "hilfeStatus105")
                                .ShowWhen(x => x.Subinstallation.ElectricalState == SDSubinstallationState.State4));

            AddProjectRule(new SubinstallationMessage(MessageType.Optimal, "hilfeStatus108")
                                .ShowWhen(x => x.Subinstallation.ElectricalState == SDSubinstallationState.State5));

            AddProjectRule(new SubinstallationMessage(MessageType.Optimal, "hilfeStatus109")
                                .ShowWhen(x => x.Subinstallation.ElectricalState == SDSubinstallationState.State6));        
                           
            AddProjectRule(new SubinstallationMessage(MessageType.Optimal, "hilfeStatus113")
                                .ShowWhen(x => x.Subinstallation.ElectricalState == SDSubinstallationState.State7));
                           
            AddProjectRule(new SubinstallationMessage(MessageType.Optimal, "hilfeStatus114")
                                .ShowWhen(x => x.Subinstallation.ElectricalState == SDSubinstallationState.State8));

            AddProjectRule(new SubinstallationMessage(MessageType.Optimal, "hilfeStatus110")
                                .ShowWhen(x => x.Subinstallation.ElectricalState == SDSubinstallationState.State11));

            // The Count > 0 test in ShowWhen guards the index, and only the first violation is
            // inserted into the note.
            AddProjectRule(new SubinstallationMessage(MessageType.Error, "FehlerTxt63") { DisplayType = DisplayType.Note}
                                                .ShowWhen(x => x.Subinstallation.Violations.Count > 0)
                                                .Insert(x => x.Subinstallation.Violations[0]));

            // Requiring more than one tracker makes index 1 valid; the error fires when the first
            // tracker's subgenerator has more than two strings and the second has none, e.g. 3
            // strings on tracker 0 and nothing on tracker 1.
            AddProjectRule(new SubinstallationMessage(MessageType.Error, "FehlerTxt56") { DisplayType = DisplayType.Note | DisplayType.List }
                                .ShowWhen(x =>
                                              x.Subinstallation.Inverter != null && x.Subinstallation.Inverter.IsSunnyTripower &&
                                              x.Subinstallation.MPPTrackers.Count > 1 &&
                                              (x.Subinstallation.MPPTrackers[0].ConnectedSubgenerator != null
                                               && x.Subinstallation.MPPTrackers[0].ConnectedSubgenerator.StringCount > 2
                                               && x.Subinstallation.MPPTrackers[1].ConnectedSubgenerator == null)
                                ));

            // Uses the same grounded-module test as the next rule; a transformerless inverter
            // makes this an error.
            AddProjectRule(new SubinstallationMessage(MessageType.Error, "FehlerTxt9") { DisplayType = DisplayType.Note | DisplayType.List }
                                .ShowWhen(x => (x.Generator.PvModule != null && (x.Generator.PvModule.Grounding != Grounding.None) &&
                                                x.Subinstallation.Inverter != null && x.Subinstallation.Inverter.IsWithoutTransformer)));

            // Reuses the generator rule's text key at subinstallation level, as an alert shown
            // only as a note, when the inverter has a transformer.
            AddProjectRule(new SubinstallationMessage(MessageType.Alert, "FehlerTxt21") { DisplayType = DisplayType.Note }
                                .ShowWhen(x => (x.Generator.PvModule != null && (x.Generator.PvModule.Grounding != Grounding.None) &&
                                                x.Subinstallation.Inverter != null && x.Subinstallation.Inverter.IsWithTransformer)));


            // The explicit comparison with false makes the rule fire only for a false value.
            AddProjectRule(new SubinstallationMessage(MessageType.Alert, "Info_CableNotCompatible")
                               .ShowWhen(x => x.Subinstallation.IsCableAC1Connectable == false));


            // Exact inequality with 1.0, so any deviation, e.g. 0.95, shows the alert icon.
            AddProjectRule(new SubinstallationMessage(MessageType.Alert, DisplayType.Icon, "FehlerTxt26")
                               .ShowWhen(x => x.Subinstallation.PowerFactor != 1.0)); 

        }

    }
}

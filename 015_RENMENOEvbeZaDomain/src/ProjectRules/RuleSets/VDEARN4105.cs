using System;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ProjectRules.Constant;
using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
using RENMENO.EvbeZa.Domain.ProjectRules.Generic;
using RENMENO.EvbeZa.Domain.ProjectRules.Specialized;

namespace RENMENO.EvbeZa.Domain.ProjectRules.RuleSets
{
    /// <summary>
    /// Rule set for the grid code VDE AR-N 4105
    /// </summary>
    public class VDEARN4105 : ProjectRuleSet
    {
        /// <summary>
        /// Constructor for the ruleset for VDE AR-N 4105
        /// </summary>
        public VDEARN4105()
        {
            Name = "VDE-AR-N 4105";
            // The rule set is offered only for this country id.
            CountryIds.Add(new Guid("6762801F-27C5-4A31-8CD1-9AF8BF8BFD27"));
            GridCode = Contracts.Types.GridCode.VDEARN4105;
            // Rules apply only while the project has this grid code selected.
            ActivateOn(project => project.UsesVDEARN4105);
            SetupRules();
        }

        /// <summary>
        /// Setup the rules
        /// </summary>
        private void SetupRules()
        {
            // Inverters have to be AR-N 4105 compatible
            AddProjectRule(new CompatibilityCheck(inv => inv == null || inv.IsVDEARN4105Compatible).ApplyAlways());

            // Only inverters utilizing reactive power are valid from 3.7 kVA on
            AddProjectRule(new CompatibilityCheck(inv => inv == null || inv.IsUtilizingReacPower).ApplyIf(project => project.NominalACPower > 3680));

            // Default power factor for powers between 3.7 and 13.8 kVA
            AddProjectRule(new DefaultPowerFactor(-0.95).ApplyIf(project => project.NominalACPower > 3680 && project.NominalACPower <= 13800));

            // Default power factor for powers > 13.8 kVA
            AddProjectRule(new DefaultPowerFactor(-0.9).ApplyIf(project => project.NominalACPower > 13800));

            // force 3 phase layout for powers > 4.6 kVA
            AddProjectRule(new ForcedTriPhaseLayout().ApplyIf(project => project.NominalACPower > 4600));
            
            // check imbalance
            AddProjectRule(new VDEImbalanceCheck(4600).ApplyAlways());

            // Additional messages
            AddProjectRule(new ProjectMessage(MessageType.Warning, "FehlerTxt60") { DisplayType = DisplayType.ResultView | DisplayType.ProjectPrint }.ShowWhen(x => x.Project.NominalACPower > 3680 && x.Project.NominalACPower <= 13800));
            // The power thresholds are in VA: exactly 3680 VA needs no power factor, exactly
            // 13800 VA belongs to the lower band.
            AddProjectRule(new ProjectMessage(MessageType.Warning, "FehlerTxt61") { DisplayType = DisplayType.ResultView | DisplayType.ProjectPrint }.ShowWhen(x => x.Project.NominalACPower > 13800));
        }

        /// <summary>
        /// Sets the availability of the VDE AR-N4105 rule set.
        /// </summary>
        /// <param name="target">Object providing the country id property.</param>
        /// <param name="emitter">Instance receiving the change request.</param>
        public override void SetAvailability(Project target, IChangeEmitter emitter)
        {
            // Availability is stored on the project, and IsAvailable reads it back, so it reflects
            // the last call of this method.
            var asserted = MatchesCountryAndPowerGrid(target);
            emitter.Add(target, x => x.IsVDEARN4105Available, asserted);
        }

        /// <summary>
        /// Indicates a VDEARN4105 is available.
        /// </summary>
        /// <param name="target">The project object.</param>
        /// <returns>True if the rule set is available, otherwise false.</returns>
        public override bool IsAvailable(Project target)
        {
            return target.IsVDEARN4105Available;
        }
    }
}

/*
 * Tests the domain layer's string-voltage calculation, evaluation states and messages, inverter
 * filtering, layout proposals, undersizing impact, time-step yield and a grid-code rule set. Most
 * tests go through Calculate. It creates a project graph with one ManagedEntityFactory over one
 * repository, links every parent and child in both directions, and hands the project to
 * ProjectAccess.SetProject. The assertions then read the values and states found on the returned
 * subinstallation. The remaining tests call static calculation classes, state objects or rules
 * directly with hand-built inputs.
 */
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ProjectRules.Constant;
using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
using RENMENO.EvbeZa.Domain.ProjectRules.RuleSets;
using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.Domain.QuickYieldPrognosis;
using RENMENO.EvbeZa.Domain.Utilities;
using Xunit;

namespace EvbeZa.Tests
{
    // Projects here have no location: weather, yield and the generator matrix need the
    // business layer's resource provider (part 002) and are tested with it.
    public class DomainTests
    {
        /// <summary>
        /// Builds a one-input inverter with fixed limits: 600 V maximum DC voltage, an MPP window
        /// of 175 to 500 V, 18 A maximum DC current and two parallel strings on the input. Only the
        /// grid code and the family vary. firstFamily sets IsSunnyBoy and clears IsSunnyTripower,
        /// and false does the opposite, which the filter test relies on.
        /// </summary>
        private static InverterType Inverter(GridCode grid, bool firstFamily)
        {
            return new InverterType { Name = "I", PInvDCmax = 5300, PInvACnom = 5000, PInvACmax = 5000, UInvDCmax = 600, UInvDCnom = 400,
                UInvPVmin = 125, UInvMPPminFrom = 175, UInvMPPminTo = 175, UInvMPPmax = 500, IInvDCMax = new[] { 18.0 },
                IInvSCMax = new double?[] { null }, StringsParallelCount = new[] { 2.0 }, InputCount = 1, EtaInvMax = 0.97,
                EtaInvEuropean = 0.96, PowerFactorMin = 1, IsSunnyBoy = firstFamily, IsSunnyTripower = !firstFamily, GridCode = grid };
        }

        // 20 modules of 250 W, -10/15/35 °C cell temperatures, one string on a 600 V inverter.
        private static Subinstallation Calculate(int modulesPerString)
        {
            // The repository and factory are shared by every entity below, so the whole graph
            // lives in one repository that ProjectAccess also gets.
            var repository = new ManagedEntityRepository();
            var factory = new ManagedEntityFactory { EntityRepository = repository };
            var access = new ProjectAccess(repository, factory, null);
            var project = factory.Get<Project>();
            // The local temperatures are switched on. The voltage test's factor 1 + 35 * 0.0032 is
            // 35 K below 25 °C, which is the -10 °C set here.
            project.UsesLocalTemperatures = true;
            project.LocalMinimumTemperature = -10;
            project.LocalDesignTemperature = 15;
            project.LocalMaximumTemperature = 35;
            var subproject = factory.Get<Subproject>();
            subproject.Parent = project;
            project.Subprojects.Add(subproject);
            // Temperature coefficients are in percent per kelvin, as the voltage test traces:
            // -0.32 on UMod0 becomes 0.0032 per K.
            var module = new ModuleType { Name = "M", PModMPP = 250, UModMPP = 30, IModMPP = 8.3, IModSC = 8.9, UMod0 = 37.5, UModMax = 1000,
                TempModU0rel = -0.32, TempModUMPPrel = -0.43, TempModISCrel = 0.05, CellTechnology = new CellTechnologyStandard(),
                ModuleLength = 1600, ModuleWidth = 1000 };
            // The module and the inverter are made with new, not by the factory, so each is
            // attached to it before being assigned.
            factory.Attach(module);
            var generator = factory.Get<Generator>();
            generator.PvModule = module;
            // This is the pool of 20 modules the subgenerator draws from; with 12 per string and
            // one string, 8 are left.
            generator.ModuleCount = 20;
            generator.Parent = subproject;
            subproject.Generators.Add(generator);
            var inverter = Inverter(GridCode.All, true);
            factory.Attach(inverter);
            var subinstallation = factory.Get<Subinstallation>();
            subinstallation.Inverter = inverter;
            subinstallation.InverterCount = 1;
            subinstallation.Parent = subproject;
            subproject.Subinstallations.Add(subinstallation);
            var tracker = factory.Get<MPPTracker>();
            tracker.Parent = subinstallation;
            subinstallation.MPPTrackers.Add(tracker);
            var subgenerator = factory.Get<Subgenerator>();
            subgenerator.ModulesPerString = modulesPerString;
            subgenerator.StringCount = 1;
            subgenerator.Parent = generator;
            generator.Subgenerators.Add(subgenerator);
            subgenerator.ConnectedMPPTracker = tracker;
            tracker.ConnectedSubgenerator = subgenerator;
            access.SetProject(project);
            return subinstallation;
        }

        [Fact]
        public void CalculationEngineGivesStringVoltagesAndLimits()
        {
            var si = Calculate(12);
            var sub = si.MPPTrackers[0].ConnectedSubgenerator;
            var gen = sub.Parent;
            // open-circuit voltage rises by 0.32 %/K below 25 °C: 37.5 V * (1 + 35 * 0.0032)
            Assert.Equal(41.7, gen.UMod0Tmin.Value, 6);
            // MPP voltage at the same -10 °C: 30 V * (1 + 35 * 0.0043)
            Assert.Equal(34.515, gen.UModMPPmax.Value, 6);
            // string voltages in whole volts, open-circuit rounded up: 12 * 41.7 = 500.4 -> 501
            Assert.Equal(501, sub.UGen0TMin);
            Assert.Equal(System.Math.Round(12 * gen.UModMPPdes.Value), sub.UGenMPPdes);
            Assert.InRange(sub.UGenMPPdes.Value, 175, 500);
            Assert.Equal(600, si.USysMax);
            Assert.Equal(6, sub.MinAllowedModulesPerString);
            // Fourteen modules give 14 * 41.7 = 583.8 V open circuit, under 600 V, and 14 * 34.515
            // = 483.2 V MPP, under 500 V. Fifteen would give 625.5 V and 517.7 V, above both.
            Assert.Equal(14, sub.MaxAllowedModulesPerString);
            // Two strings match the input's two parallel strings. At 8.9 A short-circuit current
            // each they draw 17.8 A, under the 18 A input limit, where three would draw 26.7 A.
            Assert.Equal(2, sub.MaxAllowedStrings);
            Assert.Equal(8, gen.ModulesLeft);
        }

        [Fact]
        public void OpenCircuitVoltageAboveInverterMaximumIsAnError()
        {
            // 17 modules give 17 * 41.7 = 708.9 V open circuit, above the 600 V maximum. 12
            // modules give the 501 V checked above, which passes.
            var tooLong = Calculate(17);
            Assert.Equal(ProjectItemState.Error, tooLong.MPPTrackers[0].UGen0TminState.State);
            Assert.Contains(tooLong.EvaluationMessages, x => x.Key == "hilfeStatus108");
            var fits = Calculate(12);
            Assert.Equal(ProjectItemState.Ok, fits.MPPTrackers[0].UGen0TminState.State);
            Assert.DoesNotContain(fits.EvaluationMessages, x => x.Key == "hilfeStatus108");
        }

        [Fact]
        public void InverterTypeFilterKeepsFamilyAndGridCode()
        {
            // europe carries two grid-code flags and us a different one. tripower has the same
            // grid as europe but the other family.
            var europe = Inverter(GridCode.MultiPhase_230Vx400V | GridCode.TriPhase_400V, true);
            var us = Inverter(GridCode.SinglePhase_120Vx240V, true);
            var tripower = Inverter(GridCode.MultiPhase_230Vx400V, false);
            var all = new[] { europe, us, tripower };
            // Only the first family is included, so tripower drops out of both calls. With a grid
            // code, us drops too because its flags lack MultiPhase_230Vx400V. Without one, both
            // first-family inverters remain in input order.
            var settings = new InverterTypeFilterSettings { IncludeSunnyBoy = true };
            var filter = new InverterTypeFilter();
            Assert.Equal(new[] { europe }, filter.Filter(all, settings, GridCode.MultiPhase_230Vx400V).ToArray());
            Assert.Equal(new[] { europe, us }, filter.Filter(all, settings).ToArray());
        }

        [Fact]
        public void DesignPropositionFindsValidLayout()
        {
            // The ten-module layout only supplies the generator's calculated module voltages. The
            // proposal takes these as plain arrays, together with the module and its count of 20.
            var si = Calculate(10);
            var gen = si.MPPTrackers[0].ConnectedSubgenerator.Parent;
            var proposal = SubinstallationCalculations.CalculateSubgeneratorProposal(si.Inverter, 1, new[] { gen.PvModule }, new[] { 20 },
                new[] { gen.UModMPPdes.Value }, new[] { gen.UModMPPmin.Value }, new[] { gen.UMod0Tmin.Value }, 80, 120);
            Assert.Equal(1, proposal.InverterCount);
            Assert.Equal(20, proposal.ModulesTotal);
            // All 20 modules go on one inverter as two strings of ten, which stays within the
            // 14-module and two-string limits found in the voltage test.
            Assert.Equal(10, proposal[0].ModulesPerString);
            Assert.Equal(2, proposal[0].StringsCount);
        }

        [Fact]
        public void StringSearchOverThreeInputsGivesNoNegativeString()
        {
            // The same inverter is widened to three inputs of 18 A each, and its per-input current
            // arrays are resized to one entry per input.
            var inverter = Inverter(GridCode.All, true);
            inverter.InputCount = 3;
            inverter.IInvDCMax = new[] { 18.0, 18.0, 18.0 };
            inverter.IInvSCMax = new double?[] { null, null, null };
            var module = new ModuleType { PModMPP = 250, UModMPP = 30, IModMPP = 8.3, IModSC = 8.9, UMod0 = 37.5, CellTechnology = new CellTechnologyStandard() };
            var size = SubgeneratorCalculations.CalculateSubgeneratorSize(inverter, 1, 1, module, 12, 8, 10, 30);
            Assert.DoesNotContain(size.ModulesPerString, x => x < 0);
            Assert.Equal(10, size.ModulesTotal);
        }

        [Fact]
        public void InverterUndersizingCutsTheYieldAboveTheInvertersPower()
        {
            // A distribution over 0 to 300 in three steps, holding one unit at each of 50, 150 and
            // 250.
            var distribution = new Distribution(0, 300, 3);
            distribution.Add(50, 1);
            distribution.Add(150, 1);
            distribution.Add(250, 1);
            var impact = new QYPSubinstallation().CalculateImpactOfUndersizing(1, 250, 100, 100, 1, x => 1.0, x => x, 1, 1, 3, distribution);
            Assert.InRange(impact.Item1, 0.5, 0.95);
        }

        [Fact]
        public void FailedAcMppCheckKeepsItsStateOverFurtherChecks()
        {
            // Every check passes except the AC MPP check, which fails before the short-circuit
            // check passes. State12 is expected, so a later passing check does not replace the
            // failed state.
            var state = new SubinstallationState();
            state.SetValueState(SDChecklistState.UGen0TminCheck, true);
            state.SetValueState(SDChecklistState.UGenMPPdesCheck, true);
            state.SetValueState(SDChecklistState.UGenMPPminCheck, true);
            state.SetValueState(SDChecklistState.IGenDCmaxCheck, true);
            state.SetValueState(SDChecklistState.UGenMPPminACCheck, false);
            state.SetValueState(SDChecklistState.IGenDCSCCheck, true);
            Assert.Equal(SDSubinstallationState.State12, state.State);
        }

        [Fact]
        public void ThinFilmModuleGetsThinFilmStrategies()
        {
            // Only the cell technology is set, and ChooseStrategies runs before the strategy is
            // read, the same call the yield test makes.
            var module = new ModuleType { CellTechnology = new CellTechnologyThinFilmCell() };
            module.ChooseStrategies();
            Assert.True(module.ModOpenCircuitVoltStrategy.IsThinFilm);
        }
        [Fact]
        public void StepWithOpenCircuitVoltageAboveTheInvertersMaximumGivesNoPower()
        {
            // no stored efficiency: 250 W on 1600 x 1000 mm
            var module = new ModuleType { PModMPP = 250, UModMPP = 30, IModMPP = 8.3, IModSC = 8.9, UMod0 = 37.5, TempModUMPPrel = -0.43,
                CellTechnology = new CellTechnologyStandard(), ModuleLength = 1600, ModuleWidth = 1000 };
            module.ChooseStrategies();
            // The efficiency follows from area: 250 W over 1.6 m * 1.0 m is 156.25 W/m², which is
            // 15.625 % of 1000 W/m².
            Assert.Equal(15.625, module.EtaMod, 6);
            // two steps of one string of 10 modules; in the second its open-circuit voltage, 700 V, is above the inverter's 600 V
            var mpp = new MPPCalculationValues(2, 262800) { EpvIndT = new[] { 800.0, 800.0 }, U0dt = new[] { 37.0, 70.0 },
                UMPPdt = new[] { 30.0, 30.0 }, IMPPdt = new[] { 6.4, 6.4 }, EtaMPPdt = new[] { 0.15, 0.15 } };
            // Cable losses are left out, both for the one string cable and for the main cable.
            var noCable = new CableCalculationData { Include = false };
            var result = TimeStepSimulationCalculations.CalcYield(262800, new[] { 20.0, 20.0 }, new[] { mpp }, Inverter(GridCode.All, true), 175, 1, null,
                new[] { module }, new[] { 1 }, new[] { 10 }, 1, new[] { noCable }, noCable, new PowerGridValues { GridVoltage = 230 });
            // In the first step, 10 * 37 V = 370 V open circuit is within the 600 V limit and
            // yields power; the second step yields none.
            Assert.True(result.PVPower[0] > 0);
            Assert.Equal(0, result.PVPower[1]);
            Assert.InRange(result.PerformanceRatio, 0.5, 1);
        }

        [Fact]
        public void VdeArN4105DemandsTheLowerPowerFactorAtExactly13800VA()
        {
            // The test expects exactly two DefaultPowerFactor rules in VDEARN4105, both applied to
            // a project of 13800 VA; the change emitter's callback discards what they emit. In
            // rule order, the first is active at exactly this value and the second is not.
            var rules = new VDEARN4105().Rules.OfType<DefaultPowerFactor>().ToList();
            rules.ForEach(x => x.Apply(new Project { NominalACPower = 13800 }, new ChangeEmitter(a => { }), new List<GlobalDomainEvents>()));
            Assert.Equal(new[] { true, false }, rules.Select(x => x.IsActive));
        }

        [Fact]
        public void EachSubinstallationShowsTheMessageWithItsOwnValues()
        {
            // Two subinstallations with one and two inverters, each with a tracker, sit under one
            // subproject. No ProjectAccess is involved, so the rule is applied directly.
            var repository = new ManagedEntityRepository();
            var factory = new ManagedEntityFactory { EntityRepository = repository };
            var project = factory.Get<Project>();
            var subproject = factory.Get<Subproject>();
            project.Subprojects.Add(subproject);
            foreach (var count in new[] { 1, 2 })
            {
                var subinstallation = factory.Get<Subinstallation>();
                subinstallation.InverterCount = count;
                subinstallation.Parent = subproject;
                subproject.Subinstallations.Add(subinstallation);
                var tracker = factory.Get<MPPTracker>();
                tracker.Parent = subinstallation;
                subinstallation.MPPTrackers.Add(tracker);
            }
            // A warning rule is shown whenever a subinstallation has inverters, which holds for
            // both, and the inverter count is inserted as the message's first value.
            var rule = new SubinstallationMessage(MessageType.Warning, "hilfeStatus101").ShowWhen(x => x.Subinstallation.InverterCount > 0)
                .Insert(x => x.Subinstallation.InverterCount);
            // Apply emits through this emitter, which passes work to repository.ExecuteSync. The
            // test flushes it before reading any messages.
            var emitter = new ChangeEmitter(repository.ExecuteSync);
            rule.Apply(project, emitter, new List<GlobalDomainEvents>());
            emitter.Flush();
            // Each subinstallation holds exactly one message carrying its own count, 1 or 2, not
            // the other's. The cast compares the boxed int with the stored value as objects.
            Assert.All(subproject.Subinstallations, x => Assert.Equal((object)x.InverterCount, x.EvaluationMessages.Single().Values[0]));
        }
    }
}

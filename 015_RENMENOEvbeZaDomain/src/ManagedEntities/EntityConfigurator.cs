/*
 * Wires an entity into the managed model. Configure dispatches on the runtime type, and each
 * handler hands the entity's children to the factory through Attach and sets their Parent
 * back-reference, or installs calculation strategies on module and inverter types. The Parent
 * links set here are what the calculation modules walk upward, for example from subgenerator to
 * generator to subproject to project. Optional references such as location, power grid, load
 * profile, PV module and inverter are attached only when present. Cable and loss objects are
 * attached and parented without a check, so a null there fails when its Parent is set.
 */
using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Strategy;

namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    public class EntityConfigurator : IEntityConfigurator
    {
        /// <summary>
        /// Every child reached from a configured entity is passed to this factory through Attach.
        /// </summary>
        private IManagedEntityFactory factory;

        public EntityConfigurator(IManagedEntityFactory factory)
        {
            this.factory = factory;
        }

        public void Configure(Object toConfigure)
        {
            // The type checks run in order and the first match wins. An object of any unlisted
            // type is left unchanged.
            if (toConfigure is Project) ConfigureProject((Project) toConfigure);
            else if (toConfigure is Location) ConfigureLocation((Location) toConfigure);
            else if (toConfigure is Subproject) ConfigureSubprojekt((Subproject) toConfigure);
            else if (toConfigure is Generator) ConfigureGenerator((Generator) toConfigure);
            else if (toConfigure is ModuleType) ConfigureModuleType((ModuleType) toConfigure);
            else if (toConfigure is Subinstallation) ConfigureSubinstallation((Subinstallation)toConfigure);
            else if (toConfigure is InverterType) ConfigureInverterType((InverterType) toConfigure);
            else if (toConfigure is MPPTracker) ConfigureMppTracker((MPPTracker)toConfigure);
        }

        protected virtual void ConfigureProject(Project project)
        {
            if (project.Location != null)
            {
                factory.Attach(project.Location);
            }

            if (project.PowerGrid != null)
            {
                factory.Attach(project.PowerGrid);
            }

            if (project.LoadProfile != null)
            {
                factory.Attach(project.LoadProfile);
            }
            
            // From here on, cable and loss objects are attached and pointed back at the project
            // without the null checks used for the optional references above.
            factory.Attach(project.CableAc2);
            project.CableAc2.Parent = project;
            
            factory.Attach(project.CableLossesDc);
            project.CableLossesDc.Parent = project;
            
            factory.Attach(project.CableStatisticsDc);
            project.CableStatisticsDc.Parent = project;
            
            factory.Attach(project.CableLossesAc1);
            project.CableLossesAc1.Parent = project;
            
            factory.Attach(project.CableStatisticsAc1);
            project.CableStatisticsAc1.Parent = project;
            
            factory.Attach(project.CableLossesAc2);
            project.CableLossesAc2.Parent = project;

            factory.Attach(project.CableLossesAc2L1);
            project.CableLossesAc2L1.Parent = project;

            factory.Attach(project.CableLossesAc2L2);
            project.CableLossesAc2L2.Parent = project;

            factory.Attach(project.CableLossesAc2L3);
            project.CableLossesAc2L3.Parent = project;

            factory.Attach(project.CableLossesAc2N);
            project.CableLossesAc2N.Parent = project;

            factory.Attach(project.CableStatisticsAc2);
            project.CableStatisticsAc2.Parent = project;

            factory.Attach(project.CableLossesAc);
            project.CableLossesAc.Parent = project;
            
            factory.Attach(project.CableStatisticsAc);
            project.CableStatisticsAc.Parent = project;
            
            factory.Attach(project.CableLossesTotal);
            project.CableLossesTotal.Parent = project;
            
            factory.Attach(project.CableStatisticsTotal);
            project.CableStatisticsTotal.Parent = project;

            factory.Attach(project.CableLossesFromYield);
            project.CableLossesFromYield.Parent = project;
            
            // Subprojects are attached and linked to the project but are not passed to Configure
            // here.
            foreach (var subproject in project.Subprojects)
            {
                factory.Attach(subproject);
                subproject.Parent = project;
            }
        }

        protected virtual void ConfigureLocation(Location location)
        {
          //do nothing  
        }

        protected virtual void ConfigureModuleType(ModuleType moduleType)
        {
            // The strategies follow the cell technology: standard cells get the default variants
            // and thin-film cells get the thin-film variants. Any other technology leaves the
            // existing strategies as they were.
            if (moduleType.CellTechnology is CellTechnologyStandard)
            {
                moduleType.ModOpenCircuitVoltStrategy = new DefaultModOpenCircuitVoltStrategy();
                moduleType.ModShortCircuitCurrentStrategy = new DefaultModShortCircuitCurrentStrategy();
                moduleType.ModTempCoeffMPPVoltStrategy = new DefaultModTempCoeffMPPVoltStrategy();
            }
            else if (moduleType.CellTechnology is CellTechnologyThinFilmCell)
            {
                moduleType.ModOpenCircuitVoltStrategy = new ThinFilmModOpenCircuitVoltStrategy();
                moduleType.ModShortCircuitCurrentStrategy = new ThinFilmModShortCircuitCurrentStrategy();
                moduleType.ModTempCoeffMPPVoltStrategy = new ThinFilmModTempCoeffMPPVoltStrategy();
            }
        }

        protected virtual void ConfigureInverterType(InverterType inverterType)
        {
            // Defaults are set first and then overridden case by case. Sunny Central with reactive
            // power gets both reactive strategies, Sunny Central without it gets only its own
            // min-MPP strategy, and other inverters with reactive power get only the reactive
            // effective-power strategy. All remaining inverters keep both defaults.
            IInvEffectivePowerStrategy invEffectivePowerStrategy = new DefaultInvEffectivePowerStrategy();
            IInvMinMPPStrategy invMinMPPStrategy = new DefaultMinMPPStrategy();

            if (inverterType.IsSunnyCentral)
            {
                if (inverterType.IsUtilizingReacPower)
                {
                    invEffectivePowerStrategy = new ReactiveInvEffectivePowerStrategy();
                    invMinMPPStrategy = new SunnyCentralReactivePowerMinMPPStrategy();
                }
                else
                {
                    invMinMPPStrategy = new SunnyCentralDefaultMinMPPStrategy();
                }
            }
            else
            {
                if (inverterType.IsUtilizingReacPower)
                {
                    invEffectivePowerStrategy = new ReactiveInvEffectivePowerStrategy();
                }
            }

            inverterType.MinMPPStrategy = invMinMPPStrategy;
            inverterType.EffectivePowerACStrategy = invEffectivePowerStrategy;
            // One effective-power strategy instance fills both the AC slot and the DC slot.
            inverterType.EffectivePowerDCStrategy = invEffectivePowerStrategy;
        }

        protected virtual void ConfigureGenerator(Generator generator)
        {
            // Each subgenerator gets its generator as parent, which is the link
            // AbstractSubgeneratorModule uses to reach Generator and Project.
            foreach (var subgenerator in generator.Subgenerators)
            {
                factory.Attach(subgenerator);
                subgenerator.Parent = generator;
                Configure(subgenerator);
            }

            // The PV module is optional, and AbstractSubgeneratorModule subclasses check it for
            // null before use.
            if (generator.PvModule != null)
            {
                factory.Attach(generator.PvModule);
            }
        }

        protected virtual void ConfigureMppTracker(MPPTracker tracker)
        {
            // The tracker's DC cable and its DC loss and statistics objects all point back to the
            // tracker.
            factory.Attach(tracker.CableDC);
            tracker.CableDC.Parent = tracker;

            factory.Attach(tracker.CableLossesDc);
            tracker.CableLossesDc.Parent = tracker;
            
            factory.Attach(tracker.CableStatisticsDc);
            tracker.CableStatisticsDc.Parent = tracker;
        }

        protected virtual void ConfigureSubinstallation(Subinstallation subInst)
        {
            factory.Attach(subInst.CableAC1);
            subInst.CableAC1.Parent = subInst;

            factory.Attach(subInst.CableLossesDc);
            subInst.CableLossesDc.Parent = subInst;
            
            factory.Attach(subInst.CableStatisticsDc);
            subInst.CableStatisticsDc.Parent = subInst;
            
            factory.Attach(subInst.CableLossesAc1);
            subInst.CableLossesAc1.Parent = subInst;
            
            factory.Attach(subInst.CableStatisticsAc1);
            subInst.CableStatisticsAc1.Parent = subInst;

            factory.Attach(subInst.CableLossesFromYield);
            subInst.CableLossesFromYield.Parent = subInst;
            
            // Trackers get the subinstallation as parent, which AbstractSubgeneratorModule reads
            // as ConnectedMPPTracker.Parent to reach the subinstallation and its inverter.
            foreach (var tracker in subInst.MPPTrackers)
            {
                factory.Attach(tracker);
                tracker.Parent = subInst;
            }
            
            if (subInst.Inverter != null)
            {
                factory.Attach(subInst.Inverter);
            }
        }

        protected virtual void ConfigureSubprojekt(Subproject subProj)
        {
            factory.Attach(subProj.CableLossesFromYield);
            subProj.CableLossesFromYield.Parent = subProj;
            
            // Generators get the subproject as parent, which is the middle step of the chain from
            // generator to project.
            foreach (var generator in subProj.Generators)
            {
                factory.Attach(generator);
                generator.Parent = subProj;
            }
            
            foreach (var subinstallation in subProj.Subinstallations)
            {
                factory.Attach(subinstallation);
                subinstallation.Parent = subProj;
            }
        }
    }
}

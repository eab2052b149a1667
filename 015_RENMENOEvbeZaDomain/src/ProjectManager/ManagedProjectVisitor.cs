namespace RENMENO.EvbeZa.Domain.ProjectManager
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Linq.Expressions;
    using RENMENO.EvbeZa.Common.Reflection;
    using RENMENO.EvbeZa.Domain.ManagedEntities;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.Strategy;

    /// <summary>
    /// Walks a project tree depth-first and calls one visitor delegate for every managed entity
    /// with the entity, its parent and the parent property name. Each entity is reported before its
    /// children, so a visitor sees a parent before anything below it.
    /// </summary>
    internal class ManagedProjectVisitor
    {
        #region Accessors Cache

        /// <summary>
        /// Caches the accessor functions created by expression tree compilation.
        /// </summary>
        private Dictionary<Type, Dictionary<string, object>> _accessors = new Dictionary<Type, Dictionary<string, object>>();

        #endregion

        /// <summary>
        /// Visits the project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitProject(
            Project project,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            // The project is the root, so it is reported with a null parent and an empty property
            // name.
            visitor(project, null, string.Empty);

            // Subprojects
            foreach (Subproject subproject in project.Subprojects)
            {
                this.VisitSubproject(subproject, project, visitor);
            }

            // Cable and cable-loss children are reported with the name of the property that holds
            // them, so a visitor can tell apart siblings of the same type.
            VisitCable(project.CableAc2, project, "CableAc2", visitor);

            VisitCableLosses(project.CableLossesAc1, project, "CableLossesAc1", visitor);
            VisitCableLosses(project.CableLossesAc2, project, "CableLossesAc2", visitor);
            VisitCableLosses(project.CableLossesAc2L1, project, "CableLossesAc2L1", visitor);
            VisitCableLosses(project.CableLossesAc2L2, project, "CableLossesAc2L2", visitor);
            VisitCableLosses(project.CableLossesAc2L3, project, "CableLossesAc2L3", visitor);
            VisitCableLosses(project.CableLossesAc2N, project, "CableLossesAc2N", visitor);
            VisitCableLosses(project.CableLossesTotal, project, "CableLossesTotal", visitor);
            VisitCableLosses(project.CableLossesFromYield, project, "CableLossesFromYield", visitor);
            VisitCableLosses(project.CableLossesAc, project, "CableLossesAc", visitor);

            VisitCableStatistics(project.CableStatisticsAc1, project, "CableStatisticsAc1", visitor);
            VisitCableStatistics(project.CableStatisticsAc2, project, "CableStatisticsAc2", visitor);
            VisitCableStatistics(project.CableStatisticsDc, project, "CableStatisticsDc", visitor);
            VisitCableStatistics(project.CableStatisticsAc, project, "CableStatisticsAc", visitor);
            VisitCableStatistics(project.CableStatisticsTotal, project, "CableStatisticsTotal", visitor);
            
            // The power grid is reported last, after all subprojects and cable entries.
            VisitPowerGrid(project.PowerGrid, project, visitor);
        }

        /// <summary>
        /// Visits the subproject.
        /// </summary>
        /// <param name="subproject">The subproject.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitSubproject(
            Subproject subproject,
            IManagedEntity parent,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            visitor(subproject, parent, "Subprojects");

            // Generators
            foreach (Generator generator in subproject.Generators)
            {
                this.VisitGenerator(generator, subproject, visitor);
            }

            // Subinstallations
            foreach (Subinstallation subinstallation in subproject.Subinstallations)
            {
                this.VisitSubinstallation(subinstallation, subproject, visitor);
            }

            // This call uses the overload without a property name, so the visitor receives an
            // empty string for the subproject's yield cable losses, unlike the subinstallation's.
            VisitCableLosses(subproject.CableLossesFromYield, subproject, visitor);
        }

        /// <summary>
        /// Visits the generator.
        /// </summary>
        /// <param name="generator">The generator.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitGenerator(
            Generator generator,
            IManagedEntity parent,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            visitor(generator, parent, "Generators");

            // A generator without a module is skipped; null children are not reported here.
            if (generator.PvModule != null)
            {
                this.VisitPvModule(generator.PvModule, generator, visitor);
            }

            foreach (Subgenerator subGenerator in generator.Subgenerators)
            {
                this.VisitSubgenerator(subGenerator, generator, visitor);
            }
        }

        /// <summary>
        /// Visits the subgenerator.
        /// </summary>
        /// <param name="subgenerator">The subgenerator.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitSubgenerator(
            Subgenerator subgenerator,
            IManagedEntity parent,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            // Subgenerators, inverters, modules and trackers are reported with an empty property
            // name.
            visitor(subgenerator, parent, string.Empty);
        }

        /// <summary>
        /// Visits the subinstallation.
        /// </summary>
        /// <param name="subinstallation">The subinstallation.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitSubinstallation(
            Subinstallation subinstallation,
            IManagedEntity parent,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            visitor(subinstallation, parent, "Subinstallations");

            // Inverter
            if (subinstallation.Inverter != null)
            {
                this.VisitInverter(subinstallation.Inverter, subinstallation, visitor);
            }

            // Input stages
            foreach (MPPTracker inputStage in subinstallation.MPPTrackers)
            {
                this.VisitMppTracker(inputStage, subinstallation, visitor);
            }

            // Cables and cable statistics on a subinstallation are reported even when null, so a
            // visitor must handle a null entity.
            VisitCable(subinstallation.CableAC1, subinstallation, "CableAC1", visitor);

            VisitCableLosses(subinstallation.CableLossesAc1, subinstallation, "CableLossesAc1", visitor);
            VisitCableLosses(subinstallation.CableLossesDc, subinstallation, "CableLossesDc", visitor);

            VisitCableStatistics(subinstallation.CableStatisticsAc1, subinstallation, "CableStatisticsAc1", visitor);
            VisitCableStatistics(subinstallation.CableStatisticsDc, subinstallation, "CableStatisticsDc", visitor);
            
            VisitCableLosses(subinstallation.CableLossesFromYield, subinstallation, "CableLossesFromYield", visitor);
        }

        /// <summary>
        /// Visits the input stage.
        /// </summary>
        /// <param name="mppTracker">The input stage.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitMppTracker(
            MPPTracker mppTracker,
            IManagedEntity parent,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            visitor(mppTracker, parent, string.Empty);
            
            // Tracker cable entries are reported after the tracker itself, so the tracker is known
            // before its cables.
            VisitCable(mppTracker.CableDC, mppTracker, "CableDC", visitor);
            VisitCableLosses(mppTracker.CableLossesDc, mppTracker, "CableLossesDc", visitor);
            VisitCableStatistics(mppTracker.CableStatisticsDc, mppTracker, "CableStatisticsDc", visitor);
        }

        /// <summary>
        /// Visits the inverter.
        /// </summary>
        /// <param name="inverter">The inverter.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitInverter(
            InverterType inverter,
            IManagedEntity parent,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            visitor(inverter, parent, string.Empty);
        }

        /// <summary>
        /// Visits the pv module.
        /// </summary>
        /// <param name="pvModule">The pv module.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitPvModule(
            ModuleType pvModule,
            IManagedEntity parent,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            visitor(pvModule, parent, string.Empty);
        }

        /// <summary>
        /// Visits the cable.
        /// </summary>
        /// <param name="cable">The cable.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitCable(
            Cable cable,
            IManagedEntity parent,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            visitor(cable, parent, string.Empty);
        }

        /// <summary>
        /// Visits the cable.
        /// </summary>
        /// <param name="cable">The cable.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitCable(
            Cable cable,
            IManagedEntity parent,
            string propertyName,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            visitor(cable, parent, propertyName);
        }

        /// <summary>
        /// Visits the cable.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent">The parent.</param>
        /// <param name="property">The property.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitCable<T>(
            T parent,
            Expression<Func<T, Cable>> property,
            Action<IManagedEntity, IManagedEntity, string> visitor)
            where T : IManagedEntity
        {
            // Resolves the property name from the expression, so callers need not pass it as a
            // string.
            this.VisitChildEntity(parent, property, visitor);
        }

        /// <summary>
        /// Visits the cable losses.
        /// </summary>
        /// <param name="cableLosses">The cable losses.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitCableLosses(
            CableLosses cableLosses,
            IManagedEntity parent,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            visitor(cableLosses, parent, string.Empty);
        }

        /// <summary>
        /// Same as the overload above, but the property name is passed through to the visitor.
        /// </summary>
        public void VisitCableLosses(
            CableLosses cableLosses,
            IManagedEntity parent,
            string propertyName,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            visitor(cableLosses, parent, propertyName);
        }

        public void VisitCableLosses<T>(
            T parent,
            Expression<Func<T, CableLosses>> property,
            Action<IManagedEntity, IManagedEntity, string> visitor)
            where T : IManagedEntity
        {
            this.VisitChildEntity(parent, property, visitor);
        }

        /// <summary>
        /// Visits the power grid.
        /// </summary>
        /// <param name="powerGrid">The power grid.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitPowerGrid(
            PowerGrid powerGrid,
            IManagedEntity parent,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            visitor(powerGrid, parent, string.Empty);
        }

        /// <summary>
        /// Visits the cable statistics.
        /// </summary>
        /// <param name="cableStatistics">The cable statistics.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitCableStatistics(
            CableStatistics cableStatistics,
            IManagedEntity parent,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            visitor(cableStatistics, parent, string.Empty);
        }

        /// <summary>
        /// Visits the cable statistics.
        /// </summary>
        /// <param name="cableStatistics">The cable statistics.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitCableStatistics(
            CableStatistics cableStatistics,
            IManagedEntity parent,
            string propertyName,
            Action<IManagedEntity, IManagedEntity, string> visitor)
        {
            visitor(cableStatistics, parent, propertyName);
        }

        /// <summary>
        /// Visits the cable statistics.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent">The parent.</param>
        /// <param name="property">The property.</param>
        /// <param name="visitor">The visitor.</param>
        public void VisitCableStatistics<T>(
            T parent,
            Expression<Func<T, CableStatistics>> property,
            Action<IManagedEntity, IManagedEntity, string> visitor)
            where T : IManagedEntity
        {
            this.VisitChildEntity(parent, property, visitor);
        }

        /// <summary>
        /// Visits a child entity of a parent managed entity.
        /// </summary>
        private void VisitChildEntity<T, TChild>(
            T parent,
            Expression<Func<T, TChild>> property,
            Action<IManagedEntity, IManagedEntity, string> visitor)
            where T : IManagedEntity
            where TChild : IManagedEntity
        {
            // The stopwatch is started and stopped, but its time is never read.
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            string fieldName = ReflectionHelper.ResolveMember(property);
            // Compiling an expression is costly, so the compiled accessor is cached per parent
            // type and member name.
            Func<T, TChild> accessor = this.GetCachedAccessor(parent, property);
            // The accessor is invoked on the parent, so a null parent would throw here.
            visitor(accessor(parent), parent, fieldName);

            stopwatch.Stop();
        }

        /// <summary>
        /// Gets an accessor function for the given parent and accessor expression from the cache.
        /// If the accessor function is not yet cached, it is created through expression tree compilation and added to the cache.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="parent">The parent.</param>
        /// <param name="property">The property.</param>
        /// <returns></returns>
        private Func<T, TResult> GetCachedAccessor<T, TResult>(T parent, Expression<Func<T, TResult>> property)
            where T : IManagedEntity
            where TResult : IManagedEntity
        {
            // The cache key is only the parent type and the member name, so two expressions naming
            // the same member share one compiled delegate.
            string fieldName = ReflectionHelper.ResolveMember(property);

            // If the outer dictionary does not contain any accessors for the parent type, add a new outer entry for this parent type.
            if (!this._accessors.ContainsKey(typeof(T)))
            {
                // The dictionary is unsynchronized, so one visitor instance must not be used from
                // several threads.
                this._accessors.Add(typeof(T), new Dictionary<string, object>());
            }

            // If the inner dictionary does not contain any accessors for a given accessor string, add a new entry containing
            // the compiled accessor function
            if (!this._accessors[typeof(T)].ContainsKey(fieldName))
            {
                object accessor = property.Compile();
                this._accessors[typeof(T)].Add(fieldName, accessor);
            }

            // The cast holds because the entry under this type and name was compiled from a
            // Func<T, TResult> expression.
            return (Func<T, TResult>)this._accessors[typeof(T)][fieldName];
        }

        /// <summary>
        /// Restores the links that a loaded project needs. It configures inverter strategies, sets
        /// parent references on cables, losses, statistics, grid and generators, and fills in
        /// missing generator angles.
        /// </summary>
        public static void AdjustProject(Project project)
        {
            ManagedProjectVisitor visitor = new ManagedProjectVisitor();

            var inverterConfigurator = new InverterTypeStrategiesConfigurator();

            // The visitor tests every entity against each type in turn, so one entity can match
            // several branches if it implements more than one type.
            visitor.VisitProject(project, delegate(IManagedEntity visited, IManagedEntity parent, string parentProperty)
            {
                InverterType inverter = visited as InverterType;
                if (inverter != null)
                {
                    inverterConfigurator.Configure(inverter);
                }

                Cable cable = visited as Cable;
                if (cable != null)
                {
                    cable.Parent = parent;
                }

                CableLosses cableLosses = visited as CableLosses;
                if (cableLosses != null)
                {
                    cableLosses.Parent = parent;
                }

                PowerGrid powerGrid = visited as PowerGrid;
                Project parentProject = parent as Project;
                // A power grid gets a parent only when that parent is the project; any other
                // parent is left unassigned.
                if (powerGrid != null && parentProject != null)
                {
                    powerGrid.Parent = parentProject;
                }

                CableStatistics cableStatistics = visited as CableStatistics;
                if (cableStatistics != null)
                {
                    cableStatistics.Parent = parent;
                }
                
                Generator generator = visited as Generator;
                if (generator != null)
                {
                    // A generator's parent is always a subproject here, so a direct cast is used
                    // and any other parent would throw.
                    Subproject subproject = (Subproject)parent;
                    generator.Parent = subproject;

                    // Because the subproject is reported before its generators, its own parent is
                    // already set when this runs.
                    if (generator.Parent.Parent != null)
                    {
                        var loc = generator.Parent.Parent.Location;
                        if (loc != null)
                        {
                            // Only missing angles are filled from the location proposals; values
                            // the user set are kept.
                            if (!generator.Azimuth.HasValue)
                            {
                                generator.Azimuth = loc.AzimuthProposal;
                            }
                            if (!generator.Inclination.HasValue)
                            {
                                generator.Inclination = loc.InclinationProposal;
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Registers with the factory every entity in the tree that has no managed id yet; entities
        /// that have one are left as they are. The inverter configurator here is never used.
        /// </summary>
        public static void AttachUnattachedEntities(Project project, IManagedEntityFactory factory)
        {
            ManagedProjectVisitor visitor = new ManagedProjectVisitor();
            var inverterConfigurator = new InverterTypeStrategiesConfigurator();

            visitor.VisitProject(project, delegate(IManagedEntity visited, IManagedEntity parent, string parentProperty)
            {
                if (visited != null && !visited.ManagedId.HasValue)
                {
                    factory.Attach(visited);
                }
            });
        }
    }
}

/*
 * Sets a subinstallation's maximum system DC voltage to the lower of two limits: the inverter's DC
 * voltage limit and the smallest module voltage limit among connected generators that have a PV
 * module. It also records which side set that maximum. The results go to USysMax, USysMaxSource
 * and MinUModMax. Changes to the inverter, the MPP trackers, a tracker's connected subgenerator or
 * a connected generator's PV module mark them stale. Invalidation nulls both voltages and resets
 * the source to Unknown.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    using RENMENO.EvbeZa.Domain.ManagedEntities;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;
    using System;
    using System.Linq;
    using System.Linq.Expressions;

    public class CLSubinstallationUSysMax : AbstractSubinstallationModule
    {
        /// <summary>
        /// Results held from CalculateResultSet until ApplyResultInternal writes them.
        /// </summary>
        private double resultMinUModMax;
        private RENMENO.EvbeZa.Domain.ProjectEntities.USysMaxSource resultUsysMaxSource;
        private double resultUSysMax;

        public CLSubinstallationUSysMax(RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation subinstallation, ICalculationResourceProvider resources, IManagedEntityRepository repository) : base(subinstallation, resources, repository)
        {
            Invalidate.WhenTargetObject<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation>(base.Subinstallation).ChangesItsProperty((Expression<Func<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation, object>>) (x => x.Inverter));
            Invalidate.WhenTargetObject<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation>(base.Subinstallation).ChangesItsProperty((Expression<Func<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation, object>>) (x => x.MPPTrackers));
            Invalidate.WhenAnyObjectOfType<RENMENO.EvbeZa.Domain.ProjectEntities.MPPTracker>().ThatIsPartOf(base.Subinstallation).ChangesItsProperty((Expression<Func<RENMENO.EvbeZa.Domain.ProjectEntities.MPPTracker, object>>) (x => x.ConnectedSubgenerator));
            Invalidate.WhenAnyObjectOfType<RENMENO.EvbeZa.Domain.ProjectEntities.Generator>().ThatIsMemberOf(this.ConnectedGenerators).ChangesItsProperty((Expression<Func<RENMENO.EvbeZa.Domain.ProjectEntities.Generator, object>>) (x => x.PvModule));
        }

        public override void CalculateResultSet()
        {
            // Generators without a module are skipped. IsSourceSetValid makes sure at least one
            // remains, since Min throws on an empty sequence.
            this.resultMinUModMax = (from x in this.ConnectedGenerators where x.PvModule != null select x).Min<RENMENO.EvbeZa.Domain.ProjectEntities.Generator>(delegate (RENMENO.EvbeZa.Domain.ProjectEntities.Generator x) {
                return x.PvModule.UModMax;
            });
            this.resultUSysMax = Math.Min(this.resultMinUModMax, base.Subinstallation.Inverter.UInvDCmax);
            // A tie counts as PvModule. Modules at 1000 and 1500 against an inverter limit of 1000
            // give 1000 from the module side, while an inverter limit of 900 gives 900 from the
            // inverter.
            if (this.resultMinUModMax == this.resultUSysMax)
            {
                this.resultUsysMaxSource = RENMENO.EvbeZa.Domain.ProjectEntities.USysMaxSource.PvModule;
            }
            else
            {
                this.resultUsysMaxSource = RENMENO.EvbeZa.Domain.ProjectEntities.USysMaxSource.Inverter;
            }
        }

        public override bool IsSourceSetValid()
        {
            return ((base.Subinstallation.Inverter != null) && ((from x in this.ConnectedGenerators where x.PvModule != null select x).Count<RENMENO.EvbeZa.Domain.ProjectEntities.Generator>() > 0));
        }

        protected override void ApplyResultInternal()
        {
            base.ChangeEmitter.Add<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation, double?>(base.Subinstallation, x => x.USysMax, (double?) this.resultUSysMax);
            base.ChangeEmitter.Add<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation, RENMENO.EvbeZa.Domain.ProjectEntities.USysMaxSource>(base.Subinstallation, x => x.USysMaxSource, this.resultUsysMaxSource);
            base.ChangeEmitter.Add<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation, double?>(base.Subinstallation, x => x.MinUModMax, (double?) this.resultMinUModMax);
            base.ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            base.ChangeEmitter.AddSetNull<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation, double?>(base.Subinstallation, x => x.USysMax);
            // The source is an enum, so it is reset to Unknown instead of null.
            base.ChangeEmitter.Add<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation, RENMENO.EvbeZa.Domain.ProjectEntities.USysMaxSource>(base.Subinstallation, x => x.USysMaxSource, RENMENO.EvbeZa.Domain.ProjectEntities.USysMaxSource.Unknown);
            base.ChangeEmitter.AddSetNull<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation, double?>(base.Subinstallation, x => x.MinUModMax);
            base.ChangeEmitter.Flush();
        }

        protected override bool RequiresCalculationInternal()
        {
            // Recalculation is needed unless both USysMax and MinUModMax are present;
            // USysMaxSource is not checked.
            if (base.Subinstallation.USysMax.HasValue)
            {
                return !base.Subinstallation.MinUModMax.HasValue;
            }
            return true;
        }
    }
}

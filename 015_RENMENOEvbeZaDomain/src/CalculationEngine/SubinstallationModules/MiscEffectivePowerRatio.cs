/*
 * Module that derives a subinstallation's EffectivePowerRatio as PSystemAC divided by PGen and
 * writes it back through the change emitter.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    public class MiscEffectivePowerRatio : AbstractSubinstallationModule
    {
        private double result;
        public MiscEffectivePowerRatio(Subinstallation subinstallation, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subinstallation, resources, repository)
        {
            // Registers PSystemAC and PGen as the properties whose changes invalidate this
            // module's result.
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.PSystemAC);
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.PGen);
        }



        public override void CalculateResultSet()
        {
            // Both inputs must be non-null, as IsSourceSetValid checks; .Value throws
            // InvalidOperationException otherwise. Example: PSystemAC 10 and PGen 5 give 2.
            result = Subinstallation.PSystemAC.Value / Subinstallation.PGen.Value;
        }

        public override bool IsSourceSetValid()
        {
            // Netzeinspeiseleistung (PSystemAC) ist vorhanden.
            // Generatorleistung (PGen) ist vorhanden.
            return Subinstallation.PSystemAC != null && Subinstallation.PGen != null;
        }

        /// <summary>
        /// A calculation is needed only while no ratio is stored; any stored value counts as done
        /// until invalidation sets it back to null.
        /// </summary>
        protected override bool RequiresCalculationInternal()
        {
            return Subinstallation.EffectivePowerRatio == null;
        }

        protected override void ApplyResultInternal()
        {
            // The result is queued on the emitter and flushed at once, so the property change is
            // not left pending.
            ChangeEmitter.Add<Subinstallation, double?>(Subinstallation, s => s.EffectivePowerRatio, result);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull<Subinstallation, double?>(Subinstallation, s => s.EffectivePowerRatio);
            ChangeEmitter.Flush();
        }
    }
}

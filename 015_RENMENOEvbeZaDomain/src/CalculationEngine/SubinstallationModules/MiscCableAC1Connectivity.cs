/*
 * Decides whether the subinstallation's first AC cable fits its inverter. It checks the cable
 * type's cross-section against the inverter's minimum and maximum AC cross-section and writes the
 * answer to IsCableAC1Connectable. Changing the inverter or the cable type clears the flag.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    public class MiscCableAC1Connectivity : AbstractSubinstallationModule
    {
        /// <summary>
        /// Defaults to false, the same value given when the inverter or cable type is missing.
        /// </summary>
        private bool result;

        public MiscCableAC1Connectivity(Subinstallation subinstallation, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subinstallation, resources, repository)
        {
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.Inverter);
            // CableAC1 is read at construction, so this trigger watches that cable instance; the
            // calculation likewise needs CableAC1 to be non-null.
            Invalidate.WhenTargetObject(Subinstallation.CableAC1).ChangesItsProperty(x => x.CableType);
        }

        public override void CalculateResultSet()
        {
            // Without an inverter or a cable type the cable counts as not connectable, not as unknown.
            if (Subinstallation.Inverter == null || Subinstallation.CableAC1.CableType == null)
            {
                result = false;
                return;
            }

            // A limit of 0 disables that side. With min 4 and max 10, a cross-section of 6 passes
            // and 16 fails; with max 0, 16 passes.
            result = (Subinstallation.Inverter.CrossSectionMinAC == 0 || Subinstallation.CableAC1.CableType.CrossSection >= Subinstallation.Inverter.CrossSectionMinAC)
                  && (Subinstallation.Inverter.CrossSectionMaxAC == 0 || Subinstallation.CableAC1.CableType.CrossSection <= Subinstallation.Inverter.CrossSectionMaxAC);
        }

        public override bool IsSourceSetValid()
        {
            // Subinstallations whose parent is virtual are not calculated; Parent must be set.
            return !Subinstallation.Parent.IsVirtual;
        }

        protected override bool RequiresCalculationInternal()
        {
            // Runs only while the flag is null.
            return !Subinstallation.IsCableAC1Connectable.HasValue;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Subinstallation, x => x.IsCableAC1Connectable, result);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Subinstallation, x => x.IsCableAC1Connectable);
            ChangeEmitter.Flush();
        }
    }
}

/*
 * Computes the lower and upper nominal power ratio limits of a subinstallation. The maximum is
 * always the location's NomPowerTo. The minimum starts from a calculation over location, inverter
 * and an optional effective power cutoff. When subgenerators are connected, it is lowered to the
 * rounded result of the subproject's DynamicNomPowerMinimum, evaluated at each generator's share
 * of the connected power. The constructor's triggers cover every input read here.
 */
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    using SubinstallationCalculations = RENMENO.EvbeZa.Domain.Calculation.SubinstallationCalculations;
    public class NominalPowerRatioLimits : AbstractSubinstallationModule
    {
        private double minResult;
        private double maxResult;

        public NominalPowerRatioLimits(Subinstallation subinstallation, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subinstallation, resources, repository)
        {
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.ApplyEffectivePowerCutoff);
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.MaxEffectivePowerRatio);
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.Location);
            Invalidate.WhenTargetObject(Subproject).ChangesItsProperty(x => x.DynamicNomPowerMinimum);
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.Inverter);
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.MPPTrackers);
            // Reassigning a tracker's subgenerator changes the ConnectedSubgenerators set, and any
            // PGen change among them shifts the power shares.
            Invalidate.WhenAnyObjectOfType<MPPTracker>().ThatIsPartOf(Subinstallation).ChangesItsProperty(x => x.ConnectedSubgenerator);
            Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsMemberOf(ConnectedSubgenerators).ChangesItsProperty(x => x.PGen);
        }

        public override void CalculateResultSet()
        {
            maxResult = Project.Location.NomPowerTo;

            // Infinity means no cutoff; a finite value is used only when the flag is set and a
            // ratio is present.
            double cutoff = double.PositiveInfinity;
            if (Project.ApplyEffectivePowerCutoff && Project.MaxEffectivePowerRatio != null)
                cutoff = Project.MaxEffectivePowerRatio.Value;

            double traditionalPowerMin = SubinstallationCalculations.CalculateNominalPowerMin(Project.Location, Subinstallation.Inverter, cutoff);
            
            // Dynamic Power Minimum Calculation
            if (ConnectedSubgenerators.Count() > 0)
            {
                double totalPower = 0d;
                // There is one slot per generator. Each slot is chosen by the parent's position in
                // Subproject.Generators, which must be 0, 1 or 2 and requires that collection to
                // be castable to IList<Generator>.
                double[] subgeneratorPowers = new double[] { 0d, 0d, 0d };
                foreach (Subgenerator subgenerator in ConnectedSubgenerators)
                {
                    int index = ((IList<Generator>)Subproject.Generators).IndexOf(subgenerator.Parent);
                    // PGen.Value is safe here only because IsSourceSetValid requires every
                    // connected PGen to be non-null.
                    subgeneratorPowers[index] += subgenerator.PGen.Value;
                    totalPower += subgenerator.PGen.Value;
                }
                // Each generator's share of the total; for example, powers 30, 10 and 0 give 0.75,
                // 0.25 and 0.
                double[] ratios = subgeneratorPowers.Select(x => x/totalPower).ToArray();
                // The dynamic minimum is rounded to a whole number before the comparison below.
                double dynamicPowerMin = System.Math.Round(Subproject.DynamicNomPowerMinimum.GetValue(ratios[0], ratios[1], ratios[2]));
                // Take the lower value of both calculations for Nominal Power Min.
                minResult = System.Math.Min(traditionalPowerMin, dynamicPowerMin);
            }
            else
            {
                // Nominal Power Min. will be calculated according to old method.
                minResult = traditionalPowerMin;
            }
        }

        public override bool IsSourceSetValid()
        {
            // All() is true for an empty set, so with no connected subgenerators only the
            // inverter, DynamicNomPowerMinimum and location are checked.
            return Subinstallation.Inverter != null
                && ConnectedSubgenerators.All(x=>x.PGen != null)
                && Subproject.DynamicNomPowerMinimum != null
                && Project.Location != null;
        }

        protected override bool RequiresCalculationInternal()
        {
            // Either limit missing triggers a recalculation of both.
            return (Subinstallation.NomPowerRatioMin == null ||
                    Subinstallation.NomPowerRatioMax == null);
        }

        protected override void ApplyResultInternal()
        {
            // Both limits are queued and committed together by Flush.
            ChangeEmitter.Add(Subinstallation, x => x.NomPowerRatioMin, minResult);
            ChangeEmitter.Add(Subinstallation, x => x.NomPowerRatioMax, maxResult);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            // Clearing both limits makes RequiresCalculationInternal true again.
            ChangeEmitter.AddSetNull(Subinstallation, x => x.NomPowerRatioMin);
            ChangeEmitter.AddSetNull(Subinstallation, x => x.NomPowerRatioMax);
            ChangeEmitter.Flush();
        }
    }
}

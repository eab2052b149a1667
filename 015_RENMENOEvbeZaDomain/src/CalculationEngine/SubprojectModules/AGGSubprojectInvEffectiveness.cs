using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules
{
    /// <summary>
    /// Value Aggregator for the 'InverterEffectiveness' property of Subproject.
    /// </summary>
    public class AGGSubprojectInvEffectiveness : AbstractSubprojectModule
    {
        // Partial result set
        private double result;

        /// <summary>Creates a new 'AGGSubprojectInvEffectiveness' instance.</summary>
        public AGGSubprojectInvEffectiveness(Subproject subproject, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subproject, resources, repository)
        {
            // Source-set affecting objects
            Invalidate.WhenTargetObject(Subproject).ChangesItsProperty(x => x.Subinstallations);
            // Any subinstallation's efficiency feeding the weighted average must trigger a
            // recalculation, not only changes to the list itself.
            Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Subproject).ChangesItsProperty(x=>x.InvEffectiveness);
            Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Subproject).ChangesItsProperty(x=>x.YearlyEnergyYield);
        }

        #region AbstractValueModule overrides

        /// <summary>
        /// Calculates the partial result set
        /// </summary>
        public override void CalculateResultSet()
        {
            double sumOfWeights = 0;
            double sumOfInvEffectivenessWeighted = 0;

            // Subinstallations missing either yield or efficiency are skipped entirely, so they
            // add to neither the numerator nor the weights.
            Subproject.Subinstallations.Where(x=>x.YearlyEnergyYield != null && x.InvEffectiveness != null).Iter(x=>
                                                                      {
                                                                          // Yearly energy yield is the weight, so larger
                                                                          // producers pull the average toward their own
                                                                          // efficiency.
                                                                          sumOfWeights += x.YearlyEnergyYield.Value;
                                                                          sumOfInvEffectivenessWeighted +=
                                                                              x.YearlyEnergyYield.Value*
                                                                              x.InvEffectiveness.Value;
                                                                      });
            // For example, yields 1000 and 3000 with efficiencies 0.96 and 0.98 give (960 + 2940)
            // / 4000 = 0.975.
            result = sumOfInvEffectivenessWeighted / sumOfWeights;
        }

        /// <summary>
        /// Returns true if the source set required for this value module is complete and consistent
        /// </summary>
        /// <returns>True/False</returns>
        public override bool IsSourceSetValid()
        {
            return Subproject.Subinstallations.Where(x => x.YearlyEnergyYield != null && x.InvEffectiveness != null).Count() > 0;
        }

        /// <summary>
        /// Determines whether the aggregation needs to be recalculated.
        /// </summary>
        /// <returns>
        /// true, if the target object of this module does not have a value ot the target property set
        /// false, if the value of the target property is set
        /// </returns>
        protected override bool RequiresCalculationInternal()
        {
            // A recalculation is needed only while the subproject efficiency is unset; an
            // invalidation clears it first.
            return !Subproject.InvEffectiveness.HasValue;
        }

        /// <summary>
        /// Applies the result set to the target object
        /// </summary>
        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Emit(Subproject, x => x.InvEffectiveness, result);
        }

        /// <summary>
        /// Invalidates the result set, i.e. resets the property value.
        /// </summary>
        protected override void InvalidateResultSetInternal()
        {
            // Clearing the value makes RequiresCalculationInternal true again, so the next pass
            // recomputes it.
            ChangeEmitter.EmitNull(Subproject, x => x.InvEffectiveness);
        }

        #endregion
    }
}

/*
 * Computes a subgenerator's PGen with SubgeneratorCalculations.CalculateGeneratorPower, from the
 * generator module's PModMPP and the subgenerator's modules per string and string count. It is
 * invalidated when the subgenerator's ModulesGen or the generator's PvModule changes. The result
 * is held in a field between CalculateResultSet and ApplyResultInternal, and
 * InvalidateResultSetInternal sets PGen to null.
 */
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubgeneratorModules
{
    using SubgeneratorCalculations = RENMENO.EvbeZa.Domain.Calculation.SubgeneratorCalculations;
    internal class CLSubgeneratorPGen : AbstractSubgeneratorModule
    {
        public CLSubgeneratorPGen(Subgenerator subgenerator, ICalculationResourceProvider resources, IManagedEntityRepository repository) : base(subgenerator, resources, repository)
        {
            Invalidate
                .WhenTargetObject(Subgenerator)
                .ChangesItsProperty(x => x.ModulesGen);

            Invalidate
                .WhenTargetObject(Generator)
                .ChangesItsProperty(x => x.PvModule);
        }

        public override void CalculateResultSet()
        {
            // Casting a null nullable to int throws, and IsSourceSetValid rules that out by
            // checking both counts and the module.
            result = SubgeneratorCalculations.CalculateGeneratorPower(Generator.PvModule.PModMPP, (int)Subgenerator.ModulesPerString, (int)Subgenerator.StringCount);
        }

        public override bool IsSourceSetValid()
        {
            return Subgenerator.ModulesPerString != null
                   && Subgenerator.StringCount != null 
                   && Generator.PvModule != null;
        }

        protected override bool RequiresCalculationInternal()
        {
            // Recalculated only while PGen has no value.
            return !Subgenerator.PGen.HasValue;
        }

        double result;
        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Subgenerator, x => x.PGen, result);

            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Subgenerator, x => x.PGen);

            ChangeEmitter.Flush();
        }
    }
}

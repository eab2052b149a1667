/*
 * Subproject module that builds a function over weighted mixtures of up to three generators. For
 * each weighting, the Pmpp series and module powers are blended and passed to QYPNomPower. The
 * function returns that object's GetMinimumRatio for the target energy usage taken from the global
 * settings. A TriangularInterpolation built from this function with the argument 4 is stored as
 * the subproject's DynamicNomPowerMinimum. It is invalidated when the generator list or any
 * generator's Qyp changes.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.QuickYieldPrognosis;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules
{
    
    public class NomPowerRatioMin : AbstractSubprojectModule
    {
        #region Constructor

        public NomPowerRatioMin(Subproject subproject, ICalculationResourceProvider resources,
            IManagedEntityRepository repository) : base(subproject, resources, repository)
        {
            Invalidate.WhenTargetObject(Subproject).ChangesItsProperty(x => x.Generators);
            Invalidate.WhenAnyObjectOfType<Generator>().ThatIsPartOf(Subproject).ChangesItsProperty(x => x.Qyp);
        }

        #endregion

        #region Overrides of AbstractProjectModule

        private TriangularInterpolation result;

        public override void CalculateResultSet()
        {
            // The setting is a percentage, so dividing by 100 gives a fraction; for example, 95
            // becomes 0.95.
            var minEnergyUsage = Resources.GetGlobalSettings().NomPowerTargetEnergyUsage / 100d;
            
            #region QYP

            // The first generator with a Qyp sets the series length and DeltaT used for all three
            // slots. IsSourceSetValid requires such a generator, without which First would throw.
            var firstQyp = Subproject.Generators.First(x => x.Qyp != null).Qyp;
            
            var pmppLength = firstQyp.Pmpp.Length;
            var deltaT = firstQyp.DeltaT;

            var pmppGen = new double[3][];
            var pmodMpp = new double[3];

            // Exactly three slots are filled, so generators beyond the third are ignored. A
            // missing generator, or one without Qyp, gets an all-zero series of the reference
            // length. Without a PV module, a slot's module power stays 0, so that slot adds
            // nothing to the weighted sums.
            foreach (var i in Enumerable.Range(0, 3))
            {
                Generator gen = null;
                if (Subproject.Generators.Count > i)
                    gen = Subproject.Generators[i];

                if (gen != null && gen.PvModule != null)
                {
                    pmodMpp[i] = Subproject.Generators[i].PvModule.PModMPP;
                }

                if (gen != null && gen.Qyp != null)
                {
                    pmppGen[i] = Subproject.Generators[i].Qyp.Pmpp;
                }
                else
                {
                    pmppGen[i] = new double[pmppLength];
                }
            }

            Func<TriangularInterpolation.Weighting, double> fnt = w =>
            {
                // Each weighting blends the three series point by point; for example, weights
                // (0.5, 0.5, 0) with values 10 and 20 at one index give 15.
                var pmppActual =
                    Enumerable.Range(0, pmppLength).Select(
                        i => w.Item1*pmppGen[0][i] + w.Item2*pmppGen[1][i] + w.Item3*pmppGen[2][i]).ToArray();
                
                // Module power is blended with the same three weights as the series.
                var pmodActual = w.Item1 * pmodMpp[0] + w.Item2 * pmodMpp[1] + w.Item3 * pmodMpp[2];

                var nomPower = new QYPNomPower(pmppActual, pmodActual, deltaT);
                return nomPower.GetMinimumRatio(minEnergyUsage);
            };

            result = new TriangularInterpolation(4, fnt);
            #endregion
        }

        public override bool IsSourceSetValid()
        {
            return Subproject.Generators.Any(x => x.PvModule != null) && Subproject.Generators.Any(x => x.Qyp != null);
        }

        protected override bool RequiresCalculationInternal()
        {
            // Recalculation is requested only while no function is stored on the subproject.
            return Subproject.DynamicNomPowerMinimum == null;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Subproject, x => x.DynamicNomPowerMinimum, result);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Subproject, x => x.DynamicNomPowerMinimum);
            ChangeEmitter.Flush();
        }

        #endregion
    }
}

/*
 * Assigns the inverters of subinstallations to three phases so that the AC power on each phase
 * stays as even as possible. Each PhaseDistribution counts the units still to place and the units
 * on each phase. Optimize first splits three-phase records evenly, then places each remaining unit
 * one at a time, larger power per unit first, on the phase with the lowest running total.
 */
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.Utilities
{
    partial class PhaseDistribution
    {
      public Subinstallation Subinstallation { get; set; }
      public InverterType InverterType { get; set; }

      public int InvertersLeft { get; set; }
      public int[] InvertersOnPhase { get; set; }
      public double PowerPerInverter { get; set; }

      public PhaseDistribution(InverterType inverterType, int inverterCount)
      {
        this.InverterType = inverterType;
        this.InvertersLeft = inverterCount;
        this.PowerPerInverter = inverterType.PInvACnom;
        // A three-phase inverter becomes three units of a third of its power, one per phase, so 4
        // such inverters give 12 units of PInvACnom / 3.
        if (InverterType.PhasesCount == 3)
        {
          //three phases are handled separately
          this.PowerPerInverter /= 3;
          //we go three times the power
          this.InvertersLeft *= 3;
        }
        
        InvertersOnPhase = new int[3];
      }

      /// <summary>
      /// A missing InverterCount counts as zero, which leaves nothing to place.
      /// </summary>
      public PhaseDistribution(Subinstallation subinstallation)
        : this(subinstallation.Inverter, subinstallation.InverterCount.GetValueOrDefault())
      {
        this.Subinstallation = subinstallation;
      }
    }
  
  
  
    static class ImbalanceOptimizer
    {
       
      public static IEnumerable<PhaseDistribution> GetDistributions(IEnumerable<Subinstallation> subinstallations)
      {
        
        List<PhaseDistribution> records = subinstallations.Select(x => new PhaseDistribution(x)).ToList();
        
        Optimize(records);
        
        return records;
      }

      public static void Optimize(IEnumerable<PhaseDistribution> records)
      {
        DistributeEvenly(records.Where(x => x.InverterType.PhasesCount == 3));
        DistributeMinimizing(records.Where(x => x.InvertersLeft > 0));
      }

      /// <summary>
      /// Distributes units evenly over the three phases.
      /// </summary>
      /// <param name="records">The records.</param>
      private static void DistributeEvenly(IEnumerable<PhaseDistribution> records)
      {
        records.Select(x => new { Rec = x, resDiv3 = x.InvertersLeft / 3 })
          .Where(x => x.resDiv3 > 0).Iter(x =>
          {
            x.Rec.InvertersOnPhase.Iteri((y,i) => x.Rec.InvertersOnPhase[i] = x.resDiv3);
            // Three-phase unit counts are multiples of three, so these records leave nothing for
            // the minimizing step. The even share adds the same power to every phase and does not
            // shift the balance.
            x.Rec.InvertersLeft -= x.resDiv3 *3;
          });
      }

      /// <summary>
      /// Distributes the left over inverters on a single phase in order to reduce the power imbalance.
      /// </summary>
      /// <param name="records">The records.</param>
      private static void DistributeMinimizing(IEnumerable<PhaseDistribution> records)
      {
        // Placing larger units first lets smaller ones fill the gaps: units of 5, 5 and 3 go to
        // phases 0, 1 and 2.
        List<PhaseDistribution> ordered = records.OrderByDescending(x => x.PowerPerInverter).ToList();
        
        double[] totalsOnPhases = new double[3];
        
        ordered.Iter(x => 
          {
            while (x.InvertersLeft > 0)
            {
              int targetPhase = IndexOfMinFrom3(totalsOnPhases);
              totalsOnPhases[targetPhase] += x.PowerPerInverter;
              x.InvertersOnPhase[targetPhase] += 1;
              x.InvertersLeft--;
            }
          });
      }
      
      private static int IndexOfMinFrom3(double[] array)
      {
        // The strict comparisons send ties to the lower index, so equal totals on all phases pick
        // phase 0.
        int min = 0;
        if (array[0] > array[1]) min = 1;
        if (array[min] > array[2]) min = 2;
        return min;
      }
      
    }
}

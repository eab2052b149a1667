/*
 * Holds one generator-matrix column: a module count, a peak power, and a list of inverter
 * configurations that can be read by position.
 */
using System.Collections.Generic;
using System.Linq;

namespace RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix  
{
  public class MatrixColumn : IMatrixColumn
  {
    public MatrixColumn()
    {
            
    }

    #region IMatrixColumn Members

    public int ModuleCount
    {
      get;
      set;
    }

    public double PeakPower
    {
      get;
      set;
    }

    public string PeakPowerString
    {
      get
      {
        // Shows the peak power divided by 1000 with one decimal place. For example, 12345 becomes
        // "12.3". The decimal separator follows the current culture.
        return string.Format("{0:0.0}", PeakPower / 1000.0);
      }
    }

    public IList<IInverterConfiguration> Elements
    {
      get;
      set;
    }

    public bool HasConfigurations
    {
      get
      {
        // True when at least one configuration is valid, and false for an empty list. The LINQ
        // call throws if Elements is null.
        return Elements.Any(x => x.IsValid);
      }
    }

    public MatrixColumnGeneratorSizeRelation ModulesLeftRelationState
    {
      get;
      set;
    }

    public IInverterConfiguration this[int idx]
    {
      get
      {
        // Index range checks come from the underlying list only.
        return Elements[idx];
      }
    }

    #endregion
  }
}

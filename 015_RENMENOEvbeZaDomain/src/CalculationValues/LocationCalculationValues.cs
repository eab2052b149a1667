/*
 * Holds a location's ID, its time interval, an OmegaDay array and a fixed-size array of per-step
 * angle sets for the solar calculation. Each set stores three angles in radians and prints them as
 * degrees.
 */
namespace RENMENO.EvbeZa.Domain.CalculationValues
{
    public class LocationCalculationValues
    {

      public int LocationID { get; set; } 
      public int dT { get; set; } // Time interval [min] 
      
      // Solar Engine Relevant 
      public LocationAngleSingleDataSet[] LocationAngles { get; set; } 
      public double[] OmegaDay { get; set; }

  public class LocationAngleSingleDataSet
  {
    public double Omega { get; set; }
    public double Gamma { get; set; }
    public double Alpha { get; set; }
    public override string ToString()
    {
      string grad = "0.0000";
      string res = CalculationLib.CC_Formula.RadToDegree(Omega).ToString(grad) + ";" +
        CalculationLib.CC_Formula.RadToDegree(Gamma).ToString(grad) +
        ";" + CalculationLib.CC_Formula.RadToDegree(Alpha).ToString(grad);
      return res;
    }
  }
      
      // constructor
      public LocationCalculationValues(int size)
      {
        // Allocates size slots, which stay null until filled; OmegaDay is not allocated here.
        LocationAngles = new LocationAngleSingleDataSet[size];
      }
    }
}

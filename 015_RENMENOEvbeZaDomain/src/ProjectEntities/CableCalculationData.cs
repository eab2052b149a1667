namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    /// <summary>
    /// Cable loss inputs. The properties marked as derived are recomputed from the inputs and are
    /// not meant for persistence.
    /// </summary>
    public class CableCalculationData
    {
      public bool Include { get; set; }
      public double CompleteCableLength { get; set; }
      /// <summary>
      /// Half of the complete length, e.g. 20 gives 10, which treats the complete length as the out
      /// and back run together.
      /// </summary>
      public double SingleLenght { get { return CompleteCableLength / 2; } }
      public double CrossSection { get; set; }
      public double Resistivity { get; set; }
      public double Current { get; set; }
      public double VoltageDrop { get; set; }

      /// <summary>
      /// this value is dependant on the input data and therefor should not be attached to a persistent entitiy
      /// </summary>
      public double CableResistance { get; set; }
      /// <summary>
      /// this value is dependant on the input data and therefor should not be attached to a persistent entitiy
      /// </summary>
      public double TotalPowerLoss { get; set; }
      /// <summary>
      /// this value is dependant on the input data and therefor should not be attached to a persistent entitiy
      /// </summary>
      public double ReferencePower { get; set; }
      /// <summary>
      /// this value is dependant on the input data and therefor should not be attached to a persistent entitiy
      /// </summary>
      public double RelativePowerLoss { get; set; }
      /// <summary>
      /// this value is dependant on the input data and therefor should not be attached to a persistent entitiy
      /// </summary>
      public Check PowerLossCheck { get; set; }

      public CableCalculationData()
      {
      }

      /// <summary>
      /// A null source leaves all values at their defaults. VoltageDrop and the derived results are
      /// not copied, except ReferencePower.
      /// </summary>
      public CableCalculationData(CableCalculationData cable)
      {
        if (cable != null)
        {
          this.Include = cable.Include;
          this.CompleteCableLength = cable.CompleteCableLength;
          this.CrossSection = cable.CrossSection;
          this.Resistivity = cable.Resistivity;
          this.Current = cable.Current;
          this.ReferencePower = cable.ReferencePower;
        }
      }

      /// <summary>
      /// Copies the same set of fields as the copy constructor. The target must not be null.
      /// </summary>
      public void CopyTo(CableCalculationData target)
      {
        target.Include = this.Include;
        target.CompleteCableLength = this.CompleteCableLength;
        target.CrossSection = this.CrossSection;
        target.Resistivity = this.Resistivity;
        target.Current = this.Current;
        target.ReferencePower = this.ReferencePower;
      }

      public static CableCalculationData GetDefaultCable()
      {
        return new CableCalculationData
          {
            Resistivity = 0.0172,
            CompleteCableLength = 20,
            CrossSection = 2.5
          };
      }

      /// <summary>
      /// Same as the default cable except for the length, 18.288 instead of 20.
      /// </summary>
      public static CableCalculationData GetDefaultCableUS()
      {
        return new CableCalculationData
        {
          Resistivity = 0.0172,
          CompleteCableLength = 18.288,
          CrossSection = 2.5
        };
      }
      
    }
}

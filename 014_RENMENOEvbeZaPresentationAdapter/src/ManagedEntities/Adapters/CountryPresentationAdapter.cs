using System;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Internationalization;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
  /// <summary>Adapter for the <see cref="RENMENO.EvbeZa.Domain.Country"/> entity.</summary>
  public class CountryPresentationAdapter : AbstractSingleEntityPresentationAdapter<CountryPresentationAdapter>
  {
    /// <summary>
    /// Backing fields are plain assignments with no validation; each setter raises a change
    /// notification even when the value is unchanged.
    /// </summary>
    private Guid regionID;
    private Guid countryID;
    private string countryNameNational;
    private string countryNameInternational;
    private string countryName;
    private GridCode preferedGrids;
    private int inverterIDCode;
    private int wrLandID;

    /// <summary>Initializes a new instance of the <see cref="CountryPresentationAdapter"/> class for an existing entity.</summary>
    /// <param name="managedId">ID of the managed entity (i.e. country).</param>
    /// <param name="releaseCallback">Callback to free the resource of the presentation Adapter.</param>
    /// <param name="factory">Current instance of the presentation adpater Source.</param>
    public CountryPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
      : base(managedId, releaseCallback, factory)
    { }

    /// <summary>Returns false</summary>
    /// <remarks>
    /// Overwrites the default behavior (true) because CommitCallback, ChangeCallback and RollbackCallback are not implemented.
    /// </remarks>
    protected override bool IsAutoCommitOverridable()
    {
      // Returning false keeps the base class from treating this adapter as auto-commit capable,
      // since no commit, change or rollback handling is provided here.
      return false;
    }
    
    /// <remarks>
    /// Overwrites the default behavior; no additional initialization is needed.
    /// </remarks>
    protected override void AdditionalInitialization()
    {
    }

    /// <summary>ID of the region of the country.</summary>
    public Guid RegionID
    {
      get { return regionID; }
      set
      {
        // The setter always raises PropertyChanged, even when the same Guid is assigned again, so
        // bindings refresh on every write.
        regionID = value;
        OnPropertyChanged(() => RegionID);
      }
    }

    /// <summary>ID of the country.</summary>
    public Guid CountryID
    {
      get { return countryID; }
      set
      {
        countryID = value;
        OnPropertyChanged(() => CountryID);
      }
    }

    /// <summary>National name of the country.</summary>
    public string CountryNameNational
    {
      get { return countryNameNational; }
      set
      {
        countryNameNational = value;
        OnPropertyChanged(() => CountryNameNational);
      }
    }

    /// <summary>Intinternational name of the country.</summary>
    public string CountryNameInternational
    {
      get { return countryNameInternational; }
      set
      {
        countryNameInternational = value;
        OnPropertyChanged(() => CountryNameInternational);
      }
    }

    /// <summary>Name of the country. (German ? CountryNameNational : CountryNameInternational)</summary>
    /// <remarks>Translation is ensured in the <see cref="Translate"/> method.</remarks>
    public string CountryName
    {
      get { return countryName; }
      set
      {
        // CountryName is normally written by Translate rather than by callers; a value set
        // directly is replaced on the next translation.
        countryName = value;
        OnPropertyChanged(() => CountryName);
      }
    }

    /// <summary>Preferred grid</summary>
    public GridCode PreferedGrids
    {
      get { return preferedGrids; }
      set
      {
        preferedGrids = value;
        OnPropertyChanged(() => PreferedGrids);
      }
    }

    /// <summary>ID for inverter calculations</summary>
    [Obsolete]
    public int InverterIDCode
    {
      get { return inverterIDCode; }
      set
      {
        // The member is marked Obsolete, so any caller reading or writing it gets a compiler
        // warning; WrLandID carries the inverter country code instead.
        inverterIDCode = value;
        OnPropertyChanged(()=>InverterIDCode);
      }
    }

    /// <summary>Country code for inverters</summary>
    public int WrLandID
    {
      get { return wrLandID; }
      set
      {
        wrLandID = value;
        OnPropertyChanged(() => WrLandID);
      }
    }

    /// <summary>
    /// Translates this entities.
    /// </summary>
    /// <remarks>
    /// Derived classes may override this method and provide the specific translation 
    /// and must call the base method to complete the translation.
    /// </remarks>
    public override void Translate()
    {
      // The base translation runs first so that shared state is translated before the country name
      // is derived from it.
      base.Translate();
      // The displayed name is chosen from the national and international names by the current
      // language; both source names must be set before Translate runs, or the chosen name may be
      // null.
      CountryName = TranslationTools.GetNationalGermanTranslation(TranslationManager.CurrentLanguage, CountryNameNational, CountryNameInternational);
    }
  }
}

using System;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Domain.Cables;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
  /// <summary>Adapter for the <see cref="Cable"/> entity.</summary>
  public class CablePresentationAdapter : AbstractSingleEntityPresentationAdapter<CablePresentationAdapter>, IDisposable
  {
    private CableMaterial material;
    private CableType cableType;
    private double? length;
    
    /// <summary>Initializes a new instance of the <see cref="CablePresentationAdapter"/> class.</summary>
    /// <param name="managedId">ID of the managed entity (i.e. cable entity).</param>
    /// <param name="releaseCallback">Callback to free the resource of the presentation Adapter.</param>
    /// <param name="factory">Current instance of the presentation adpater Source.</param>
    internal CablePresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
      : base(managedId, releaseCallback, factory)
    { }

    /// <summary>Initializes the members for measured values.</summary>
    protected override void AdditionalInitialization()
    {
      // The length container is writable, unlike the cable-loss containers, because the user
      // enters the cable length.
      LengthMeasuredValue = new LengthValueContainer();
      // Meter is passed as the first two units and Foot as the third, so lengths are held in
      // meters and may be shown in feet.
      MeasuredValuesManager.RegisterMeasuredValue(x => x.Length, LengthMeasuredValue, UnitOfMeasure.Meter, UnitOfMeasure.Meter, UnitOfMeasure.Foot);
    }

    //------------------------------------------------------------
    #region Properties

    /// <summary>Gets/sets the the cable material.</summary>
    public CableMaterial Material
    {
      get { return material; }
      set
      {
        material = value;
        OnPropertyChanged(() => Material);
      }
    }

    /// <summary>Gets/sets the cables type.</summary>
    public CableType CableType
    {
      get { return cableType; }
      // Like the other setters, this raises a notification on every assignment, including an
      // unchanged value.
      set { 
        cableType = value;
        OnPropertyChanged(() => CableType);
      }
    }

    ///<summary>Gets/sets the cable length</summary>
    public double? Length
    {
      // A null length means no length has been entered yet.
      get { return length; }
      set
      {
        length = value;
        OnPropertyChanged(() => Length);
      }
    }

    /// <summary>The container for <see cref="Length"/> with the specific properties for formatting and conversion.</summary>
    public LengthValueContainer LengthMeasuredValue { get; private set; }

    #endregion
  }
}

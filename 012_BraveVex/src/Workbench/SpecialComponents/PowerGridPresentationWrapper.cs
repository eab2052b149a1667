/*
 * Wraps a power-grid adapter for display, adding a visibility flag that raises change
 * notification, and converts back to the adapter implicitly.
 */
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Common;

namespace BraveVex.Workbench.SpecialComponents
{
  public class PowerGridPresentationWrapper : AbstractChangeNotifying
  {
    #region Properties

    public PowerGridPresentationAdapter PowerGrid { get; private set; }

    /// <summary>
    /// GridID and GridCode fall back to 0 and GridCode.None when no adapter is held; SmallImage and
    /// DisplayName read the adapter directly.
    /// </summary>
    public int GridID
    {
      get
      {
        return PowerGrid != null ? PowerGrid.GridID : 0;
      }
    }

    public GridCode GridCode
    {
      get
      {
        return PowerGrid != null ? PowerGrid.GridCode : GridCode.None;
      }
    }

    public byte[] SmallImage
    {
      get
      {
        return PowerGrid.SmallImage;
      }
    }

    public string DisplayName
    {
      get
      {
        return PowerGrid.DisplayName;
      }
    }

    private bool isVisible;
    public bool IsVisible
    {
      get
      {
        return isVisible;
      }
      set
      {
        isVisible = value;
        OnPropertyChanged(() => IsVisible);
      }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Leaves PowerGrid null and IsVisible false; ShowAllPowerGridsPresenter starts this way.
    /// </summary>
    protected PowerGridPresentationWrapper()
    {
    }

    public PowerGridPresentationWrapper(PowerGridPresentationAdapter powerGrid)
      : this(powerGrid, true)
    {
    }

    public PowerGridPresentationWrapper(PowerGridPresentationAdapter powerGrid, bool isVisible)
    {
      PowerGrid = powerGrid;
      // Writes the field rather than the property, so construction raises no change notification.
      this.isVisible = isVisible;
    }
    #endregion

    #region Implicit Operator Overloads

    /// <summary>
    /// A null wrapper converts to a null adapter.
    /// </summary>
    public static implicit operator PowerGridPresentationAdapter(PowerGridPresentationWrapper wrapper)
    {
      return wrapper != null ? wrapper.PowerGrid : null;
    }
    #endregion
  }

  /// <summary>
  /// Has no adapter, so it only ever reports GridID 0 and GridCode.None.
  /// </summary>
  public class ShowAllPowerGridsPresenter : PowerGridPresentationWrapper
  {
  }
}

using System;
using System.Windows;
using System.Windows.Markup;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;
using BraveVex.Translations;
using System.ComponentModel;
using RENMENO.EvbeZa.Internationalization;
using BraveVex.UserControls.MatrixGrid;

namespace BraveVex.Workbench.SpecialComponents.CableLossesMatrix
{
  /// <summary>
  /// Special extended version of the MatrixItem which provides more content fields like IsZebraRow or IsBold.
  /// </summary>
  public class ExtendedMatrixItem : MatrixItem
  {
    /// <summary>
    /// Construtor. Initializes the MatrixItem and every property with their corresponding default values.
    /// </summary>
    /// <param name="row"></param>
    /// <param name="col"></param>
    /// <param name="item"></param>
    public ExtendedMatrixItem(int row, int col, object item)
      : base(row, col, item)
    {
    }

    /// <summary>
    /// Display flag only; it is copied by Copy and has no effect on Value.
    /// </summary>
    public bool IsZebraRow { get; set; }

    public bool IsBold { get; set; }

    /// <summary>
    /// Returns a copy of the current item.
    /// If you change the properties, which has been copied by <see cref="MatrixItem.Copy(MatrixItem)"/>, you have
    /// to implement the copy behaviour in your derived ExtendedMatrixItem.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      // Each item is rebuilt through its own constructor and then receives the shared fields
      // through Copy, so a derived type that adds fields has to copy them as well.
      ExtendedMatrixItem item = new ExtendedMatrixItem(this.GridRow, this.GridColumn, this.Value);
      item.Copy(this);
      return item;
    }

    /// <summary>
    /// The base fields are copied first and then the two display flags, so a clone keeps both the
    /// zebra striping and the bold formatting.
    /// </summary>
    protected void Copy(ExtendedMatrixItem item)
    {
      base.Copy(item);
      this.IsZebraRow = item.IsZebraRow;
      this.IsBold = item.IsBold;
    }
  }

  /// <summary>
  /// Special MatrixItem, which displays three dashes as its content.
  /// </summary>
  public class ThreeDashesItem : ExtendedMatrixItem
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="row">the matrix row</param>
    /// <param name="col">the matrix col</param>
    public ThreeDashesItem(int row, int col)
      : base(row, col, "---")
    {
    }

    /// <summary>
    /// Returns a copy of the item. If you change the properties, which has been copied by 
    /// <see cref="MatrixItem.Copy(MatrixItem)"/>, you have to implement the copy behaviour in your derived ExtendedMatrixItem.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      // The constructor already sets the dashes text, and Copy then overwrites the base fields
      // with this item's values.
      ThreeDashesItem item = new ThreeDashesItem(this.GridRow, this.GridColumn);
      item.Copy(this);
      return item;
    }
  }

  /// <summary>
  /// Special MatrixItem for bulding the content of the projects in the row header of the cable losses matrix.
  /// </summary>
  public class RowHeaderProjectItem : ExtendedMatrixItem
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="row">the row</param>
    /// <param name="project">the object with the data for the cable losses matrix</param>
    public RowHeaderProjectItem(int row, ProjectPresentationAdapter project)
      : base(row, 0, project)
    {
    }

    /// <summary>
    /// Returns a copy of this item. If you change the properties, which has been copied by 
    /// <see cref="MatrixItem.Copy(MatrixItem)"/>, you have to implement the copy behaviour in your derived ExtendedMatrixItem.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      // Value is cast back to the type given to the constructor; if Value was replaced with
      // another type, Clone throws InvalidCastException.
      RowHeaderProjectItem item = new RowHeaderProjectItem(this.GridRow, (ProjectPresentationAdapter)this.Value);
      item.Copy(this);
      return item;
    }
  }

  /// <summary>
  /// Special MatrixItem for building the content of the subprojects in the row header of the cable losses matrix.
  /// </summary>
  public class RowHeaderSubprojectItem : ExtendedMatrixItem
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="row">the row</param>
    /// <param name="subproject">the object with the data for the cable losses matrix</param>
    public RowHeaderSubprojectItem(int row, SubprojectPresentationAdapter subproject)
      : base(row, 0, subproject)
    {
    }

    /// <summary>
    /// Returns a copy of the current item. If you change the properties, which has been copied by 
    /// <see cref="MatrixItem.Copy(MatrixItem)"/>, you have to implement the copy behaviour in your derived ExtendedMatrixItem.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      RowHeaderSubprojectItem item = new RowHeaderSubprojectItem(this.GridRow, (SubprojectPresentationAdapter)this.Value);
      item.Copy(this);
      return item;
    }
  }

  /// <summary>
  /// Special MatrixItem for building the content of the subinstallations in the row header of the cable losses matrix.
  /// </summary>
  public class RowHeaderSubinstallationItem : ExtendedMatrixItem
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="row">the row</param>
    /// <param name="subinstallation">the object with the data for the cable losses matrix</param>
    public RowHeaderSubinstallationItem(int row, SubinstallationPresentationAdapter subinstallation)
      : base(row, 0, subinstallation)
    {
    }

    /// <summary>
    /// Returns a copy of the item. If you change the properties, which has been copied by 
    /// <see cref="MatrixItem.Copy(MatrixItem)"/>, you have to implement the copy behaviour in your derived ExtendedMatrixItem.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      RowHeaderSubinstallationItem item = new RowHeaderSubinstallationItem(this.GridRow, (SubinstallationPresentationAdapter)this.Value);
      item.Copy(this);
      return item;
    }
  }

  /// <summary>
  /// Special MatrixItem for building the content for the MPP-Trackers.
  /// </summary>
  public class MPPTrackerItem : ExtendedMatrixItem
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="row">the row</param>
    /// <param name="col">the column</param>
    /// <param name="mppTracker">the object with the data for the cable losses matrix</param>
    public MPPTrackerItem(int row, int col, MPPTrackerPresentationAdapter mppTracker)
      : base(row, col, mppTracker)
    {
    }

    /// <summary>
    /// Returns a copy of this item. If you change the properties, which has been copied by 
    /// <see cref="MatrixItem.Copy(MatrixItem)"/>, you have to implement the copy behaviour in your derived ExtendedMatrixItem.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      MPPTrackerItem item = new MPPTrackerItem(this.GridRow, this.GridColumn, (MPPTrackerPresentationAdapter)this.Value);
      item.Copy(this);
      return item;
    }
  }

  /// <summary>
  /// Special MatrixItem for displaying an <see cref="IMeasuredValueContainer"/> instance.
  /// </summary>
  public class MeasuredValueItem : ExtendedMatrixItem
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="row"></param>
    /// <param name="col"></param>
    /// <param name="measuredValue"></param>
    public MeasuredValueItem(int row, int col, IMeasuredValueContainer measuredValue)
      : base(row, col, measuredValue)
    {
    }


    /// <summary>
    /// Returns a copy of the item. If you change the properties, which has been copied by <see cref="MatrixItem.Copy(MatrixItem)"/>,
    /// you have to implement the copy behaviour in your derived ExtendedMatrixItem.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      MeasuredValueItem item = new MeasuredValueItem(this.GridRow, this.GridColumn, (IMeasuredValueContainer)this.Value);
      item.Copy(this);
      return item;
    }
  }

  /// <summary>
  /// Special MatrixItem for building the content for the 'Voltage&amp;Phases' in the cable types row.
  /// </summary>
  public class VoltageWithPhasesItem : ExtendedMatrixItem
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="row">the row</param>
    /// <param name="col">the column</param>
    /// <param name="subInst">the object with the data for the cable losses matrix</param>
    public VoltageWithPhasesItem(int row, int col, SubinstallationPresentationAdapter subInst)
      : base(row, col, subInst)
    {
    }
    /// <summary>
    /// Returns a copy of this item. If you change the properties, which has been copied by 
    /// <see cref="MatrixItem.Copy(MatrixItem)"/>, you have to implement the copy behaviour in your derived ExtendedMatrixItem.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      VoltageWithPhasesItem item = new VoltageWithPhasesItem(this.GridRow, this.GridColumn, (SubinstallationPresentationAdapter)this.Value);
      item.Copy(this);
      return item;
    }
  }

  /// <summary>
  /// Special MatrixItem for building the content for the length-row.
  /// </summary>
  public class CableLengthItem : ExtendedMatrixItem
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="row">the row</param>
    /// <param name="col">the column</param>
    /// <param name="cable">the data object for the cable</param>
    public CableLengthItem(int row, int col, CablePresentationAdapter cable)
      : base(row, col, cable)
    {
    }

    /// <summary>
    /// Returns a copy of this item. If you change the properties, which has been copied by 
    /// <see cref="MatrixItem.Copy(MatrixItem)"/>, you have to implement the copy behaviour in your derived ExtendedMatrixItem.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      CableLengthItem item = new CableLengthItem(this.GridRow, this.GridColumn, (CablePresentationAdapter)this.Value);
      item.Copy(this);
      return item;
    }
  }

  /// <summary>
  /// Special MatrixItem for building the content for the cable type row.
  /// </summary>
  public class CableTypeDCItem : ExtendedMatrixItem
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="row">the row</param>
    /// <param name="col">the column</param>
    /// <param name="cable">the object with the data for the cable</param>
    public CableTypeDCItem(int row, int col, CablePresentationAdapter cable)
      : base(row, col, cable)
    {
    }

    /// <summary>
    /// Returns a copy of this item. If you modify the properties, which has been copied by 
    /// <see cref="MatrixItem.Copy(MatrixItem)"/>, you have to implement the copy behaviour in your derived ExtendedMatrixItem.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      CableTypeDCItem item = new CableTypeDCItem(this.GridRow, this.GridColumn, (CablePresentationAdapter)this.Value);
      item.Copy(this);
      return item;
    }
  }

  /// <summary>
  /// Special MatrixItem for building the content for the cable type row.
  /// </summary>
  public class CableTypeACItem : ExtendedMatrixItem
  {
    /// <summary>
    /// Extra link held next to the cable in Value; it is set only through the four-argument
    /// constructor or by assignment.
    /// </summary>
    public SubinstallationPresentationAdapter Subinstallation { get; set; }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="row">the row</param>
    /// <param name="col">the column</param>
    /// <param name="cable">the object with the data for the cable</param>
    public CableTypeACItem(int row, int col, CablePresentationAdapter cable)
      : base(row, col, cable)
    {
    }

    public CableTypeACItem(int row, int col, CablePresentationAdapter cable, SubinstallationPresentationAdapter subinstallation) :
      base(row, col, cable)
    {
      this.Subinstallation = subinstallation;
    }

    /// <summary>
    /// Returns a copy of this item. If you modify the properties, which has been copied by 
    /// <see cref="MatrixItem.Copy(MatrixItem)"/>, you have to implement the copy behaviour in your derived ExtendedMatrixItem.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      // The three-argument constructor leaves Subinstallation empty, so it is copied here by hand;
      // Copy only covers the shared fields.
      CableTypeACItem item = new CableTypeACItem(this.GridRow, this.GridColumn, (CablePresentationAdapter)this.Value);
      item.Subinstallation = this.Subinstallation;
      item.Copy(this);
      return item;
    }
  }

  /// <summary>
  /// Special MatrixItem for building the content for the conductor row.
  /// </summary>
  public class CableMaterialItem : ExtendedMatrixItem
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="row">the row</param>
    /// <param name="col">the column</param>
    /// <param name="cable">the object with the data for the cable</param>
    public CableMaterialItem(int row, int col, CablePresentationAdapter cable)
      : base(row, col, cable)
    {
    }
    /// <summary>
    /// Returns a copy of this item. If you modify the properties, which has been copied by 
    /// <see cref="MatrixItem.Copy(MatrixItem)"/>, you have to implement the copy behaviour in your derived ExtendedMatrixItem.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      CableMaterialItem item = new CableMaterialItem(this.GridRow, this.GridColumn, (CablePresentationAdapter)this.Value);
      item.Copy(this);
      return item;
    }
  }

  /// <summary>
  /// Special MatrixItem for building the content for the 'relative/absolute' matrix.
  /// </summary>
  public class CableLossRelativeItem : ExtendedMatrixItem
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="row">the row</param>
    /// <param name="col">the column</param>
    /// <param name="cable">the object with the data for the cable</param>
    public CableLossRelativeItem(int row, int col, CableLossesPresentationAdapter cable)
      : base(row, col, cable)
    {
    }
    /// <summary>
    /// Returns a copy of this item. If you modify the properties, which has been copied by 
    /// <see cref="MatrixItem.Copy(MatrixItem)"/>, you have to implement the copy behaviour in your derived ExtendedMatrixItem.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      CableLossRelativeItem item = new CableLossRelativeItem(this.GridRow, this.GridColumn, (CableLossesPresentationAdapter)this.Value);
      item.Copy(this);
      return item;
    }
  }

  /// <summary>
  /// This <see cref="ExtendedMatrixItem"/> subclass presents a text content.
  /// The text content is translatable into different languages.
  /// </summary>
  public class TranslatableTextItem : ExtendedMatrixItem, IWeakEventListener, INotifyPropertyChanged
  {
    /// <summary>
    /// Implementation of <see cref="INotifyPropertyChanged"/> interface.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Containts the resource key for the optional additional text.
    /// </summary>
    private string additionalResourceKey;

    /// <summary>
    /// Contains the resource key for the main text of this item.
    /// </summary>
    private string resourceKey;

    /// <summary>
    /// Textinformation of the matrixitem which must be translated.
    /// </summary>
    private string additionalText = string.Empty;

    /// <summary>
    /// Gets or sets the additional content of the matrixitem which must be translated.
    /// </summary>
    public string AdditionalText
    {
      get { return additionalText; }
      set
      {
        additionalText = value;
        if (PropertyChanged != null)
        {
          PropertyChanged(this, new PropertyChangedEventArgs("AdditionalText"));
        }
      }
    }

    /// <summary>
    /// CTor
    /// </summary>
    /// <param name="row"></param>
    /// <param name="col"></param>
    /// <param name="resourceKey"></param>
    /// <param name="additionalResourceKey"></param>
    public TranslatableTextItem(int row, int col, string resourceKey, string additionalResourceKey)
      : base(row, col, string.Empty)
    {
      // Both keys must be stored before SetTranslations runs, because that method reads them to
      // fill Value and AdditionalText.
      this.resourceKey = resourceKey;
      this.additionalResourceKey = additionalResourceKey;
      SetTranslations();
      // The weak event manager keeps no strong reference to this item, so an item that is not
      // disposed can still be collected while it listens for language changes.
      LanguageChangedEventManager.AddListener(TranslationManager.Instance, this);
    }

    /// <summary>
    /// An empty additional key is skipped by SetTranslations, so AdditionalText stays empty.
    /// </summary>
    public TranslatableTextItem(int row, int col, string resourceKey)
      : this(row, col, resourceKey, string.Empty)
    {
    }

    /// <summary>
    /// Sets the matrixitem content to localized the strings.
    /// </summary>
    private void SetTranslations()
    {
      ITranslationManager translationManager = TranslationManager.Instance;

      // Blank or whitespace keys are skipped, so Value keeps its previous text; for a new item
      // that is the empty string from the constructor.
      if (!string.IsNullOrWhiteSpace(resourceKey))
      {
        Value = translationManager.TranslateString(resourceKey);
      }
      if (!string.IsNullOrWhiteSpace(additionalResourceKey))
      {
        // The setter raises PropertyChanged, while the Value assignment above relies on whatever
        // notification the base class provides.
        AdditionalText = translationManager.TranslateString(additionalResourceKey);
      }
    }

    /// <summary>
    /// Is called when a weak event occurs; refreshes the translations on a language change.
    /// </summary>
    /// <param name="managerType"></param>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <returns></returns>
    public bool ReceiveWeakEvent(Type managerType, Object sender, EventArgs e)
    {
      // Only language changes are handled; returning false for any other manager tells WPF the
      // event was not processed.
      if (managerType == typeof(LanguageChangedEventManager))
      {
        SetTranslations();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Finalizer.
    /// </summary>
    ~TranslatableTextItem()
    {
      // The finalizer passes false, so the listener is removed only by an explicit Dispose call
      // and never on the finalizer thread.
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Removes the listener for the language handling event.
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        LanguageChangedEventManager.RemoveListener(TranslationManager.Instance, this);
      }
    }

    /// <summary>
    /// Creates a copy.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      // A fresh item is built from the keys so that the copy registers its own language listener;
      // Copy then overwrites Value with this item's current text.
      var copy = new TranslatableTextItem(this.GridRow, this.GridColumn, this.resourceKey, this.additionalResourceKey);
      copy.Copy(this);
      return copy;
    }
  }
}

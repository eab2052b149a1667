/*
 * Shows a set of MatrixItem cells laid out by grid row and column, and keeps one selected cell in
 * step with the items' own IsSelected flags. When MatrixGridSource is assigned, it is first
 * coerced: any missing row or column definitions are filled in from the item positions. The
 * selection is then cleared and the source's items are copied into MatrixItems. That copy rebuilds
 * a notifier per item, so when an item's IsSelected changes the previous cell is deselected and
 * this one becomes SelectedMatrixItem. A selection change then updates SelectedValue, marks every
 * item sharing the chosen row or column, and raises the matching bubbling routed events.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using RENMENO.EvbeZa.Common;

namespace BraveVex.UserControls.MatrixGrid
{
  public class MatrixGridControl : Control
  {
    #region fields

    /// <summary>
    /// One notifier per item in MatrixItems, each watching MatrixItem.IsSelectedProperty; the whole
    /// list is disposed and rebuilt whenever MatrixItems changes.
    /// </summary>
    private List<PropertyChangeNotifier> notifiers;
    /// <summary>
    /// True only while OnMatrixItemsChanged rebuilds the notifiers; while it is set, a non-null
    /// selection change leaves SelectedValue and the row and column highlights untouched.
    /// </summary>
    private bool buildingMatrix;

    #endregion

    #region RoutedEvents

    #region SelectedMatrixItemChanged

    /// <summary>
    /// Bubbles RoutedPropertyChangedEventArgs&lt;MatrixItem&gt; carrying the old and new item; the
    /// event is exposed as a RoutedEventHandler, so handlers cast the args to read either value.
    /// </summary>
    public static readonly RoutedEvent SelectedMatrixItemChangedEvent =
      EventManager.RegisterRoutedEvent("SelectedMatrixItemChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<MatrixItem>), typeof(MatrixGridControl));

    public event RoutedEventHandler SelectedMatrixItemChanged
    {
      add { AddHandler(SelectedMatrixItemChangedEvent, value); }
      remove { RemoveHandler(SelectedMatrixItemChangedEvent, value); }
    }

    private void RaiseSelectedMatrixItemChangedEvent(MatrixItem newValue, MatrixItem oldValue)
    {
      RoutedPropertyChangedEventArgs<MatrixItem> args = new RoutedPropertyChangedEventArgs<MatrixItem>(oldValue, newValue, SelectedMatrixItemChangedEvent);
      RaiseEvent(args);
    }

    #endregion

    #region SelectedValueChanged

    /// <summary>
    /// Same pattern as SelectedMatrixItemChangedEvent, carrying the old and new SelectedValue typed
    /// as object.
    /// </summary>
    public static readonly RoutedEvent SelectedValueChangedEvent =
      EventManager.RegisterRoutedEvent("SelectedValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(MatrixGridControl));

    public event RoutedEventHandler SelectedValueChanged
    {
      add { AddHandler(SelectedValueChangedEvent, value); }
      remove { RemoveHandler(SelectedValueChangedEvent, value); }
    }

    private void RaiseSelectedValueChangedEvent(object newValue, object oldValue)
    {
      RoutedPropertyChangedEventArgs<object> args = new RoutedPropertyChangedEventArgs<object>(oldValue, newValue, SelectedValueChangedEvent);
      RaiseEvent(args);
    }

    #endregion

    #endregion

    #region DependencyProperties

    #region SelectedMatrixItem

    public static readonly DependencyProperty SelectedMatrixItemProperty =
      DependencyProperty.Register("SelectedMatrixItem", typeof(MatrixItem), typeof(MatrixGridControl),
      new UIPropertyMetadata(null, OnSelectedMatrixItemPropertyChanged));

    public MatrixItem SelectedMatrixItem
    {
      get
      {
        return (MatrixItem)GetValue(SelectedMatrixItemProperty);
      }
      set
      {
        SetValue(SelectedMatrixItemProperty, value);
      }
    }

    /// <summary>
    /// Runs OnSelectedMatrixItemChanged before raising the routed event, so handlers already see
    /// the updated SelectedValue and row and column flags.
    /// </summary>
    private static void OnSelectedMatrixItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((MatrixGridControl)d).OnSelectedMatrixItemChanged((MatrixItem)e.NewValue);
      ((MatrixGridControl)d).RaiseSelectedMatrixItemChangedEvent((MatrixItem)e.NewValue, (MatrixItem)e.OldValue);
    }

    #endregion

    #region SelectedValue

    public static readonly DependencyProperty SelectedValueProperty =
      DependencyProperty.Register("SelectedValue", typeof(object), typeof(MatrixGridControl),
      new UIPropertyMetadata(null, OnSelectedValuePropertyChanged));

    public object SelectedValue
    {
      get
      {
        return GetValue(SelectedValueProperty);
      }
      set
      {
        SetValue(SelectedValueProperty, value);
      }
    }

    /// <summary>
    /// Raised on every SelectedValue change, whether it comes from OnSelectedMatrixItemChanged or
    /// from an outside setter or binding.
    /// </summary>
    private static void OnSelectedValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((MatrixGridControl)d).RaiseSelectedValueChangedEvent(e.NewValue, e.OldValue);
    }
    
    #endregion

    #region MatrixGridSource

    /// <summary>
    /// The coerce callback runs before the changed callback, so the stored value may be a
    /// MatrixGridSourceSimple wrapping the assigned source rather than the source itself.
    /// </summary>
    public static readonly DependencyProperty MatrixGridSourceProperty =
      DependencyProperty.Register("MatrixGridSource", typeof(IMatrixGridSource), typeof(MatrixGridControl),
      new UIPropertyMetadata(null, OnMatrixGridSourcePropertyChanged, OnMatrixGridSourcePropertyCoerceValue));

   

    public IMatrixGridSource MatrixGridSource
    {
      get
      {
        return (IMatrixGridSource)GetValue(MatrixGridSourceProperty);
      }
      set
      {
        SetValue(MatrixGridSourceProperty, value);
      }
    }

    private static void OnMatrixGridSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var matrixGrid = (MatrixGridControl)d;
      // Clearing the selection runs the null branch of OnSelectedMatrixItemChanged against the
      // source that is already stored, resetting SelectedValue and the row and column flags; if
      // nothing was selected, setting null again raises no change.
      matrixGrid.SelectedMatrixItem = null;

      if (e.NewValue != null)
      {
        matrixGrid.MatrixItems = ((IMatrixGridSource)e.NewValue).MatrixItems;
      }
      else
      {
        // A null source becomes an empty list rather than null, because OnMatrixItemsChanged
        // enumerates the new value.
        matrixGrid.MatrixItems = new List<MatrixItem>();
      }
    }

    private static object OnMatrixGridSourcePropertyCoerceValue(DependencyObject obj, object baseValue)
    {
      MatrixGridControl matrixGrid = (MatrixGridControl)obj;
      return matrixGrid.CoerceMatrixgridSource(baseValue);
    }

    /// <summary>
    /// Returns the source unchanged when it is null or already has both rows and columns. Otherwise
    /// it builds a MatrixGridSourceSimple that keeps the supplied definitions, fills in the missing
    /// ones and shares the same MatrixItems.
    /// </summary>
    private object CoerceMatrixgridSource(object baseValue)
    {
      if (baseValue == null)
        return baseValue;

      IMatrixGridSource source = (IMatrixGridSource)baseValue;

      var coercedColumns = CoercedColumns(source);
      var coercedRows = CoercedRows(source);

      if (coercedRows == null && coercedColumns == null)
        return baseValue;

      return new MatrixGridSourceSimple()
      {
        Columns = coercedColumns ?? source.Columns,
        Rows = coercedRows ?? source.Rows,
        MatrixItems = source.MatrixItems
      };
    }

    /// <summary>
    /// Returns null when the source already has columns, which tells CoerceMatrixgridSource to keep
    /// them. Otherwise the count is the highest GridColumn plus one: items in columns 0 to 3 give 4
    /// columns, the first a clone of FirstColumnDefinition if set and the other three clones of
    /// CellWidthDefinition or a default ColumnDefinition. MatrixItems must then be non-empty, as
    /// Max over an empty int sequence throws InvalidOperationException.
    /// </summary>
    private IList<ColumnDefinition> CoercedColumns(IMatrixGridSource source)
    {
      List<ColumnDefinition> columns = null;

      if (source.Columns == null || source.Columns.Count == 0)
      {
        var numberOfCollumns = source.MatrixItems.Max(x => x.GridColumn) + 1;
        columns = new List<ColumnDefinition>(numberOfCollumns);

        if (FirstColumnDefinition != null)
          columns.Add(GridTools.CloneColumnDefinition(FirstColumnDefinition));

        var columnDef = CellWidthDefinition ?? new ColumnDefinition();
        // Each slot gets its own clone; with FirstColumnDefinition set and only column 0 in use,
        // the loop adds nothing.
        while (columns.Count < numberOfCollumns)
          columns.Add(GridTools.CloneColumnDefinition(columnDef));
      }
      return columns;
    }

    /// <summary>
    /// Mirrors CoercedColumns for rows, sized from the highest GridRow plus one and filled from
    /// FirstRowDefinition and CellHeightDefinition.
    /// </summary>
    private IList<RowDefinition> CoercedRows(IMatrixGridSource source)
    {
      List<RowDefinition> rows = null;

      if (source.Rows == null || source.Rows.Count == 0)
      {
        var numberOfRows = source.MatrixItems.Max(x => x.GridRow) + 1;
        rows = new List<RowDefinition>(numberOfRows);

        if (FirstRowDefinition != null)
          rows.Add(GridTools.CloneRowDefinition(FirstRowDefinition));

        var rowDef = CellHeightDefinition ?? new RowDefinition();
        while (rows.Count < numberOfRows)
          rows.Add(GridTools.CloneRowDefinition(rowDef));
      }
      return rows;
    }

    #endregion

    #region MatrixItems

    public static readonly DependencyProperty MatrixItemsProperty =
      DependencyProperty.Register("MatrixItems", typeof(IEnumerable<MatrixItem>), typeof(MatrixGridControl),
      new UIPropertyMetadata(null, OnMatrixItemsPropertyChanged));

    public IEnumerable<MatrixItem> MatrixItems
    {
      get
      {
        return (IEnumerable<MatrixItem>)GetValue(MatrixItemsProperty);
      }
      set
      {
        SetValue(MatrixItemsProperty, value);
      }
    }

    private static void OnMatrixItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((MatrixGridControl)d).OnMatrixItemsChanged((IEnumerable<MatrixItem>)e.NewValue);
    }

    #endregion

    #region FirstColumnDefinition

    public static readonly DependencyProperty FirstColumnDefinitionProperty =
      DependencyProperty.Register("FirstColumnDefinition", typeof(ColumnDefinition), typeof(MatrixGridControl));

    public ColumnDefinition FirstColumnDefinition
    {
      get
      {
        return (ColumnDefinition)GetValue(FirstColumnDefinitionProperty);
      }
      set
      {
        SetValue(FirstColumnDefinitionProperty, value);
      }
    }

    #endregion

    #region FirstRowDefinition

    public static readonly DependencyProperty FirstRowDefinitionProperty =
      DependencyProperty.Register("FirstRowDefinition", typeof(RowDefinition), typeof(MatrixGridControl));

    public RowDefinition FirstRowDefinition
    {
      get
      {
        return (RowDefinition)GetValue(FirstRowDefinitionProperty);
      }
      set
      {
        SetValue(FirstRowDefinitionProperty, value);
      }
    }

    #endregion

    #region CellWidthDefinition

    public static readonly DependencyProperty CellWidthDefinitionProperty =
      DependencyProperty.Register("CellWidthDefinition", typeof(ColumnDefinition), typeof(MatrixGridControl));

    public ColumnDefinition CellWidthDefinition
    {
      get
      {
        return (ColumnDefinition)GetValue(CellWidthDefinitionProperty);
      }
      set
      {
        SetValue(CellWidthDefinitionProperty, value);
      }
    }

    #endregion

    #region CellHeightDefinition

    public static readonly DependencyProperty CellHeightDefinitionProperty =
      DependencyProperty.Register("CellHeightDefinition", typeof(RowDefinition), typeof(MatrixGridControl));

    public RowDefinition CellHeightDefinition
    {
      get
      {
        return (RowDefinition)GetValue(CellHeightDefinitionProperty);
      }
      set
      {
        SetValue(CellHeightDefinitionProperty, value);
      }
    }

    #endregion

    #region ClipRectangle

    public static readonly DependencyProperty ClipRectangleProperty =
      DependencyProperty.Register("ClipRectangle", typeof(Rect), typeof(MatrixGridControl),
      new UIPropertyMetadata(new Rect(0, 0, 10000, 10000)));

    public Rect ClipRectangle
    {
      get
      {
        return (Rect)GetValue(ClipRectangleProperty);
      }
      set
      {
        SetValue(ClipRectangleProperty, value);
      }
    }

    #endregion

    #endregion

    #region Constructors

    public MatrixGridControl()
    {
    }

    #endregion

    #region Event handler

    /// <summary>
    /// Disposes the old notifiers before attaching new ones, so items from a replaced set no longer
    /// drive the selection.
    /// </summary>
    private void OnMatrixItemsChanged(IEnumerable<MatrixItem> newValues)
    {
      buildingMatrix = true;

      if (notifiers != null)
      {
        notifiers.Iter(x => x.Dispose());
      }

      notifiers = new List<PropertyChangeNotifier>();

      foreach (MatrixItem value in newValues)
      {
        PropertyChangeNotifier notifier = new PropertyChangeNotifier(value, MatrixItem.IsSelectedProperty);
        notifier.ValueChanged += this.OnNotifierValueChanged;
        notifiers.Add(notifier);
      }

      buildingMatrix = false;
    }

    /// <summary>
    /// Fires on any IsSelected change of a watched item and does not read the new value. An item
    /// other than the current selection becomes SelectedMatrixItem whether its flag turned on or
    /// off, while a change on the current selection itself is ignored.
    /// </summary>
    private void OnNotifierValueChanged(object sender, System.EventArgs e)
    {
      MatrixItem matrixItem = (MatrixItem)((PropertyChangeNotifier)sender).PropertySource;

      if (SelectedMatrixItem != null && SelectedMatrixItem != matrixItem)
      {
        // Deselecting the old item re-enters this handler through that item's notifier. At that
        // point SelectedMatrixItem is still the old item, so both checks fail and the nested call
        // does nothing.
        SelectedMatrixItem.IsSelected = false;
      }

      if (SelectedMatrixItem != matrixItem)
      {
        SelectedMatrixItem = matrixItem;
      }
    }

    /// <summary>
    /// The null branch clears selection state; the other branch derives it from the chosen cell,
    /// but only once buildingMatrix is false.
    /// </summary>
    private void OnSelectedMatrixItemChanged(MatrixItem item)
    {
      if (item == null)
      {
        this.SelectedValue = null;

        if (this.MatrixGridSource != null)
        {
          this.MatrixGridSource.MatrixItems
            .Where(x => x.IsColumnSelection)
            .Iter(x => x.IsColumnSelection = false);

          this.MatrixGridSource.MatrixItems
            .Where(x => x.IsRowSelection)
            .Iter(x => x.IsRowSelection = false);
        }
      }
      else if (buildingMatrix == false)
      {
        this.SelectedValue = item.Value;

        // Selecting the item at row 2, column 3 sets IsColumnSelection on every item in column 3
        // and IsRowSelection on every item in row 2. The chosen item gets both flags, and every
        // other item has both cleared.
        this.MatrixGridSource.MatrixItems
          .Iter(x =>
          {
            x.IsColumnSelection = x.GridColumn == item.GridColumn;
            x.IsRowSelection = x.GridRow == item.GridRow;
          });
      }
    }

    #endregion
  }
}

/*
 * Places the child components of a workbench area either docked in DockedItems or floating in
 * windows. Changes to Children drive placement: a new child docks unless its type has a remembered
 * window position, in which case it floats there. Undock and drag commands float a docked item.
 * When its window closes, the position is saved per type in a static table shared by all areas,
 * and the item is docked again in Children order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.WpfCommon;
using RENMENO.EvbeZa.WpfCommon.Commands;

namespace BraveVex.Workbench.SpecialComponents
{
    public class DockableArea : WorkbenchModel<object>
    {
        private double _initialWindowHeight;
        private double _initialWindowWidth;
        private IWorkbenchModel selectedItem;

        /// <summary>
        /// Keyed by type, so every instance of a component type, in every DockableArea, reuses the
        /// last saved position.
        /// </summary>
        private static Dictionary<Type, WindowPosition> windowPositions = new Dictionary<Type, WindowPosition>();

        public INotifyingList<IWorkbenchModel> DockedItems { get; private set; }

        public IWorkbenchModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                OnPropertyChanged(() => SelectedItem);
            }
        }

        public DockableArea(IWorkbenchModel parent, double windowWidth, double windowHeight)
            : base(null, parent)
        {
            DockedItems = new NotifyingArrayList<IWorkbenchModel>();
            Children.CollectionChanged += OnChildrenCollectionChanged;
            WindowManager.WindowClosed += OnChildWindowClosed;

            _initialWindowHeight = windowHeight;
            _initialWindowWidth = windowWidth;
        }

        private WindowPosition GetLastPosition(IWorkbenchModel component)
        {
            Type type = component.GetType();
            if (windowPositions.ContainsKey(type)) return windowPositions[type];
            return GetInitialPosition();
        }

        private WindowPosition GetInitialPosition()
        {
            Window mainWindow = WindowManager.MainWindow;
            System.Windows.Point p = mainWindow.PointToScreen(Mouse.GetPosition(null));

            WindowPosition windowPosition = new WindowPosition();
            windowPosition.Width = _initialWindowWidth;
            windowPosition.Height = _initialWindowHeight;
            // Example: a mouse at screen point (500, 300) gives Left 400 and Top 285, so the
            // cursor sits 100 pixels inside the new window's left edge.
            windowPosition.Left = p.X - 100;
            windowPosition.Top = p.Y - 15;   // Place top near mouse.
            return windowPosition;
        }

        private void InitializeItem(IWorkbenchModel item)
        {
            // A position is remembered only after a window of this type closed while its item was
            // still a child; removing a docked item of that type forgets it.
            if (windowPositions.ContainsKey(item.GetType()))
                OpenChildWindow(item, GetLastPosition(item));
            else
            {
                DockedItems.Add(item);
            }
        }

        private void InsertItem(IWorkbenchModel item)
        {
            // Inserts before the first later child in Children that is docked, else appends.
            // Example: with Children [A, B, C, D] and DockedItems [A, D], re-docking C at index 2
            // finds D at docked index 1, giving [A, C, D].
            var originalIndex = Children.IndexOf(item);
            var defaultIndex = DockedItems.Count;
            var next = Children
                .Where((x, i) => i > originalIndex)
                .FirstOrDefault(x => DockedItems.Contains(x));
            if (next != null)
                defaultIndex = DockedItems.IndexOf(next);

            DockedItems.Insert(defaultIndex, item);
        }

        private void RemoveItem(IWorkbenchModel item)
        {
            // A child missing from DockedItems is floating, so its window is closed instead.
            if (DockedItems.Contains(item))
            {
                DockedItems.Remove(item);
                windowPositions.Remove(item.GetType());
            }
            else
                WindowManager.Close(item);
        }

        public override void HandleSelectionChange(IWorkbenchModel selectedItem)
        {
            foreach (IWorkbenchModel item in Children)
                item.HandleSelectionChange(selectedItem);
            base.HandleSelectionChange(selectedItem);
        }

        protected override void SetCommands(ICommandHandler commandHandler)
        {
            // Undock reuses the type's last position, else the mouse position; drag always starts
            // at the mouse. Both commands are paired with a test that the item is docked.
            commandHandler.Register<IWorkbenchModel>(Commands.WorkbenchCommands.UndockToolWindow,
                                x => DockedItems.Contains(x),
                                x => OpenChildWindow(x, GetLastPosition(x))
                                );
            commandHandler.Register<IWorkbenchModel>(Commands.WorkbenchCommands.DragToolWindow,
                                x => DockedItems.Contains(x),
                                x => OpenChildWindow(x, GetInitialPosition())
                                );
            base.SetCommands(commandHandler);
        }

        private void OpenChildWindow(IWorkbenchModel component, WindowPosition position)
        {
            // Removed first, so the item is not shown docked and floating at once.
            DockedItems.Remove(component);
            WindowManager.ShowWindow(component, position);
        }

        private void OnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removals run before additions, so a replace event frees the old item before placing
            // the new one; afterwards the last docked item, or null, becomes selected.
            if (e.OldItems != null)
                foreach (IWorkbenchModel item in e.OldItems)
                    RemoveItem(item);
            if (e.NewItems != null)
                foreach (IWorkbenchModel item in e.NewItems)
                    InitializeItem(item);
            SelectedItem = DockedItems.LastOrDefault();
        }

        private void OnChildWindowClosed(object sender, WindowEventArgs e)
        {
            // Only windows whose view model is a child of this area are re-docked; the cast lets
            // LINQ Contains compare the untyped view model.
            if (((IEnumerable<object>)Children).Contains(e.ViewModel))
            {
                windowPositions[e.ViewModel.GetType()] = e.Position;
                InsertItem((IWorkbenchModel)e.ViewModel);
                SelectedItem = (IWorkbenchModel)e.ViewModel;
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Once unsubscribed, Children changes no longer move items. Each child is then
                // un-docked or has its window closed, which clears the saved positions of docked
                // types for every area.
                Children.CollectionChanged -= OnChildrenCollectionChanged;
                foreach (IWorkbenchModel component in Children)
                    RemoveItem(component);
                WindowManager.WindowClosed -= OnChildWindowClosed;
            }
            base.Dispose(isDisposing);
        }
    }
}

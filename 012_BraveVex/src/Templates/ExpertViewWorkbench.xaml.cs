using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BraveVex.Commands;

namespace BraveVex.Templates
{
    /// <summary>
    /// Interaction logic for ExpertViewWorkbench.xaml
    /// </summary>
    public partial class ExpertViewWorkbench : UserControl
    {
        public ExpertViewWorkbench()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A right-click selects the tree item before its context menu opens. Marking it handled
        /// stops parent items from taking the selection.
        /// </summary>
        private void OnTreeItemRightMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            var treeViewItem = sender as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
                e.Handled = true;
            }
        }

                private Point _dragOperationStartingPoint;

        /// <summary>
        /// Screen-relative position, matched by the move handler below.
        /// </summary>
        private void OnLeftMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            // save start position to check against in <OnPreviewMouseMove>
            _dragOperationStartingPoint = e.GetPosition(null);
        }

        /// <summary>
        /// A drag of the tool window starts only after the mouse passes the system minimum drag
        /// distance. Otherwise a plain click on the frame would already undock it.
        /// </summary>
        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // if the left mouse button is down, the user is obviously trying to move or resize
            // the tool window ...
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point currentPosition = e.GetPosition(null);
                // ... but avoid to initiate the drag sequence:
                // <Top>/<Right/Left/Bottom> tool window drag frames would directly change to <Undocked> state ...
                if (Math.Abs(currentPosition.X - _dragOperationStartingPoint.X) >
                    SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(currentPosition.Y - _dragOperationStartingPoint.Y) >
                    SystemParameters.MinimumVerticalDragDistance)
                {
                    // ... if the mouse has been moved farther than the system pref. minimum drag distance.

                    var source = (FrameworkElement)sender;
                    // StateViewModel is set as DataContext for every <ToolWindow>, so we can pass the DataContext.
                    WorkbenchCommands.DragToolWindow.Execute(source.DataContext);
                }
            }
        }
    }
}

/*
 * On each Loaded event, the user control invalidates the measure of its Panel element so the next
 * layout pass measures that element again.
 */
using System.Windows;
using System.Windows.Controls;

using BraveVex.Commands;

namespace BraveVex.Templates.ExpertViewComponents.MainTabItems
{
    public partial class ProjectResults
    {
        public ProjectResults()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(OnComponentLoaded);
        }

        private void OnComponentLoaded(object sender, System.EventArgs e)
        {
            this.Panel.InvalidateMeasure();
        }
    }
}

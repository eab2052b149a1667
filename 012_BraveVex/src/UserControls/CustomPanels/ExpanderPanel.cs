/*
 * Stacks Expander children top to bottom and splits the available height among them. Collapsed
 * children are sized first. Expanded children then share the rest, from the smallest desired
 * height upward. Any leftover space goes to expanded children not marked SizeToContent.
 * MeasureOverride stores each child's height in finalHeights and ArrangeOverride reads it back, so
 * arranging depends on a measure pass over the same children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.UserControls.CustomPanels {
    public class ExpanderPanel : Panel {

        /// <summary>
        /// With an Explicit update trigger, a two-way binding writes back only when UpdateSource is
        /// called, which CanShrinkChanged does on each change.
        /// </summary>
        public static readonly DependencyProperty CanShrinkProperty = DependencyProperty.Register("CanShrink",
            typeof(bool), typeof(ExpanderPanel), new FrameworkPropertyMetadata(false, CanShrinkChanged) { DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.Explicit });
        /// <summary>
        /// Attached flag: an expanded child set to true keeps its measured height and gets no share
        /// of the leftover space.
        /// </summary>
        public static readonly DependencyProperty SizeToContentProperty = DependencyProperty.RegisterAttached("SizeToContent",
            typeof(bool), typeof(ExpanderPanel), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool CanShrink {
            get { return (bool)GetValue(CanShrinkProperty); }
            set { SetValue(CanShrinkProperty, value); }
        }

        /// <summary>
        /// Sets the value again and pushes it to the bound source explicitly, because the Explicit
        /// trigger would not push it on its own.
        /// </summary>
        private static void CanShrinkChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            var panel = ((ExpanderPanel)sender);
            panel.CanShrink = Convert.ToBoolean(e.NewValue);
            var bind = System.Windows.Data.BindingOperations.GetBindingExpression(panel, ExpanderPanel.CanShrinkProperty);
            if (bind != null) {
                bind.UpdateSource();
            }
        }

        public static void SetSizeToContent(UIElement element, bool value) {
            element.SetValue(SizeToContentProperty, value);
        }
        public static bool GetSizeToContent(UIElement element) {
            return (bool)element.GetValue(SizeToContentProperty);
        }

        public ExpanderPanel() {
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(Object sender, RoutedEventArgs e) {
            CheckChilds();
        }

        /// <summary>
        /// Rebuilt on every measure pass, with one entry per child; it must be cleared first,
        /// because the helpers use Add, which throws on a key that is already present.
        /// </summary>
        Dictionary<Expander, double> finalHeights = new Dictionary<Expander, double>();
        protected override Size MeasureOverride(Size availableSize) {
            foreach (Expander child in Children) {
                // The first pass uses unbounded height so that each DesiredSize holds the child's
                // natural height, which the helpers compare against.
                child.Measure(new Size(availableSize.Width, double.PositiveInfinity));
            }

            finalHeights.Clear();
            double offset = 0;

            // Collapsed children are placed before expanded ones, so headers get space first and
            // expanded children share what is left.
            MeasureCollapsedItems(ref offset, availableSize.Height);
            MeasureExpandedItems(ref offset, availableSize.Height);


            // Leftover space is handed out only for a bounded height; with infinite height each
            // child keeps its capped desired height.
            if (offset < availableSize.Height && !double.IsInfinity(availableSize.Height)) {
                FillFreeSpace(ref offset, availableSize.Height);
            }

            // The second pass measures each child with the height it was assigned, so its content
            // lays out inside that slot.
            foreach (Expander child in Children) {
                child.Measure(new Size(availableSize.Width, finalHeights[child]));
            }

            // Reports only the used height when shrinking is allowed or the height is unbounded,
            // otherwise claims the full available size.
            if (CanShrink || double.IsInfinity(availableSize.Height)) {
                return new Size(availableSize.Width, offset);
            }
            return availableSize;
        }


        /// <summary>
        /// Children are placed in Children order, not in the sorted order used while measuring,
        /// each at the height chosen during measure.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize) {
            double offset = 0;
            foreach (Expander child in Children) {
                child.Arrange(new Rect(0, offset, finalSize.Width, finalHeights[child]));
                offset += finalHeights[child];
            }
            return finalSize;
        }

        /// <summary>
        /// Each collapsed child gets min(desired, remaining). For example, with 300 available and
        /// two children desiring 30 each, the heights are 30 and 30 and the offset becomes 60.
        /// </summary>
        private void MeasureCollapsedItems(ref double offset, double availableHeight) {
            foreach (var collapsedItems in GetCollapsedItems()) {
                double availableSpace = availableHeight - offset;
                double measuredHeight = Math.Min(collapsedItems.DesiredSize.Height, availableSpace);
                finalHeights.Add(collapsedItems, measuredHeight);
                offset += measuredHeight;
            }
        }

        /// <summary>
        /// Sorting ascending lets small children hand their unused share to larger ones. For
        /// example, with 240 left and desired heights 50, 100 and 200: the shares are 80, then 95,
        /// then 95. The heights become 50, 95 and 95, and together they use all 240.
        /// </summary>
        private void MeasureExpandedItems(ref double offset, double availableHeight) {
            var expIts = GetExpandedItems().OrderBy(x => x.DesiredSize.Height).ToList();
            int remainedExpItemsCount = expIts.Count;
            int measuredCount = 0;
            foreach (var expItem in expIts) {
                double availableSpace = (availableHeight - offset) / remainedExpItemsCount;
                double measuredHeight = Math.Min(expItem.DesiredSize.Height, availableSpace);
                finalHeights.Add(expItem, measuredHeight);
                remainedExpItemsCount--;
                measuredCount++;
                offset += measuredHeight;
            }
        }

        /// <summary>
        /// Splits the free space equally among expanded children not marked SizeToContent. For
        /// example, with 300 available, 60 taken by collapsed children and expanded heights 50 and
        /// 60, the free space is 130 and each child gets 65 more. With no such children the loop
        /// does not run and the offset stays the same.
        /// </summary>
        private void FillFreeSpace(ref double offset, double availableHeight) {
            IList<Expander> expItems = GetExpandedItems(false);
            double freeSpace = availableHeight - offset;
            double addHeight = freeSpace / expItems.Count;
            foreach (var expItem in expItems) {
                finalHeights[expItem] += addHeight;
                offset += addHeight;
            }
        }


        private IList<Expander> GetCollapsedItems() {
            return Children.OfType<Expander>().Where(x => !x.IsExpanded).ToList();
        }
        /// <summary>
        /// With null, all expanded children are returned; with a value, only expanded children
        /// whose SizeToContent equals that value.
        /// </summary>
        private IList<Expander> GetExpandedItems(bool? sizeToContent = null) {
            if (sizeToContent == null) {
                return Children.OfType<Expander>().Where(x => x.IsExpanded).ToList();
            } else {
                return Children.OfType<Expander>().Where(x => x.IsExpanded && GetSizeToContent(x) == sizeToContent.Value).ToList();
            }
        }

        /// <summary>
        /// Runs on Loaded and throws as soon as it meets a child that is not an Expander.
        /// </summary>
        private void CheckChilds() {
            foreach (UIElement child in Children) {
                if (!(child is Expander)) {
                    throw new Exception("ExpanderPanel offers only Expanders!");
                }
            }
        }
    }
}

/*
 * TabControl that keeps one ContentPresenter per shown tab inside the template part PART_ItemsHost
 * and toggles their visibility instead of rebuilding tab content on each selection. Presenters are
 * created for the selected item, or for all items when GenerateChildrenOnInitialization is set,
 * and removed when their items leave the collection. UpdateSelectedItem is the shared step: it
 * ensures a presenter for the selection and shows only the selected one. Nothing is built until
 * OnApplyTemplate has found the panel, and the constructor waits once for generated containers so
 * the first selection can be shown.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.UserControls
{
    [TemplatePart(Name = "PART_ItemsHost", Type = typeof(Panel))]
    public class CachedTabControl : TabControl
    {
        #region attributes

        /// <summary>
        /// Panel taken from the template; it stays null before OnApplyTemplate or if the template
        /// lacks PART_ItemsHost, and every method that touches presenters then returns early.
        /// </summary>
        private Panel _itemsHolder;

        /// <summary>
        /// When true, presenters for all items are built up front and unselected ones are Hidden
        /// rather than Collapsed, so they keep their layout.
        /// </summary>
        public bool GenerateChildrenOnInitialization { get; set; }

        #endregion attributes

        #region public methods

        public CachedTabControl()
        {
            ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                // Unsubscribes after the first completed generation, because ContainerFromItem
                // only returns TabItems once containers exist; later refreshes come from selection
                // and item changes.
                ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                UpdateSelectedItem();
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _itemsHolder = GetTemplateChild("PART_ItemsHost") as Panel;
            if (GenerateChildrenOnInitialization)
            {
                foreach (var item in Items)
                {
                    CreateChildContentPresenter(item);
                }
            }
            UpdateSelectedItem();
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            if (GenerateChildrenOnInitialization)
            {
                foreach (var item in Items)
                {
                    CreateChildContentPresenter(item);
                }
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (_itemsHolder == null)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    // Reset drops every cached presenter without creating any new ones.
                    _itemsHolder.Children.Clear();
                    break;
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    // OldItems is null for Add, so an Add only reaches UpdateSelectedItem; for a
                    // Remove each removed item's presenter is found by content and taken out of
                    // the panel.
                    if (e.OldItems != null)
                    {
                        foreach (object item in e.OldItems)
                        {
                            ContentPresenter cp = FindChildContentPresenter(item);
                            if (cp != null)
                            {
                                _itemsHolder.Children.Remove(cp);
                            }
                        }
                    }
                    // don't do anything with new items because we don't want to
                    // create visuals that aren't being shown
                    UpdateSelectedItem();
                    break;
                case NotifyCollectionChangedAction.Replace:
                    throw new NotImplementedException("Replace not implemented yet");
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            UpdateSelectedItem();
        }
        #endregion attributes

        #region private methods

        private void UpdateSelectedItem()
        {
            if (_itemsHolder == null)
            {
                return;
            }

            var selectedItem = GetSelectedTabItem();
            if (selectedItem != null)
                CreateChildContentPresenter(selectedItem);

            var collapsedOrHidden = Visibility.Collapsed;
            if (GenerateChildrenOnInitialization)
                collapsedOrHidden = Visibility.Hidden;

            // Every child must be a ContentPresenter. A Tag that is still unresolved is looked up
            // again here, and a child without a TabItem is treated as not selected.
            foreach (ContentPresenter contentPresenter in _itemsHolder.Children)
            {
                if (contentPresenter.Tag == null)
                    contentPresenter.Tag = this.ItemContainerGenerator.ContainerFromItem(contentPresenter.Content);
                var tabItem = contentPresenter.Tag as TabItem;
                contentPresenter.Visibility = (tabItem != null && tabItem.IsSelected) ? Visibility.Visible : collapsedOrHidden;
            }
        }

        private ContentPresenter CreateChildContentPresenter(object item)
        {
            if (item == null || _itemsHolder == null)
            {
                return null;
            }

            ContentPresenter cp = FindChildContentPresenter(item);

            if (cp != null)
            {
                return cp;
            }

            // the actual child to be added.  cp.Tag is a reference to the TabItem
            cp = new ContentPresenter();
            // A TabItem contributes its Content and a plain data item contributes itself, which is
            // the same form FindChildContentPresenter compares against.
            cp.Content = (item is TabItem) ? (item as TabItem).Content : item;
            // ContentTemplate takes precedence over SelectedContentTemplate when both are set.
            cp.ContentTemplate = this.ContentTemplate ?? this.SelectedContentTemplate;
            cp.ContentTemplateSelector = this.SelectedContentTemplateSelector;
            cp.ContentStringFormat = this.SelectedContentStringFormat;
            cp.Visibility = Visibility.Visible;
            // ContainerFromItem can return null before containers are generated;
            // UpdateSelectedItem fills the Tag in later.
            cp.Tag = (item is TabItem) ? item : this.ItemContainerGenerator.ContainerFromItem(item);
            _itemsHolder.Children.Add(cp);

            return cp;
        }

        private ContentPresenter FindChildContentPresenter(object data)
        {
            if (data is TabItem)
                data = (data as TabItem).Content;

            if (data == null)
            {
                return null;
            }

            if (_itemsHolder == null)
            {
                return null;
            }

            // Compares by reference, so two items with the same Content share one presenter.
            foreach (ContentPresenter contentPresenter in _itemsHolder.Children)
                if (contentPresenter.Content == data)
                    return contentPresenter;

            return null;
        }

        protected TabItem GetSelectedTabItem()
        {
            object selectedItem = this.SelectedItem;
            if (selectedItem == null)
            {
                return null;
            }
            // When items are data objects rather than TabItems, the container at SelectedIndex is
            // used; it is null if that container has not been generated yet.
            return selectedItem as TabItem ?? this.ItemContainerGenerator.ContainerFromIndex(this.SelectedIndex) as TabItem;
        }

        #endregion private methods
    }
}

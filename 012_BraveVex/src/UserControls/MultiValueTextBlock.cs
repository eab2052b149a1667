/*
 * A TextBlock whose Text comes from a MultiBinding built from the child bindings written as its
 * content, formatted with FormatString. The MultiBinding is rebuilt whenever FormatString changes
 * or a binding is added to or removed from Bindings. Visibility is bound to the block's own Text
 * through StringToVisibleConverter.
 */
namespace BraveVex.UserControls
{    
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Markup;
    using BraveVex.Converters;
    using RENMENO.EvbeZa.Common;

    [ContentProperty("Bindings")]
    public class MultiValueTextBlock : TextBlock
    {
        public static readonly DependencyProperty FormatStringProperty;

        static MultiValueTextBlock()
        {
            // Defaults to an empty string; each change rebuilds the Text binding.
            FormatStringProperty = DependencyProperty.Register("FormatString", typeof(string), typeof(MultiValueTextBlock), new UIPropertyMetadata(string.Empty, OnFormatStringPropertyChanged, null));
        }
         
        private static void OnFormatStringPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textblock = (MultiValueTextBlock)d;
            textblock.ApplyText();
        }

        public Collection<BindingBase> Bindings { get; private set; }

        public string FormatString
        {
            get { return (string)this.GetValue(FormatStringProperty); }
            set { this.SetValue(FormatStringProperty, value); }
        }

        /// <summary>
        /// A plain property with no change callback: it is read only in ApplyText, so changing it
        /// takes effect at the next rebuild.
        /// </summary>
        public bool UseFormatStringForFallback { get; set; }
        
        public MultiValueTextBlock()
        {
            this.SetVisibilityBinding();

            var bindingsCollection = new ObservableCollection<BindingBase>();
            bindingsCollection.CollectionChanged += this.BindingCollectionChanged;

            this.Bindings = bindingsCollection;
        }

        private void SetVisibilityBinding()
        {
            // Source is this control, so Visibility follows the Text that ApplyText produces.
            var textBinding = new Binding("Text")
            {
                Converter = new StringToVisibleConverter(),
                Source = this
            };
            base.SetBinding(UIElement.VisibilityProperty, textBinding);
        }

        /// <summary>
        /// Runs on every FormatString change and every change to Bindings; each run builds a new
        /// MultiBinding from the current list.
        /// </summary>
        protected void ApplyText()
        {
            // The old MultiBinding is removed before the new one is set.
            BindingOperations.ClearBinding(this, TextBlock.TextProperty);

            var multiBinding = new MultiBinding();
            this.Bindings.Iter(x => multiBinding.Bindings.Add(x));            
            multiBinding.StringFormat = this.FormatString;

            if (this.UseFormatStringForFallback)
            {
                // Without this flag no fallback is set, and the binding's usual fallback behavior
                // applies.
                multiBinding.FallbackValue = this.GetFallbackString();
            }

            base.SetBinding(TextBlock.TextProperty, multiBinding);
        }

        // Placeholders are replaced with empty strings.
        // e.g. "Summary Visualisation from {0} to {1}" -> "Summary Visualisation from  to "
        private string GetFallbackString()
        {
            // Matches single-digit placeholders only: "{10}" and "{0:N2}" are left in the fallback
            // text.
            var escaper = new Regex("{[0-9]}");
            return escaper.Replace(this.FormatString, "");
        }

        /// <summary>
        /// Any collection change, including a single Add, rebuilds the whole MultiBinding.
        /// </summary>
        private void BindingCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ApplyText();
        }
    }
}

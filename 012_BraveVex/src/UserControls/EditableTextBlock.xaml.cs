/*
 * Shows a string that can be switched into an editing state through IsInEditMode, which the CLR
 * setter changes only while IsEditable is true. Entering edit mode stores the current text in
 * cache. Leaving it puts the cached text back if the text was emptied, then raises the bubbling
 * TextChanged event. The TextBox handlers leave edit mode on Enter or lost focus, and on Escape
 * they first restore the cached text. Each property-changed callback writes its value back through
 * the CLR setter and pushes it to a binding source when one exists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace BraveVex.UserControls
{
    /// <summary>
    /// Interaktionslogik für EditableTextBlock.xaml
    /// </summary>
    public partial class EditableTextBlock : UserControl
    {
        //Cache for editing
        string cache;

        //public property members
        public String Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            // The IsEditable check lives only in this CLR setter. A binding or a direct SetValue
            // reaches the property without it.
            set
            {
                if (IsEditable)
                {
                    SetValue(IsInEditModeProperty, value);
                }
            }
        }

        public string TextFormat
        {
            get { return (string)GetValue(TextFormatProperty); }
            // An empty format becomes "{0}", so FormattedText shows the plain text. A null value
            // is stored unchanged.
            set
            {
                if (value == "")
                {
                    value = "{0}";
                }
                SetValue(TextFormatProperty, value);
            }
        }

        /// <summary>
        /// Computed on every read, with no change notification. For example, TextFormat "{0} m"
        /// with Text "12" gives "12 m".
        /// </summary>
        public string FormattedText { get { return String.Format(TextFormat, Text); } }

        //public property definition
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
            "Text", typeof(string), typeof(EditableTextBlock),
            new PropertyMetadata(String.Empty, new PropertyChangedCallback(TextPropertySet)));

        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register(
            "IsEditable", typeof(bool), typeof(EditableTextBlock),
            new PropertyMetadata(true, new PropertyChangedCallback(IsEditablePropertySet)));

        public static readonly DependencyProperty IsInEditModeProperty =
            DependencyProperty.Register(
            "IsInEditMode", typeof(bool), typeof(EditableTextBlock),
            new PropertyMetadata(false, new PropertyChangedCallback(IsInEditModePropertySet)));

        public static readonly DependencyProperty TextFormatProperty =
            DependencyProperty.Register(
            "TextFormat", typeof(string), typeof(EditableTextBlock),
            new PropertyMetadata("{0}", new PropertyChangedCallback(TextFormatPropertySet)));

        //TextChanged Event
        public static RoutedEvent TextChangedEvent = EventManager.RegisterRoutedEvent("TextChanged", RoutingStrategy.Bubble, typeof(TextChangedEventHandler), typeof(EditableTextBlock));

        //constructor
        public EditableTextBlock()
        {
            InitializeComponent();
            // Lets the control take keyboard focus. A null FocusVisualStyle hides the focus
            // rectangle.
            Focusable = true;
            FocusVisualStyle = null;
            IsEditable = true;
        }

        //property changed methods
        static void TextPropertySet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditableTextBlock etb = d as EditableTextBlock;
            // Writes the new value back and pushes it to the binding source, so two-way bindings
            // update immediately; a null new value is passed on as null.
            etb.Text = e.NewValue == null ? null : e.NewValue.ToString();
            var b = BindingOperations.GetBindingExpression(etb, TextProperty);
            if (b != null)
            {
                b.UpdateSource();
            }
        }

        static void IsEditablePropertySet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditableTextBlock etb = d as EditableTextBlock;
            // Follows the same write-back and UpdateSource pattern as the Text callback.
            etb.IsEditable = (bool)e.NewValue;
            var b = BindingOperations.GetBindingExpression(etb, IsEditableProperty);
            if (b != null)
            {
                b.UpdateSource();
            }
        }

        static void IsInEditModePropertySet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditableTextBlock etb = d as EditableTextBlock;

            //if leaving Edit Mode
            if ((bool)e.NewValue == false)
            {
                //if text changed to empty string, revert from cache
                if (etb.Text == String.Empty)
                {
                    etb.Text = etb.cache;
                }
                etb.OnTextChanged();
            }
            else //if entering Edit Mode, store text in cache
            {
                etb.cache = etb.Text;
            }

            var b = BindingOperations.GetBindingExpression(etb, IsInEditModeProperty);
            if (b != null)
            {
                b.UpdateSource();
            }
        }

        static void TextFormatPropertySet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditableTextBlock etb = d as EditableTextBlock;
            // Going through the CLR setter means an empty format that arrives from a binding is
            // turned into "{0}" here.
            etb.TextFormat = e.NewValue.ToString();
            var b = BindingOperations.GetBindingExpression(etb, TextFormatProperty);
            if (b != null)
            {
                b.UpdateSource();
            }
        }

        //TextBox Eventhandler
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Focusing and selecting all text means the first keystroke replaces the old text.
            tb.Focus();
            tb.SelectAll();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus commits the edit the same way Enter does.
            IsInEditMode = false;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            //Go out of Edit Mode when Enter is pressed
            if (e.Key == Key.Return)
            {
                IsInEditMode = false;
                e.Handled = true;
                return;
            }

            //Abort edit mode and restore text from cache when Esc is pressed
            if (e.Key == Key.Escape)
            {
                // The cached text is restored before leaving edit mode, so the leave callback sees
                // it and raises TextChanged with it. Handled stops further processing of the key.
                Text = cache;
                IsInEditMode = false;
                e.Handled = true;
                return;
            }
        }

        public event TextChangedEventHandler TextChanged
        {
            add
            {
                AddHandler(EditableTextBlock.TextChangedEvent, value);
            }
            remove
            {
                RemoveHandler(EditableTextBlock.TextChangedEvent, value);
            }
        }

        private void OnTextChanged()
        {
            // Raised with UndoAction.None through RaiseEvent, so handlers attached higher in the
            // element tree receive it via TextChanged.
            RaiseEvent(new TextChangedEventArgs(EditableTextBlock.TextChangedEvent, UndoAction.None));
        }
    }
}

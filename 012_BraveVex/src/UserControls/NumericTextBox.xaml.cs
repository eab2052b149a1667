/*
 * Turns a TextBox into an editor for a double Value kept within Minimum and Maximum and shown with
 * Accuracy decimals. Keystrokes are filtered before they reach the text, and typed text becomes
 * Value only on Return, focus loss or an up/down step. Every Value change goes through one
 * callback that clamps, reformats the text and then pushes the value to its binding source.
 * isRangeAdjustEnabled and isTextAdjustEnabled stop those steps from re-entering when they set
 * Value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;

using RENMENO.EvbeZa.WpfCommon.Commands;

namespace BraveVex.UserControls
{
    /// <summary>
    /// Interaktionslogik für NumericTextBox.xaml
    /// </summary>
	public partial class NumericTextBox : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// This property defines the actual value. Any time the numeric textbox is edited
        /// it must have the same value as the Value property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(double),
            typeof(NumericTextBox),
            new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(valueChangedCallBack))
            {
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.Explicit
            });

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Each set runs valueChangedCallBack, which clamps, reformats and then pushes the value to
        /// the source, since the binding's update trigger is Explicit.
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// This property defines the maximum number of digits after the decimal point.
        /// </summary>
        public int Accuracy
        {
            get { return (int)GetValue(AccuracyProperty); }
            set { SetValue(AccuracyProperty, value); }
        }

        /// <summary>
        /// Gets the string defining the format for internal conversions.
        /// </summary>
        protected string FormatString
        {
            get
            {
                if (Accuracy > 0)
                {
                    // Accuracy 2 gives 100, printed "100"; replacing its "1" with "#0." yields
                    // "#0.00".
                    string numberOne = Math.Pow(10, Accuracy).ToString();
                    return numberOne.Replace("1", "#0.");
                }
                else
                {
                    return "#0";
                }
            }
        }

        /// <summary>
        /// This property defines the difference between up and down value while 
        /// using keyboard arrows or mouses scroll wheel.
        /// If no value is defined the increment is defined as 10^(-Accuracy).
        /// </summary>
        public double Increment
        {
            get
            {
                double? increment = ((double?)GetValue(IncrementProperty));
                // Without an explicit Increment one step is the smallest displayed digit, e.g.
                // 0.01 for Accuracy 2.
                return increment.HasValue ? increment.Value : Math.Pow(10, -Accuracy);
            }
            set { SetValue(IncrementProperty, value); }
        }

        /// <summary>
        /// The event is raised when ever the value is changed.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion

        #region Static Members

        /// <summary>
        /// Read once, from the culture current when the type is initialized.
        /// </summary>
        private static readonly string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        /// <summary>
        /// Two separators in a row, e.g. ".." for a period separator; collapsed to one during input
        /// and text changes.
        /// </summary>
        private static readonly string separatorGlitch = decimalSeparator + decimalSeparator;

        #endregion 

        public static RoutedCommand UpCommand = new RoutedCommand("NumericTextBox.UpCommand", typeof(NumericTextBox));
        public static RoutedCommand DownCommand = new RoutedCommand("NumericTextBox.DownCommand", typeof(NumericTextBox));

        private CommandHandler CommandHandler { get; set; }

        /// <summary>
        /// Cleared while AdjustValueRange sets Value, so the nested value callback skips clamping.
        /// </summary>
        private bool isRangeAdjustEnabled;
        /// <summary>
        /// Cleared while ParseTextBox sets Value, so the text is formatted once afterwards instead
        /// of mid-parse.
        /// </summary>
        private bool isTextAdjustEnabled;
        private bool isTextChangeEnabled;
        /// <summary>
        /// Set by typing, pasting and unhandled keys; ParseTextBox only runs when it is set and
        /// clears it.
        /// </summary>
        private bool isTextChanged;

        public NumericTextBox()
        {
            InitializeComponent();

            CommandHandler = new CommandHandler();
            
            CommandHandler.ManagedUIElements.Add(this);
            CommandHandler.Register(UpCommand, () => IncreaseValue());
            CommandHandler.Register(DownCommand, () => DecreaseValue());

            DataObject.AddPastingHandler(this, OnTextBoxPaste);

       
            isRangeAdjustEnabled = true;
            isTextAdjustEnabled = true;
            isTextChangeEnabled = true;
        }

        private void RefreshValue()
        {
            BindingExpression valueBindingExpession = BindingOperations.GetBindingExpression(this, ValueProperty);
            if (valueBindingExpession != null && valueBindingExpession.ParentBinding != null)
            {
                valueBindingExpession.UpdateTarget();
            }
        }

        private void AdjustOutput()
        {
            // Clamping runs before formatting so the text shows the clamped value; ValueChanged is
            // raised last.
            AdjustValueRange();
            AdjustTextFormat();

            OnValueChanged(Value);
        }

        private void AdjustValueRange()
        {
            if (isRangeAdjustEnabled)
            {
                // Setting Value below re-enters AdjustOutput; with this flag off the nested call
                // skips clamping.
                isRangeAdjustEnabled = false;
                if (Value < Minimum)
                {
                    Value = Minimum;
                }
                else if (Value > Maximum)
                {
                    Value = Maximum;
                }
                isRangeAdjustEnabled = true;
            }
        }

        private void AdjustTextFormat()
        {
            if (isTextAdjustEnabled)
            {
                isTextChangeEnabled = false;
                // Saves the caret index so it is put back after the text is replaced with the
                // formatted value.
                int pos = TextBox.SelectionStart;
                TextBox.Text = Value.ToString(FormatString);
                TextBox.SelectionStart = pos;
                isTextChangeEnabled = true;
            }    
        }

        private void ParseTextBox()
        {
            if (isTextChanged)
            {
                isTextChanged = false;
                // Setting Value below triggers the value callback; with formatting off it does not
                // rewrite the text being parsed.
                isTextAdjustEnabled = false;

                if (TextBox.Text == string.Empty)
                {
                    TextBox.Text = "0";
                }

                double newValue = Value;
                // On a parse failure Value is kept, and the text is then rewritten from it.
                if (double.TryParse(TextBox.Text, out newValue))
                {
                    Value = newValue;
                }
                isTextAdjustEnabled = true;

                AdjustTextFormat();
            }
        }

        private void IncreaseValue()
        {
            // Commits pending typed text first, so the step starts from what is shown.
            ParseTextBox();
            Value += Increment;
        }

        private void DecreaseValue()
        {
            ParseTextBox();
            Value -= Increment;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string input = e.Text;

            // Builds the text as it would read after the input replaces the selection.
            string precedingText = TextBox.Text.Remove(TextBox.SelectionStart, TextBox.SelectionLength);
            string testString = precedingText.Insert(TextBox.SelectionStart, input);
            bool result = true;

            // Typing a separator right in front of the existing one would give a doubled
            // separator; it is collapsed so the test string still parses.
            if (precedingText.Contains(decimalSeparator) && (TextBox.SelectionStart == precedingText.IndexOf(decimalSeparator)))
            {
                testString = testString.Replace(separatorGlitch, decimalSeparator);
            }

            double parsedValue = Value;
            if (double.TryParse(testString, out parsedValue))
            {
                // Rejects added leading zeros: with "5" and the caret at the start, a typed 0
                // gives "05", which trims back to "5".
                result &= precedingText == string.Empty || testString.TrimStart('0') != precedingText.TrimStart('0') || input == decimalSeparator;
                // A separator is only allowed when decimals are displayed.
                result &= !testString.Contains(decimalSeparator) || Accuracy > 0;
                // The upper check is skipped for a negative Maximum and the lower one for a
                // positive Minimum, since partial input passes through such values; e.g. with
                // Minimum 10, typing 1 toward 15 is allowed.
                result &= parsedValue <= Maximum || Maximum < 0;
                result &= parsedValue >= Minimum || Minimum > 0;
            }
            else
            {
                // Text that does not parse is rejected, except a lone minus sign when negative
                // values are allowed.
                result &= testString == "-" && Minimum < 0;
            }

            isTextChanged = true;
            e.Handled = !result;
            base.OnPreviewTextInput(e);
        }

        private void OnTextBoxChanged(object sender, TextChangedEventArgs e)
        {
            // temporarily store previous position
            int caretIndex = TextBox.SelectionStart;

            // remove double separators
            TextBox.Text = TextBox.Text.Replace(separatorGlitch, decimalSeparator);

            // calc max length
            int separatorPosition = TextBox.Text.Contains(decimalSeparator) ? TextBox.Text.IndexOf(decimalSeparator) : TextBox.Text.Length;
            // With Accuracy 2, "3.1415" has its separator at index 1, so maxLength is 4 and the
            // text becomes "3.14"; text without a separator is not cut.
            int maxLength = Math.Min(separatorPosition + Accuracy + 1, TextBox.Text.Length);

            // adjust text
            TextBox.Text = TextBox.Text.Substring(0, maxLength);

            // restore position
            TextBox.SelectionStart = caretIndex;
        }

        private void OnTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox.SelectAll();
        }

        private void OnTextBoxFocusLost(object sender, RoutedEventArgs e)
        {
            ParseTextBox();
        }

        /// <summary>
        /// Only Return, Escape, Up, Down and Space are acted on here and swallowed; every other key
        /// reaches the text box and marks the text as changed.
        /// </summary>
        private void OnTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // by default key will be swallowed
            e.Handled = true;

            // special handling for single keys
            switch (e.Key)
            {
                case Key.Return:
                    ParseTextBox();
                    TextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    break;

                case Key.Escape:
                    // Discards unparsed typing by rewriting the text from the current Value.
                    AdjustTextFormat();
                    break;

                case Key.Up:
                    IncreaseValue();
                    break;

                case Key.Down:
                    DecreaseValue();
                    break;

                case Key.Space:
                    break;

                default:
                    // do not swallow key
                    isTextChanged = true;
                    e.Handled = false;
                    break;
            }
        }

        private void OnTextBoxPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The first click only focuses, which selects all; handling it keeps the click from
            // replacing that selection with a caret.
            if (!TextBox.IsFocused)
            {
                TextBox.Focus();
                e.Handled = true;
            }
        }

        private void OnTextBoxMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The sign of Delta picks the direction and each event steps once by Increment; a zero
            // delta does nothing.
            if (e.Delta > 0)
            {
                IncreaseValue();
            }
            else if (e.Delta < 0)
            {
                DecreaseValue();
            }
        }

        private void OnTextBoxPaste(object sender, DataObjectPastingEventArgs e)
        {
            double testValue;
            // Only text parsing as a double may be pasted; range and sign are not checked here.
            if (e.DataObject.GetDataPresent(typeof(string)) &&
                double.TryParse((string)e.DataObject.GetData(typeof(string)), out testValue))
            {
                isTextChanged = true;
            }
            else
            {
                e.CancelCommand();
            }
        }

        private void OnValueChanged(double newValue)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, new EventArgs());
            }
        }

        #region DependencyProperty callbacks

        /// <summary>
        /// The source is updated by hand because the Value binding's trigger is Explicit.
        /// </summary>
        private static void valueChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            NumericTextBox ntb = (NumericTextBox)sender;
            
            // value changed
            ntb.AdjustOutput();

            // update source
            BindingExpression valueBindingExpression = BindingOperations.GetBindingExpression(ntb, ValueProperty);
            if (valueBindingExpression != null)
            {
                valueBindingExpression.UpdateSource();
            }
        }

        private static void limitsChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Re-reads the bound value first, so the clamp below works on the source's current
            // value.
            NumericTextBox ntb = (NumericTextBox)sender;
            
            // ensure that target is always up to date
            ntb.RefreshValue();

            // when automatically adjust the range might have changed
            if (ntb.AutoAdjustmentEnabled)
            {
                // With auto-adjustment off, a limit change leaves Value as it is until Value
                // itself changes.
                ntb.AdjustValueRange();
            }
        }

        private static Object coerceMinimumCallback(DependencyObject sender, Object value)
        {
            NumericTextBox ntb = (NumericTextBox)sender;
            if (ntb.AutoAdjustmentEnabled)
            {
                // Keeps Minimum no larger than Maximum: with Maximum 100, setting Minimum to 150
                // stores 100.
                return Math.Min((double)value, ntb.Maximum);
            }

            return value;
        }

        private static Object coerceMaximumCallback(DependencyObject sender, Object value)
        {
            NumericTextBox ntb = (NumericTextBox)sender;
            if (ntb.AutoAdjustmentEnabled)
            {
                // Mirrors the minimum rule: with Minimum 10, setting Maximum to 5 stores 10.
                return Math.Max((double)value, ntb.Minimum);
            }

            return value;
        }

        /// <summary>
        /// Only the text is reformatted; Value keeps any extra digits.
        /// </summary>
        private static void accuracyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            NumericTextBox ntb = (NumericTextBox)sender;

            // adjust textformat
            ntb.AdjustTextFormat();
        }

        #endregion

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum",
            typeof(double),
            typeof(NumericTextBox),
            new UIPropertyMetadata(double.MinValue, limitsChangedCallback, coerceMinimumCallback));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum",
            typeof(double),
            typeof(NumericTextBox),
            new UIPropertyMetadata(double.MaxValue, limitsChangedCallback, coerceMaximumCallback));

        public static readonly DependencyProperty AccuracyProperty =DependencyProperty.Register(
            "Accuracy",
            typeof(int),
            typeof(NumericTextBox),
            new UIPropertyMetadata(0,accuracyChangedCallback));

        /// <summary>
        /// Null by default, which makes the Increment getter fall back to 10^-Accuracy.
        /// </summary>
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            "Increment",
            typeof(double?),
            typeof(NumericTextBox),
            new UIPropertyMetadata(null));

        public bool AutoAdjustmentEnabled
        {
            get { return (bool)GetValue(AutoAdjustmentEnabledProperty); }
            set { SetValue(AutoAdjustmentEnabledProperty, value); }
        }

        /// <summary>
        /// True by default; when false, changing a limit neither coerces the other limit nor
        /// re-clamps Value, but each Value change is still clamped.
        /// </summary>
        public static readonly DependencyProperty AutoAdjustmentEnabledProperty = DependencyProperty.Register(
           "AutoAdjustmentEnabled",
           typeof(bool),
           typeof(NumericTextBox),
           new UIPropertyMetadata(true));
    }
}

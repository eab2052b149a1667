/*
 * A ComboBox whose XAML part supplies its look, with two added string dependency properties,
 * LabelText and FallbackText, that templates and bindings can read.
 */
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.UserControls
{
    /// <summary>
    /// Interaction logic for LabeledComboBox.xaml
    /// </summary>
    public partial class LabeledComboBox : ComboBox
    {
        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        /// <summary>
        /// Both properties are registered without metadata, so they start as null and have no
        /// change callback.
        /// </summary>
        public static DependencyProperty LabelTextProperty =
            DependencyProperty.Register("LabelText", typeof(string), typeof(LabeledComboBox));

        public string FallbackText
        {
            get { return (string)GetValue(FallbackTextProperty); }
            set { SetValue(FallbackTextProperty, value); }
        }

        public static DependencyProperty FallbackTextProperty =
            DependencyProperty.Register("FallbackText", typeof(string), typeof(LabeledComboBox));

        public LabeledComboBox()
        {
            InitializeComponent();
        }
    }
}

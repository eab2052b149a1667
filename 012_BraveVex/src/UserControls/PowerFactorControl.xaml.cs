/*
 * Splits a signed power factor Value into a Sign string and a non-negative Factor for editing, and
 * recombines them whenever either part changes. The two property callbacks update each other, and
 * the isRefreshing flag stops the resulting property writes from re-entering the opposite
 * callback. Minimum is only registered here, with no callback or coercion.
 */
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.UserControls
{
    /// <summary>
    /// Interaction logic for PowerFactorControl.xaml
    /// </summary>
    public partial class PowerFactorControl : UserControl
    {
        #region private fields

        /// <summary>
        /// True while one callback is writing the derived properties; both callbacks ignore changes
        /// while it is set.
        /// </summary>
        private bool isRefreshing;

        #endregion private fields

        #region dependency properties

        protected string Sign
        {
            get { return (string)GetValue(SignProperty); }
            set { SetValue(SignProperty, value); }
        }

        protected double Factor
        {
            get { return (double)GetValue(FactorProperty); }
            set { SetValue(FactorProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }


        public static DependencyProperty SignProperty = DependencyProperty.Register("Sign", typeof(string), typeof(PowerFactorControl), new PropertyMetadata("+", OnPowerFactorChanged));

        public static DependencyProperty FactorProperty = DependencyProperty.Register("Factor", typeof(double), typeof(PowerFactorControl), new PropertyMetadata(1.0, OnPowerFactorChanged));

        public static DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(PowerFactorControl));

        /// <summary>
        /// Defaults to 1.0, matching the Sign default "+" and Factor default 1.0, so the parts
        /// agree before any change.
        /// </summary>
        public static DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(PowerFactorControl), new PropertyMetadata(1.0, OnValueChanged));

        protected static void OnPowerFactorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (PowerFactorControl)d;
            if (!ctrl.isRefreshing)
            {
                ctrl.isRefreshing = true;
                // The minus sign is U+2212, not the ASCII hyphen; any other Sign text, including
                // "-", counts as positive. Example: Sign U+2212 and Factor 0.9 give Value -0.9.
                if (ctrl.Sign == '\u2212'.ToString())
                    ctrl.Value = -ctrl.Factor;
                else
                    ctrl.Value = ctrl.Factor;
                ctrl.isRefreshing = false;
            }
        }

        protected static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (PowerFactorControl)sender;
            if (!ctrl.isRefreshing)
            {
                ctrl.isRefreshing = true;
                // Example: Value -0.95 sets Sign to U+2212 and Factor to 0.95; a Value of zero
                // gives "+" and 0.
                ctrl.Sign = ((double)e.NewValue) < 0 ? '\u2212'.ToString() : "+";
                ctrl.Factor = System.Math.Abs((double)e.NewValue);
                ctrl.isRefreshing = false;
            }
        }

        #endregion dependency properties

        #region construction

        public PowerFactorControl()
        {
            this.InitializeComponent();
        }

        #endregion construction

    }
}

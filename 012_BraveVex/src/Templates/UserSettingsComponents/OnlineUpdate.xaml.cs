/*
 * Keeps the PasswordBox pwProxyServer and the bindable ProxyServerPassword dependency property in
 * step in both directions. Typing updates the property, and a value set through a binding is
 * written back into the box. The preventUpdate flag stops the property callback from rewriting the
 * box while the change came from the box itself.
 */
using System.Windows;
using System.Windows.Controls;
using BraveVex.Commands;

namespace BraveVex.Templates.UserSettingsComponents
{
    /// <summary>
    /// Interaction logic for OnlineUpdate.xaml
    /// </summary>
    public partial class OnlineUpdate : UserControl
    {
        #region members

        public static readonly DependencyProperty ProxyServerPasswordProperty = DependencyProperty.Register("ProxyServerPassword", typeof(string), typeof(OnlineUpdate),
            new PropertyMetadata(null, new PropertyChangedCallback(ProxyServerPasswordChanged)));

        private bool preventUpdate = false;

        public Window window { get; set; }

        #endregion members

        #region construction

        public OnlineUpdate()
        {
            InitializeComponent();
        }

        #endregion construction

        #region private methods

        public string ProxyServerPassword
        {
            get { return (string)GetValue(ProxyServerPasswordProperty); }
            set { SetValue(ProxyServerPasswordProperty, value); }
        }

        private void pwProxyServer_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Without this flag the property callback would assign Password back into the box
            // during the box's own PasswordChanged event.
            preventUpdate = true;
            ProxyServerPassword = pwProxyServer.Password;
            preventUpdate = false;
        }

        private static void ProxyServerPasswordChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            OnlineUpdate current = sender as OnlineUpdate;

            if (current.preventUpdate)
                return;

            current.pwProxyServer.Password = (string)e.NewValue;
        }
        #endregion private methods
    }
}

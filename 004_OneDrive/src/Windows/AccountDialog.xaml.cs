/*
 * Shows the stored user e-mail and signs the user out. Sign-out resets preferences to defaults,
 * sets DialogResult to true so the ShowAccountForm loop asks for sign-in again, then signs out
 * through the shared authentication manager.
 */
using System.Windows;
using System.Windows.Controls;
using OneDrive.Authentication;

namespace OneDrive.Windows
{
    /// <summary>
    /// Interaction logic for AccountDialog.xaml
    /// </summary>
    internal sealed partial class AccountDialog : Window
    {
        private readonly AuthenticationManager _authManager;

        public AccountDialog(AuthenticationManager authManager)
        {
            _authManager = authManager;
            InitializeComponent();
            UsernameLabel.Text = PreferencesManager.Prefs.UserEmail;
        }

        private void SignOutButtonClicked(object sender, RoutedEventArgs e)
        {
            PreferencesManager.Reset();
            DialogResult = true;
            _authManager.SignOut();
        }
    }
}

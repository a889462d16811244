using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using System.Windows;
using System.Windows.Navigation;
using CommonManagedRes;
using OneDrive.Utilities;

namespace OneDrive.Windows
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow : Window
    {
        #region Constructor

        public LoginWindow()
        {
            Title = PluginResources.OneDrive_LoginWindowTitle;
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The authorization code returned by the OneDrive authorization server
        /// </summary>
        public string AuthorizationCode { get; private set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when the window and all its content has loaded.
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            Browser.Navigate(Endpoints.LoginUrl);
        }

        /// <summary>
        /// Called when the browser navigates to a new url.
        /// </summary>
        void OnNavigating(object sender, NavigatingCancelEventArgs e)
        {
            string url = e.Uri.ToString();
            // The comparison ignores case.
            if (url.StartsWith(Endpoints.RedirectUri, true, CultureInfo.InvariantCulture))
            {
                // ParseQueryString is given the whole URL, so the first key includes the URL
                // prefix. That is why the code is read under this combined key.
                NameValueCollection query = HttpUtility.ParseQueryString(url);
                AuthorizationCode = query[Endpoints.RedirectUri + "?code"];
                // Closing here stops the browser from loading the redirect target.
                // AuthorizationCode stays null if the window is closed any other way.
                Close();
            }
        }

        #endregion
    }
}

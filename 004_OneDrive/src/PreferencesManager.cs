using System;
using System.Collections.Generic;
using System.IO;
using PluginCommon.Utils;

namespace OneDrive
{
    /// <summary>
    /// Settings/preferences associated with the plugin
    /// </summary>
    public class Preferences
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public Preferences()
        {
            // make sure to call SetDefaults
            // so that they are set
            SetDefaults();

            // instantiate list
            // required for list
            PreviousUsers = new List<string>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets all before options to default values
        /// </summary>
        public void SetDefaults()
        {
            // Reset User Info
            UserEmail = "";

            // For uploading
            UploadFolderId = "";
            // Defaults to true, so the upload settings dialog is shown until the user turns it
            // off.
            PromptForSettings = true;

            // Files and Folders
            RootFolderId = "";

            // First Run
            FirstRun = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// List of users that the preferences have been used with
        /// </summary>
        public List<string> PreviousUsers
        {
            // Created on first access, so a deserialized file without this list still yields an
            // empty list rather than null.
            get { return _previousUsers ?? (_previousUsers = new List<string>()); }
            set { _previousUsers = value; }
        }
        private List<string> _previousUsers;

        /// <summary>
        /// Name of the user currently signed in
        /// </summary>
        public string UserEmail { get; set; }

        /// <summary>
        /// True if the current user has logged into this application before, false otherwise
        /// </summary>
        public bool CurrentUserHasLoggedInBefore => PreviousUsers.Contains(RootFolderId);

        /// <summary>
        /// The ID of the folder to save the uploaded files to
        /// </summary>
        public string UploadFolderId { get; set; }

        /// <summary>
        /// True if the user should receive a prompt when uploading which contains certain settings
        /// </summary>
        public bool PromptForSettings { get; set; }

        /// <summary>
        /// The id of the user's OneDrive root folder
        /// </summary>
        public string RootFolderId { get; set; }

        /// <summary>
        /// True if this is the first time the plugin is run
        /// </summary>
        public bool FirstRun { get; set; }

        #endregion
    }

    /// <summary>
    /// Helper class for dealing with reading and writing from preferences
    /// </summary>
    internal static class PreferencesManager
    {
        #region Constants

        /// <summary>
        /// XML file name to save preferences to
        /// </summary>
        private const string XmlFileName = "OneDrivePreferences2.xml";

        #endregion

        #region Static Methods

        /// <summary>
        /// Initialize the preferences manager
        /// </summary>
        public static void Initialize(string preferencesDir)
        {
            // Must be called before Prefs, Write or Reset are used. Until then _prefManager is
            // null.
            _prefManager = new PreferencesManager<Preferences>(Path.Combine(preferencesDir, XmlFileName));
        }

        /// <summary>
        /// Write current user preferences
        ///
        /// Set preferences via the Prefs property
        /// </summary>
        /// <returns>True if preferences are written, false otherwise.</returns>
        public static bool Write()
        {
            return _prefManager.Write();
        }

        /// <summary>
        /// Reset all preferences
        /// </summary>
        public static void Reset()
        {
            // Resets the fields in place, so any code holding Prefs sees the reset. PreviousUsers
            // is not cleared.
            _prefManager.Preferences.SetDefaults();
            _prefManager.Write();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Preferences object associated with this class
        /// </summary>
        public static Preferences Prefs => _prefManager.Preferences;

        #endregion

        #region Members

        private static PreferencesManager<Preferences> _prefManager = null;

        #endregion
    }
}

/*
 * Holds the string constants used across SnagitBA and ExtraSteps: view-visibility keys, property
 * names, feature ids, command-line names, package ids and product codes. Nothing here computes
 * anything; each value matters only as an exact string that other code matches. Examples are the
 * ExtraStepsState argument checked in Program.Main and the product codes that
 * PreviousSnagitDetection passes to the registry and msiexec. Because these are const fields, C#
 * copies their values into each referencing assembly at compile time, so changing one means
 * rebuilding those assemblies too.
 */
namespace SnagitBA
{
    public static class Constants
    {
        /// <summary>
        /// The verbatim literal keeps the single backslash as a separator. The value has no drive
        /// or root, so it names two nested folders relative to whatever base it is joined with.
        /// </summary>
        public const string DEFAULT_INSTALL_DIRECTORY = @"ObsaDex\Snagit 2025";
        /// <summary>
        /// Each visibility key's value spells out its own identifier, so the string seen at run
        /// time matches the name in source.
        /// </summary>
        public const string MainPage_InstallVisible = "MainPage_InstallVisible";
        public const string MainPage_ModifyRepairUninstallVisible = "MainPage_ModifyRepairUninstallVisible";
        public const string MainPage_ProgressVisible = "MainPage_ProgressVisible";
        public const string MainPage_SnagitIsRunningVisible = "MainPage_SnagitIsRunningVisible";
        public const string MainPage_ErrorVisible = "MainPage_ErrorVisible";
        public const string MainPage_FinishedVisible = "MainPage_FinishedVisible";
        public const string Install_InstallPanelVisible = "Install_InstallPanelVisible";
        public const string Install_OptionsPanelVisible = "Install_OptionsPanelVisible";
        public const string ModifyRepairUninstall_MainPageVisible = "ModifyRepairUninstall_MainPageVisible";
        public const string ModifyRepairUninstall_RemovePageVisible = "ModifyRepairUninstall_RemovePageVisible";
        public const string ModifyRepairUninstall_ModifyPageVisible = "ModifyRepairUninstall_ModifyPageVisible";

        /// <summary>
        /// All uppercase, like UPGRADINGPRODUCTCODE, which RunMsiExecUninstall hands to msiexec.
        /// Windows Installer accepts a property from a command line only when its name is
        /// uppercase.
        /// </summary>
        public const string INSTALLDIR = "INSTALLDIR";
        public const string SOLVOFEN_START_NOW = "SOLVOFEN_START_NOW";
        public const string SOLVOFEN_DESKTOP_LINK = "SOLVOFEN_DESKTOP_LINK";
        public const string SOLVOFEN_START_AUTO = "SOLVOFEN_START_AUTO";
        public const string SOLVOFEN_DATA_STORE = "SOLVOFEN_DATA_STORE";
        public const string SOLVOFEN_TUDI_OPTIN = "SOLVOFEN_TUDI_OPTIN";
        public const string SOLVOFEN_ALLOW_FTP = "SOLVOFEN_ALLOW_FTP";
        public const string SOLVOFEN_DISABLE_SQLCE = "SOLVOFEN_DISABLE_SQLCE";
        public const string SOLVOFEN_REPAIR = "SOLVOFEN_REPAIR";

        /// <summary>
        /// The InternalState_ values below are capitalized words, unlike the lowercase ExtraSteps
        /// states further down. For example, InternalState_Install is "Install" and
        /// ExtraStepsInstallState is "install", so they are unequal under an ordinal comparison.
        /// </summary>
        public const string SOLVOFEN_BOOTSTRAPPER_INTERNAL_STATE = "SOLVOFEN_BOOTSTRAPPER_INTERNAL_STATE";
        public const string InternalState_Install = "Install";
        public const string InternalState_Uninstall = "Uninstall";
        public const string InternalState_Modify = "Modify";
        public const string InternalState_Repair = "Repair";
        public const string InternalState_Cancel = "Cancel";

        /// <summary>
        /// As with the other SOLVOFEN_ names, each value equals its identifier.
        /// </summary>
        public const string SOLVOFEN_FEATURE_PRINTER = "SOLVOFEN_FEATURE_PRINTER";
        public const string SOLVOFEN_FEATURE_EXPLORERMENU = "SOLVOFEN_FEATURE_EXPLORERMENU";
        public const string SOLVOFEN_FEATURE_WORDACCESSORY = "SOLVOFEN_FEATURE_WORDACCESSORY";
        public const string SOLVOFEN_FEATURE_EXCELACCESSORY = "SOLVOFEN_FEATURE_EXCELACCESSORY";
        public const string SOLVOFEN_FEATURE_POWERPOINTACCESSORY = "SOLVOFEN_FEATURE_POWERPOINTACCESSORY";
        public const string SOLVOFEN_FEATURE_SCREENCASTACCESSORY = "SOLVOFEN_FEATURE_SCREENCASTACCESSORY";
        public const string SOLVOFEN_FEATURE_CAMTASIASTUDIOACCESSORY = "SOLVOFEN_FEATURE_CAMTASIASTUDIOACCESSORY";
        public const string SOLVOFEN_FEATURE_CAMTASIAONLINEACCESSORY = "SOLVOFEN_FEATURE_CAMTASIAONLINEACCESSORY";
        public const string SOLVOFEN_FEATURE_YOUTUBEACCESSORY = "SOLVOFEN_FEATURE_YOUTUBEACCESSORY";
        public const string SOLVOFEN_FEATURE_GOOGLEDRIVEACCESSORY = "SOLVOFEN_FEATURE_GOOGLEDRIVEACCESSORY";
        public const string SOLVOFEN_FEATURE_DROPBOXACCESSORY = "SOLVOFEN_FEATURE_DROPBOXACCESSORY";
        public const string SOLVOFEN_FEATURE_ONEDRIVEACCESSORY = "SOLVOFEN_FEATURE_ONEDRIVEACCESSORY";
        public const string SOLVOFEN_FEATURE_ONENOTEACCESSORY = "SOLVOFEN_FEATURE_ONENOTEACCESSORY";
        public const string SOLVOFEN_FEATURE_SLACKACCESSORY = "SOLVOFEN_FEATURE_SLACKACCESSORY";
        public const string SOLVOFEN_FEATURE_BOXACCESSORY = "SOLVOFEN_FEATURE_BOXACCESSORY";
        public const string SOLVOFEN_FEATURE_EVERNOTEACCESSORY = "SOLVOFEN_FEATURE_EVERNOTEACCESSORY";
        public const string SOLVOFEN_FEATURE_TWITTERACCESSORY = "SOLVOFEN_FEATURE_TWITTERACCESSORY";
        public const string SOLVOFEN_FEATURE_SHAREPOINTACCESSORY = "SOLVOFEN_FEATURE_SHAREPOINTACCESSORY";
        public const string SOLVOFEN_FEATURE_MICROSOFTTEAMSACCESSORY = "SOLVOFEN_FEATURE_MICROSOFTTEAMSACCESSORY";

        // Feature Id's
        public const string Images = "Images";
        /// <summary>
        /// Most feature ids use their identifier as their value; the entries noted below do not,
        /// and any comparison sees only the value.
        /// </summary>
        public const string SnagIt_Printer_Files = "SnagIt_Printer_Files";
        public const string SnagIt_Printer = "SnagIt_Printer";
        public const string Explorer_Menu_Extension = "Explorer_Menu_Extension";
        public const string Accessory_Word = "Accessory_Word";
        public const string Accessory_Excel = "Accessory_Excel";
        public const string Accessory_PowerPoint = "Accessory_PowerPoint";
        public const string Accessory_Screencast = "Accessory_Screeencast";
        /// <summary>
        /// The value is much shorter than the identifier, so searching source for the identifier's
        /// text will not find where the value is matched.
        /// </summary>
        public const string Accessory_CamtasiaStudio = "Accessory_CS";
        public const string Accessory_CamtasiaOnline = "Accessory_CamtasiaOnline";
        /// <summary>
        /// The value is spelled Youtube while the identifier reads YouTube; an ordinal,
        /// case-sensitive comparison treats those as different strings.
        /// </summary>
        public const string Accessory_YouTube = "Accessory_Youtube";
        public const string Accessory_GoogleDrive = "Accessory_GoogleDrive";
        public const string Accessory_Dropbox = "Accessory_Dropbox";
        public const string Accessory_OneDrive = "Accessory_OneDrive";
        public const string Accessory_OneNote = "Accessory_OneNote";
        public const string Accessory_Slack = "Accessory_Slack";
        public const string Accessory_Box = "Accessory_Box";
        public const string Accessory_Evernote = "Accessory_Evernote";
        public const string Accessory_Twitter = "Accessory_Twitter";
        public const string Accessory_SharePoint = "Accessory_SharePoint";
        public const string Accessory_MicrosoftTeams = "Accessory_MicrosoftTeams";
        /// <summary>
        /// No SOLVOFEN_FEATURE_ name pairs with this id; SOLVOFEN_ALLOW_FTP, in the property block
        /// above, is the only other FTP name here.
        /// </summary>
        public const string Accessory_FTP = "Accessory_FTP";

        // Command line switches
        public const string UPGRADINGPRODUCTCODE = "UPGRADINGPRODUCTCODE";
        /// <summary>
        /// RunMsiExecUninstall writes UPGRADINGPRODUCTCODE into its argument string literally
        /// rather than through the constant above, so renaming that constant would not change what
        /// msiexec receives.
        /// </summary>
        public const string UPGRADE_1 = "UPGRADE_1";

        // Extra Steps commandline
        public const string ExtraStepsState = "ExtraStepsState";

        // Extra Steps internal states
        public const string ExtraStepsInstallState = "install";
        /// <summary>
        /// Program.Main acts only on ExtraStepsInstallState; passing uninstall or repair leaves it
        /// returning 0 without doing anything.
        /// </summary>
        public const string ExtraStepsUninstallState = "uninstall";
        public const string ExtraStepsRepairState = "repair";

        // Cargo package ids
        public const string DotNetPackageId = "NetFx472Redist";
        /// <summary>
        /// Like DotNetPackageId, this names a single package, while the installer ids below come as
        /// a pair.
        /// </summary>
        public const string WebView2PackageId = "WebView2Setup";
        public const string UninstallerToolPackageId = "UninstallerTool";
        /// <summary>
        /// C# does not allow an array as a const, so this field is static readonly: it always
        /// refers to the same array, with the x86 id at index 0 and the x64 id at index 1.
        /// </summary>
        public static readonly string[] SnagitInstallerPackageId = new[] { "SnagitInstallerX86", "SnagitInstallerX64" };

        // Whether to uninstall all previous Snagit major versions (which are identified by their Product codes)
        public const string SOLVOFEN_UNINSTALL_PREVIOUS_MAJORS = "SOLVOFEN_UNINSTALL_PREVIOUS_MAJORS";

        // Whether to force .NET Already Installed
        public const string FORCE_DOTNET_ALREADY_INSTALLED = "FORCE_DOTNET_ALREADY_INSTALLED";

        // Which newer major versions of Snagit should be kept
        public const string SOLVOFEN_NEWER_MAJORS_TO_KEEP = "SOLVOFEN_NEWER_MAJORS_TO_KEEP";

        // Whether the install was triggered by the Snagit Updater
        public const string SOLVOFEN_INSTALLED_BY_UPDATER = "SOLVOFEN_INSTALLED_BY_UPDATER";

        /// <summary>
        /// Like the other SOLVOFEN_ names, the value is the property name itself.
        /// </summary>
        public const string SOLVOFEN_PLUGIN_STATE_CHANGED = "SOLVOFEN_PLUGIN_STATE_CHANGED";

        // Environment variables
        public const string ProgramFiles6432Folder = "ProgramFiles6432Folder";

        // Product codes
        public const string ProductCode = "{A92C0069-C1E4-4BF8-BAEF-AC4F0CCFF1E4}";
        /// <summary>
        /// Each of these fifteen codes also appears in
        /// PreviousSnagitDetection.PreviousSnagitVersions, in the same newest-first order. Each is
        /// used verbatim as a registry subkey name and as the msiexec /X target, so the braces and
        /// hyphens must stay. ProductCode above is absent from that list and is never removed
        /// there; it is only passed as UPGRADINGPRODUCTCODE.
        /// </summary>
        public const string ProductCode25_4_4 = "{341C8779-0F62-4C47-8659-E5444770C838}";
        public const string ProductCode25_4_3 = "{71311B36-053A-4E0E-8335-2A3660DABC58}";
        public const string ProductCode25_4_2 = "{38F33E97-3BD0-4DA9-B924-213D9DB458C8}";
        public const string ProductCode25_4_1 = "{BF258D79-6B24-423F-A956-9B90D3CB46F8}";
        public const string ProductCode25_4_0 = "{A935DE98-BE85-421B-9942-BCF3E71D5C56}";

        /// <summary>
        /// The grouping here is cosmetic. Order in the PreviousSnagitVersions array, not in this
        /// file, decides the order in which msiexec runs.
        /// </summary>
        public const string ProductCode25_3_2 = "{AB061880-F07E-4DE5-9E29-21F7C4901945}";
        public const string ProductCode25_3_1 = "{F27E441D-468D-4DE3-A131-D6C89CCFF4B0}";
        public const string ProductCode25_3_0 = "{F9C1721E-CC44-40D8-A112-2DDC01AA5C9B}";

        public const string ProductCode25_2_2 = "{4A1E8F10-E088-446F-9823-C4A7F2F1A9DC}";
        public const string ProductCode25_2_1 = "{8C864395-D48B-41E3-8C8D-23B74D5E3407}";
        public const string ProductCode25_2_0 = "{7BC61B60-6C19-4DA0-A32F-9CEC7F4AFC98}";

        public const string ProductCode25_1_1 = "{440981BD-9D1F-43E9-991F-6CED8563BCF2}";
        public const string ProductCode25_1_0 = "{BE105CC1-CFF1-4630-9E0B-63D8F8216AE9}";

        /// <summary>
        /// The last two codes are also the last entries in the removal array, so they are handled
        /// after every newer code has been tried.
        /// </summary>
        public const string ProductCode25_0_1 = "{FA571977-3E30-4098-AB91-AEE8BAFA0012}";
        public const string ProductCode25_0_0 = "{DE7BE503-D5D8-40A5-966C-32CFC89C1058}";
    }
}

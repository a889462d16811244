/*
 * Progress window for uploads with an item counter and a cancel button, mirroring its percentage
 * on the Windows taskbar where that is supported. On load it captures the native handle and
 * removes the system-menu style. Until the window has loaded, the handle is zero, and that zero
 * handle is what ReportProgress passes to the taskbar. Taskbar COM errors are swallowed, so the
 * window keeps working without taskbar progress.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Microsoft.WindowsAPICodePack.Taskbar;

namespace OneDrive.Windows
{
    /// <summary>
    /// Interaction logic for ProgressBar.xaml
    /// </summary>
    public partial class ProgressBar : Window
    {
        #region Win32 Imports

        /// <summary>
        /// Only this import records the last Win32 error; the setter's result and error are not
        /// checked.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        #endregion

        #region Constructors

        /// <summary>
        /// totalItems is fixed for the window's lifetime and is the denominator shown by
        /// UpdateCountLabel.
        /// </summary>
        public ProgressBar(int totalItems)
        {
            InitializeComponent();
            _totalItems = totalItems;
        }

        #endregion

        #region Public Event Registrations

        /// <summary>
        /// Event to abstract Cancel button's Click event
        /// </summary>
        public event RoutedEventHandler Cancel
        {
            // Handlers attach straight to the button, so subscribers receive the button's own
            // Click arguments.
            add { CancelButton.Click += value; }
            remove { CancelButton.Click -= value; }
        }

        #endregion

        #region Event Handlers

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The native handle exists only once the window has a source, which is why it is read
            // in Loaded rather than in the constructor; the next step then clears the WS_SYSMENU
            // bit from the current style.
            _handle = new WindowInteropHelper(this).Handle;

            // Hide close & maximize buttons
            SetWindowLong(_handle, GWL_STYLE, GetWindowLong(_handle, GWL_STYLE) & ~WS_SYSMENU);

            // Put progress bar in shell taskbar
            if (TaskbarManager.IsPlatformSupported)
            {
                // Taskbar failures are ignored so that they never stop the progress dialog from
                // showing.
                try
                {
                    TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.Normal, _handle);
                }
                catch (COMException)
                {

                }
            }
        }

        #endregion

        #region Public Access Methods

        /// <summary>
        /// Update progress with specified percentage
        /// </summary>
        public void ReportProgress(int progress)
        {
            ProgressBarControl.Value = progress;
            if (TaskbarManager.IsPlatformSupported)
            {
                try
                {
                    // The maximum is fixed at 100, so callers pass a percentage from 0 to 100.
                    TaskbarManager.Instance.SetProgressValue(progress, 100, _handle);
                }
                catch (COMException)
                {

                }
            }
        }

        /// <summary>
        /// Update item number label
        /// </summary>
        /// <param name="itemNumber">Item number to update label text</param>
        public void UpdateCountLabel(int itemNumber)
        {
            // For example, item 3 of 10 shows "3/10".
            CountLabel.Text = $"{itemNumber}/{_totalItems}";
        }

        #endregion

        #region Members

        private readonly int _totalItems;

        private IntPtr _handle;

        /// <summary>
        /// Win32 GetWindowLong index of the window style value.
        /// </summary>
        private const int GWL_STYLE = -16;

        /// <summary>
        /// Win32 style bit for the title-bar system menu; clearing it also removes the close
        /// button.
        /// </summary>
        private const int WS_SYSMENU = 0x80000;

        #endregion
    }
}

// Stands in for the Windows API Code Pack's TaskbarManager: hands the progress on to WPF's own
// taskbar progress (TaskbarItemInfo) of the window behind the handle.
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Shell;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    /// <summary>
    /// The names match WPF's TaskbarItemProgressState.
    /// </summary>
    public enum TaskbarProgressBarState
    {
        Normal
    }

    public sealed class TaskbarManager
    {
        private TaskbarManager()
        {
        }

        /// <summary>
        /// Taskbar progress came with Windows 7.
        /// </summary>
        public static bool IsPlatformSupported => OperatingSystem.IsWindowsVersionAtLeast(6, 1);

        public static TaskbarManager Instance { get; } = new TaskbarManager();

        public void SetProgressState(TaskbarProgressBarState state, IntPtr windowHandle)
        {
            var taskbarItemInfo = GetTaskbarItemInfo(windowHandle);
            if (taskbarItemInfo != null)
            {
                taskbarItemInfo.ProgressState = Enum.Parse<TaskbarItemProgressState>(state.ToString());
            }
        }

        public void SetProgressValue(int currentValue, int maximumValue, IntPtr windowHandle)
        {
            var taskbarItemInfo = GetTaskbarItemInfo(windowHandle);
            if (taskbarItemInfo != null)
            {
                taskbarItemInfo.ProgressValue = (double)currentValue / maximumValue;
            }
        }

        /// <summary>
        /// Null for a handle that is not a WPF window of this process, such as one not made yet.
        /// </summary>
        private static TaskbarItemInfo GetTaskbarItemInfo(IntPtr windowHandle)
        {
            if (windowHandle == IntPtr.Zero || !(HwndSource.FromHwnd(windowHandle)?.RootVisual is Window window))
            {
                return null;
            }
            return window.TaskbarItemInfo ?? (window.TaskbarItemInfo = new TaskbarItemInfo());
        }
    }
}

using System.Windows;
using System.Windows.Interop;

namespace PluginCommon.UI
{
    public enum PluginDialogResult
    {
        OK,
        Cancel
    }

    /// <summary>
    /// Shows dialog content in a modal window owned by a window of the host.
    /// </summary>
    public static class PluginDialog
    {
        /// <summary>
        /// The window's title is the WindowTitle of the content's view model. The result is OK only
        /// when the content closes the window with DialogResult true.
        /// </summary>
        public static PluginDialogResult ShowPluginDialog(FrameworkElement content, nint parentHwnd)
        {
            var window = new Window
            {
                Content = content,
                DataContext = content.DataContext,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            window.SetBinding(Window.TitleProperty, "WindowTitle");
            new WindowInteropHelper(window).Owner = parentHwnd;
            return window.ShowDialog() == true ? PluginDialogResult.OK : PluginDialogResult.Cancel;
        }
    }
}

using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using PluginCommon.DataTypes;

namespace PluginCommon.UI
{
    /// <summary>
    /// A message box owned by a window of the host.
    /// </summary>
    public static class PluginMessageBoxWrapper
    {
        /// <summary>
        /// Shows the message under its header (none when null) and waits until the button closes it.
        /// </summary>
        public static void ShowModal(nint parentHwnd, string title, string header, string message, MessageBoxImageType imageType, string buttonText)
        {
            // Any value other than Error shows the exclamation icon.
            var icon = imageType == MessageBoxImageType.Error ? SystemIcons.Error : SystemIcons.Exclamation;
            // MaxWidth with wrapping text makes long messages wrap into more lines instead of
            // widening the window, which sizes to its content.
            var text = new StackPanel { MaxWidth = 360 };
            if (header != null)
            {
                text.Children.Add(new TextBlock { Text = header, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 6) });
            }
            text.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
            // IsCancel makes a click close the modal window, and IsDefault lets Enter click the
            // button. Together, Enter, Escape and the button all close the box.
            var button = new Button { Content = buttonText, IsDefault = true, IsCancel = true, Padding = new Thickness(12, 2, 12, 2), HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            var panel = new DockPanel { Margin = new Thickness(12) };
            // The button is docked to the bottom and added first, so it spans the full width. The
            // image docks left by default, and the text, added last, fills the rest.
            DockPanel.SetDock(button, Dock.Bottom);
            panel.Children.Add(button);
            panel.Children.Add(new System.Windows.Controls.Image
            {
                Source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()),
                Width = 32,
                Height = 32,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(0, 0, 12, 0)
            });
            panel.Children.Add(text);

            var window = new Window
            {
                Title = title,
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            // The owner is set from the native handle so the box stays over the host window, and
            // CenterOwner centres it there. ShowDialog blocks until the box closes.
            new WindowInteropHelper(window).Owner = parentHwnd;
            window.ShowDialog();
        }
    }
}

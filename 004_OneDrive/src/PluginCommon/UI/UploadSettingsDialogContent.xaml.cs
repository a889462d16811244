using System.Windows;
using System.Windows.Controls;

namespace PluginCommon.UI
{
    /// <summary>
    /// Interaction logic for UploadSettingsDialogContent.xaml
    /// </summary>
    public partial class UploadSettingsDialogContent : UserControl
    {
        public UploadSettingsDialogContent(UploadSettingsVm viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            // Setting DialogResult closes the window PluginDialog shows this content in.
            viewModel.CloseRequested += result => Window.GetWindow(this).DialogResult = result == PluginDialogResult.OK;
        }
    }
}

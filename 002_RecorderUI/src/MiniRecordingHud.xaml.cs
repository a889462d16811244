using System.Windows.Controls;

namespace RecorderUI;

/// <summary>
/// Interaction logic for MiniRecordingHud.xaml
/// </summary>
public partial class MiniRecordingHud : UserControl
{
    /// <summary>
    /// Compact HUD variant; its layout and bindings are in the markup.
    /// </summary>
    public MiniRecordingHud()
    {
        InitializeComponent();
    }
}

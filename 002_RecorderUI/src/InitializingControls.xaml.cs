using System.Windows;
using System.Windows.Controls;

namespace RecorderUI;

/// <summary>
/// Interaction logic for InitializingControls.xaml
/// </summary>
public partial class InitializingControls : UserControl
{
    /// <summary>
    /// Startup status overlay; its layout and bindings are in the markup.
    /// </summary>
    public InitializingControls()
    {
        InitializeComponent();
    }
}

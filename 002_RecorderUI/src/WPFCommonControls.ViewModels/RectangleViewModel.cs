using System.Windows;
using WPFCommonViewModel.ViewModel;

namespace WPFCommonControls.ViewModels;

/// <summary>
/// A rectangle, in points, that views bind to and that notifies when it changes.
/// </summary>
public class RectangleViewModel : ViewModelBase
{
    private Rect _rect;

    public Rect Rect { get => _rect; set => SetProperty(ref _rect, value); }
}

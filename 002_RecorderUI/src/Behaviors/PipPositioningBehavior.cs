using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;

namespace RecorderUI.Behaviors;

/// <summary>
/// Moves and sizes the preview window to its placement inside the selection. ResizeCompleted is
/// raised once the window has taken the new size.
/// </summary>
public class PipPositioningBehavior : Behavior<Window>
{
    public static readonly DependencyProperty PlacementProperty = DependencyProperty.Register(
        nameof(Placement), typeof(PipPlacement), typeof(PipPositioningBehavior), new PropertyMetadata(PipPlacement.Hidden));

    public event EventHandler ResizeCompleted;

    public PipPlacement Placement
    {
        get => (PipPlacement)GetValue(PlacementProperty);
        set => SetValue(PlacementProperty, value);
    }

    public Rect Selection { get; set; }

    /// <summary>
    /// Share of the selection the preview may take on each axis.
    /// </summary>
    public double PipScale { get; set; } = 0.25;

    public Size AspectRatio { get; set; }

    /// <summary>
    /// True from ApplyPlacement until the window has its new size.
    /// </summary>
    public bool Resizing { get; private set; }

    public void ApplyPlacement()
    {
        if (AssociatedObject == null)
        {
            return;
        }

        var position = PositionHelper.GetPosition(Selection, Placement, PipScale, AspectRatio);
        var sizeChanges = position.Width != AssociatedObject.Width || position.Height != AssociatedObject.Height;

        Resizing = sizeChanges;
        AssociatedObject.Left = position.Left;
        AssociatedObject.Top = position.Top;
        AssociatedObject.Width = position.Width;
        AssociatedObject.Height = position.Height;

        // An unchanged size raises no SizeChanged, so the resize is complete already.
        if (!sizeChanges)
        {
            ResizeCompleted?.Invoke(this, EventArgs.Empty);
        }
    }

    protected override void OnAttached()
    {
        AssociatedObject.SizeChanged += OnSizeChanged;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.SizeChanged -= OnSizeChanged;
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        if (Resizing)
        {
            Resizing = false;
            ResizeCompleted?.Invoke(this, EventArgs.Empty);
        }
    }
}

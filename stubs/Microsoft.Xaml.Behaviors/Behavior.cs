// Stands in for Behavior and Behavior<T> of the Microsoft.Xaml.Behaviors.Wpf package: a piece of
// behaviour attached to one element through Interaction.GetBehaviors.
using System.Windows;

namespace Microsoft.Xaml.Behaviors;

public abstract class Behavior : DependencyObject
{
    internal abstract void Attach(DependencyObject associatedObject);

    internal abstract void Detach();
}

public abstract class Behavior<T> : Behavior where T : DependencyObject
{
    protected T AssociatedObject { get; private set; }

    /// <summary>
    /// Called once AssociatedObject is set.
    /// </summary>
    protected virtual void OnAttached()
    {
    }

    /// <summary>
    /// Called while AssociatedObject is still set, just before it is cleared.
    /// </summary>
    protected virtual void OnDetaching()
    {
    }

    internal override void Attach(DependencyObject associatedObject)
    {
        AssociatedObject = (T)associatedObject;
        OnAttached();
    }

    internal override void Detach()
    {
        OnDetaching();
        AssociatedObject = null;
    }
}

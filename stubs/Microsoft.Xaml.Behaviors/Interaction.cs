// Stands in for Interaction and BehaviorCollection of the Microsoft.Xaml.Behaviors.Wpf package: each
// element keeps one collection, and a behavior added to it is attached to that element.
using System.Collections.ObjectModel;
using System.Windows;

namespace Microsoft.Xaml.Behaviors;

public static class Interaction
{
    private static readonly DependencyProperty BehaviorsProperty =
        DependencyProperty.RegisterAttached("Behaviors", typeof(BehaviorCollection), typeof(Interaction));

    public static BehaviorCollection GetBehaviors(DependencyObject obj)
    {
        if (obj.GetValue(BehaviorsProperty) is not BehaviorCollection behaviors)
        {
            behaviors = new BehaviorCollection(obj);
            obj.SetValue(BehaviorsProperty, behaviors);
        }

        return behaviors;
    }
}

public class BehaviorCollection : Collection<Behavior>
{
    private readonly DependencyObject _owner;

    internal BehaviorCollection(DependencyObject owner)
    {
        _owner = owner;
    }

    protected override void InsertItem(int index, Behavior item)
    {
        base.InsertItem(index, item);
        item.Attach(_owner);
    }

    protected override void RemoveItem(int index)
    {
        this[index].Detach();
        base.RemoveItem(index);
    }
}

// Part of the stand-in for ReactiveUI.WPF / ReactiveUI.Events.WPF (which the registry does not serve).
using System.Reactive.Linq;
using System.Windows.Input;

namespace System.Windows.Controls;

/// <summary><c>Events()</c> extension methods exposing WPF events as observables.</summary>
public static class EventsMixin
{
    /// <summary>Gets the observable events of a <see cref="UIElement"/>.</summary>
    public static UIElementEvents Events(this UIElement item) => new(item);

    /// <summary>Gets the observable events of a <see cref="MenuItem"/>.</summary>
    public static MenuItemEvents Events(this MenuItem item) => new(item);

    /// <summary>Gets the observable events of a <see cref="Button"/>.</summary>
    public static ButtonEvents Events(this Button item) => new(item);

    /// <summary>Gets the observable events of a <see cref="ComboBox"/>.</summary>
    public static ComboBoxEvents Events(this ComboBox item) => new(item);

    /// <summary>A routed event as an observable: subscribing attaches a handler, disposing detaches it.</summary>
    internal static IObservable<RoutedEventArgs> FromRoutedEvent(Action<RoutedEventHandler> add, Action<RoutedEventHandler> remove) =>
        Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(h => (_, e) => h(e), add, remove);
}

/// <summary>Observable events of a <see cref="UIElement"/>. Subscribing attaches a handler; disposing detaches it.</summary>
public class UIElementEvents(UIElement item)
{
    /// <summary>The <see cref="UIElement.MouseMove"/> event.</summary>
    public IObservable<MouseEventArgs> MouseMove =>
        Observable.FromEvent<MouseEventHandler, MouseEventArgs>(
            h => (_, e) => h(e), h => item.MouseMove += h, h => item.MouseMove -= h);

    /// <summary>The <see cref="UIElement.MouseDown"/> event.</summary>
    public IObservable<MouseButtonEventArgs> MouseDown =>
        Observable.FromEvent<MouseButtonEventHandler, MouseButtonEventArgs>(
            h => (_, e) => h(e), h => item.MouseDown += h, h => item.MouseDown -= h);
}

/// <summary>Observable events of a <see cref="MenuItem"/>.</summary>
public class MenuItemEvents(MenuItem item) : UIElementEvents(item)
{
    /// <summary>The <see cref="MenuItem.Click"/> event.</summary>
    public IObservable<RoutedEventArgs> Click => EventsMixin.FromRoutedEvent(h => item.Click += h, h => item.Click -= h);

    /// <summary>The <see cref="MenuItem.Checked"/> event.</summary>
    public IObservable<RoutedEventArgs> Checked => EventsMixin.FromRoutedEvent(h => item.Checked += h, h => item.Checked -= h);

    /// <summary>The <see cref="MenuItem.Unchecked"/> event.</summary>
    public IObservable<RoutedEventArgs> Unchecked => EventsMixin.FromRoutedEvent(h => item.Unchecked += h, h => item.Unchecked -= h);
}

/// <summary>Observable events of a <see cref="Button"/>.</summary>
public class ButtonEvents(Button item) : UIElementEvents(item)
{
    /// <summary>The <see cref="Primitives.ButtonBase.Click"/> event.</summary>
    public IObservable<RoutedEventArgs> Click => EventsMixin.FromRoutedEvent(h => item.Click += h, h => item.Click -= h);
}

/// <summary>Observable events of a <see cref="ComboBox"/>.</summary>
public class ComboBoxEvents(ComboBox item) : UIElementEvents(item)
{
    /// <summary>The <see cref="Primitives.Selector.SelectionChanged"/> event.</summary>
    public IObservable<SelectionChangedEventArgs> SelectionChanged =>
        Observable.FromEvent<SelectionChangedEventHandler, SelectionChangedEventArgs>(
            h => (_, e) => h(e), h => item.SelectionChanged += h, h => item.SelectionChanged -= h);
}

// Part of the stand-in for ReactiveUI.WPF / ReactiveUI.Events.WPF (which the registry does not serve).
using System;
using System.Reactive.Linq;
using System.Windows;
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
}

/// <summary>Observable events of a <see cref="UIElement"/>. Subscribing attaches a handler; disposing detaches it.</summary>
public class UIElementEvents
{
    private readonly UIElement _item;

    /// <summary>Creates the wrapper for <paramref name="item"/>.</summary>
    public UIElementEvents(UIElement item) => _item = item;

    /// <summary>The <see cref="UIElement.MouseMove"/> event.</summary>
    public IObservable<MouseEventArgs> MouseMove =>
        Observable.FromEvent<MouseEventHandler, MouseEventArgs>(
            h => (_, e) => h(e), h => _item.MouseMove += h, h => _item.MouseMove -= h);

    /// <summary>The <see cref="UIElement.MouseDown"/> event.</summary>
    public IObservable<MouseButtonEventArgs> MouseDown =>
        Observable.FromEvent<MouseButtonEventHandler, MouseButtonEventArgs>(
            h => (_, e) => h(e), h => _item.MouseDown += h, h => _item.MouseDown -= h);
}

/// <summary>Observable events of a <see cref="MenuItem"/>.</summary>
public class MenuItemEvents : UIElementEvents
{
    private readonly MenuItem _item;

    /// <summary>Creates the wrapper for <paramref name="item"/>.</summary>
    public MenuItemEvents(MenuItem item) : base(item) => _item = item;

    /// <summary>The <see cref="MenuItem.Click"/> event.</summary>
    public IObservable<RoutedEventArgs> Click =>
        Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
            h => (_, e) => h(e), h => _item.Click += h, h => _item.Click -= h);

    /// <summary>The <see cref="MenuItem.Checked"/> event.</summary>
    public IObservable<RoutedEventArgs> Checked =>
        Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
            h => (_, e) => h(e), h => _item.Checked += h, h => _item.Checked -= h);

    /// <summary>The <see cref="MenuItem.Unchecked"/> event.</summary>
    public IObservable<RoutedEventArgs> Unchecked =>
        Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
            h => (_, e) => h(e), h => _item.Unchecked += h, h => _item.Unchecked -= h);
}

/// <summary>Observable events of a <see cref="Button"/>.</summary>
public class ButtonEvents : UIElementEvents
{
    private readonly Button _item;

    /// <summary>Creates the wrapper for <paramref name="item"/>.</summary>
    public ButtonEvents(Button item) : base(item) => _item = item;

    /// <summary>The <see cref="Primitives.ButtonBase.Click"/> event.</summary>
    public IObservable<RoutedEventArgs> Click =>
        Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
            h => (_, e) => h(e), h => _item.Click += h, h => _item.Click -= h);
}

/// <summary>Observable events of a <see cref="ComboBox"/>.</summary>
public class ComboBoxEvents : UIElementEvents
{
    private readonly ComboBox _item;

    /// <summary>Creates the wrapper for <paramref name="item"/>.</summary>
    public ComboBoxEvents(ComboBox item) : base(item) => _item = item;

    /// <summary>The <see cref="Primitives.Selector.SelectionChanged"/> event.</summary>
    public IObservable<SelectionChangedEventArgs> SelectionChanged =>
        Observable.FromEvent<SelectionChangedEventHandler, SelectionChangedEventArgs>(
            h => (_, e) => h(e), h => _item.SelectionChanged += h, h => _item.SelectionChanged -= h);
}

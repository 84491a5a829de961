// Part of the stand-in for ReactiveUI.WPF / ReactiveUI.Events.WPF (which the registry does not serve).
using System;
using System.Reactive.Linq;
using System.Windows;

namespace ReactiveUI;

/// <summary>Activates <see cref="FrameworkElement"/> views on Loaded and deactivates them on Unloaded.</summary>
public class ActivationForViewFetcher : IActivationForViewFetcher
{
    /// <inheritdoc/>
    public int GetAffinityForView(Type view) =>
        typeof(FrameworkElement).IsAssignableFrom(view) ? 10 : 0;

    /// <inheritdoc/>
    public IObservable<bool> GetActivationForView(IActivatableView view)
    {
        var element = (FrameworkElement)view;
        var loaded = Observable.FromEvent<RoutedEventHandler, bool>(
            h => (_, _) => h(true),
            h => element.Loaded += h,
            h => element.Loaded -= h);
        var unloaded = Observable.FromEvent<RoutedEventHandler, bool>(
            h => (_, _) => h(false),
            h => element.Unloaded += h,
            h => element.Unloaded -= h);

        return loaded.Merge(unloaded).DistinctUntilChanged();
    }
}

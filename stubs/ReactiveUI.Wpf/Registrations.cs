// Part of the stand-in for ReactiveUI.WPF / ReactiveUI.Events.WPF (which the registry does not serve).
using System;

namespace ReactiveUI.Wpf;

/// <summary>
/// Found by name ("ReactiveUI.Wpf.Registrations, ReactiveUI.Wpf") during ReactiveUI's initialisation.
/// Registers only the WPF activation fetcher; nothing here touches a Dispatcher.
/// </summary>
public class Registrations : IWantsToRegisterStuff
{
    /// <inheritdoc/>
    public void Register(Action<Func<object>, Type> registerFunction)
    {
        registerFunction(() => new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));
    }
}

/*
 * Registers a window and its view model as singletons in the host container, and lets Splat
 * resolve the view model through that same container.
 */
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;
using System;

namespace Ixvanex.Replayer
{
    internal static class ReactiveInjectionExtensions
    {
        /// <summary>
        /// App sets this after the host is built; the Splat lambda reads it only when it is
        /// invoked.
        /// </summary>
        public static IServiceProvider Provider = null!;

        public static IServiceCollection AddViewModel<TView, TViewModel>(this IServiceCollection serviceCollection) where TView : ReactiveWindow<TViewModel> where TViewModel : ReactiveObject
        {
            serviceCollection.AddSingleton<TView>();
            serviceCollection.AddSingleton<TViewModel>();
            /* let Splat know of services */
            Splat.Locator.CurrentMutable.Register(() => Provider.GetRequiredService<TViewModel>(), typeof(TViewModel));
            return serviceCollection;
        }
    }
}

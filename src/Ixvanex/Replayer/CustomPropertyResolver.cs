/*
 * Supplies ReactiveUI's property observation for WPF elements. App registers it with Splat. It
 * claims members that are non-public instance fields declared on a FrameworkElement type. For
 * those it emits one change at once on the element's dispatcher and then stays silent.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

using ReactiveUI;

using Splat;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Windows.Threading;

namespace Ixvanex.Replayer
{
    public class CustomPropertyResolver : ICreatesObservableForProperty, IEnableLogger
    {
        public int GetAffinityForObject(Type type, string propertyName, bool beforeChanged = false)
        {
            if (!typeof(FrameworkElement).IsAssignableFrom(type))
            {
                return 0;
            }

            // DeclaredOnly limits the lookup to fields declared on that exact type, so a field
            // inherited from a base class gives affinity 0.
            var dp = type
                      .GetTypeInfo()
                      .GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                      .FirstOrDefault(x => x.Name == propertyName);

            return dp is not null ? 2 : 0;
        }

        public IObservable<IObservedChange<object, object>> GetNotificationForProperty(object sender, System.Linq.Expressions.Expression expression, string propertyName, bool beforeChanged = false, bool suppressWarnings = false)
        {
            var never = Observable.Never<IObservedChange<object, object>>();

            var f = (FrameworkElement)sender;
            var scheduler = new DispatcherScheduler(f.Dispatcher);
            // The change carries a null value, and concatenating Never keeps the stream open
            // without further changes.
            return Observable.Return(new ObservedChange<object, object>(sender, expression, null!), scheduler).Concat(never);
        }
    }
}

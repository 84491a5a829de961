using System;
using System.IO;
using System.Reactive.Linq;
using Ixvanex.Replayer;

namespace Replayer.Tests
{
    /// <summary>
    /// The view model with stubs/sample.dfxr open, as the start-up argument opens it.
    /// </summary>
    internal static class Sample
    {
        public static readonly string Path = System.IO.Path.Combine(AppContext.BaseDirectory, "sample.dfxr");

        public static MainVM Open()
        {
            var vm = new MainVM();
            vm.OpenReplay(Path);
            return vm;
        }

        /// <summary>
        /// The value an observable of the view model holds now.
        /// </summary>
        public static T Now<T>(this IObservable<T> observable) => observable.FirstAsync().Wait();
    }
}

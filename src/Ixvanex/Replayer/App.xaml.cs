using A;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

using ReactiveUI;
using Splat;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Ixvanex.Replayer
{
    /// <summary>
    /// Logique d'interaction pour App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// DelegateAndShutdown finds the running window by this exact title, so the main window has
        /// to keep the same title for a second launch to reach it.
        /// </summary>
        public const string WINDOW_HANDLE = "Ixvanex Replayer";

        /* Guid unique, à générer si nécessaire */
        private const string MUTEX_GUID = "{521ab30b-3973-4e7f-8774-75a6d4075917}";

        private readonly Mutex _mutex;
        private IHost _host = null!;

        /* Permet d'injecter les dépendances */
        [SuppressMessage("CodeQuality", "IDE0051:Supprimer les membres privés non utilisés", Justification = "Modeste")]
        private ILogger<App> Logger => _host.Services.GetRequiredService<ILogger<App>>();

        public App()
        {
            // Ownership is requested at creation, and only the process that creates the named
            // mutex gets it. The zero-timeout WaitOne in Application_Startup therefore succeeds
            // for the first instance and fails at once for any later one.
            _mutex = new Mutex(true, MUTEX_GUID);
            Startup += Application_Startup;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            /* Une seule application doit fonctionner à la fois */
            if (_mutex.WaitOne(TimeSpan.Zero, true))
            {
                /* Main thread */
                Start(e.Args);
            }
            else
            {
                /* On envoi le log à l'application si il y en a un */
                DelegateAndShutdown(e.Args);
            }
        }

        /// <summary>
        /// This runs in a second instance, which never builds the host. It only hands over its
        /// arguments and exits.
        /// </summary>
        private static void DelegateAndShutdown(string[] args)
        {
            /* On essaye d'avoir le handle de la fenêtre */
            var handle = NativeMethods.FindWindow(null, WINDOW_HANDLE);
            NativeMethods.SetForegroundWindow(handle);
            // With no file argument, a second launch only brings the existing window forward.
            if (args.Length == 0)
            {
                Current.Shutdown();
            }
            else
            {
                var arg = args[0];
                // The path travels as the copy-data payload, in UTF-16. cbData is its size in bytes
                // with the terminating null, e.g. 24 for an 11-character path.
                var cds = new NativeMethods.COPYDATASTRUCT
                {
                    dwData = new IntPtr(3),
                    cbData = (arg.Length + 1) * sizeof(char),
                    lpData = arg
                };

                // SendMessage returns only after the running window has handled the message, so
                // shutting down right after does not drop the path.
                NativeMethods.SendMessage(handle, NativeMethods.WM_COPYDATA, IntPtr.Zero, ref cds);

                Current.Shutdown();
            }
        }

        private void Start(string[] args)
        {
            // Exit is hooked only in the owning instance, because only it has a host to stop and a
            // mutex to release.
            Exit += OnExit;

            /* Capture les erreurs pour les afficher dans la console */
            AppDomain.CurrentDomain.UnhandledException += (s, ex) => OnUnhandledException((Exception)ex.ExceptionObject, "AppDomain.CurrentDomain.UnhandledException");
            TaskScheduler.UnobservedTaskException += (s, ex) => OnUnhandledException(ex.Exception, "TaskScheduler.UnobservedTaskException");

            /* Création de l'host et le démarre pour faire fonctionner l'injection de dépendances */
            var hostBuilder = new HostBuilder()
                .ConfigureServices(ConfigureServices)
                .ConfigureLogging(ConfigureLogger);

            /* Build */
            _host = hostBuilder.Build();
            // This must be set before anything resolves a view model through Splat. The factories
            // registered in AddViewModel read Provider only when they are called.
            ReactiveInjectionExtensions.Provider = _host.Services;

            /* Start */
            _host.StartAsync().GetAwaiter().GetResult();

            // Logger resolves from _host on every access, so it is usable only after Build.
            Logger.LogInformation($"Lancement v{Assembly.GetExecutingAssembly().GetName().Version}");

            if (args.Length != 0)
            {
                // MainVM is a singleton, so the replay opened here is the one the window shows.
                _host.Services.GetRequiredService<MainVM>().OpenReplay(args[0]);
            }

            _host.Services.GetRequiredService<MainWindow>().Show();
        }

        private void OnExit(object sender, ExitEventArgs e)
        {
            // Exit handlers cannot be awaited, so the host is stopped synchronously.
            _host.StopAsync().GetAwaiter().GetResult();

            Logger.LogInformation($"Arrêt v{Assembly.GetExecutingAssembly().GetName().Version}");

            /* Libère le mutex */
            _mutex.ReleaseMutex();
        }

        private void OnUnhandledException(Exception ex, string source)
        {
            Logger.LogError(ex, $"Exception from {source}");
        }

        private void ConfigureLogger(ILoggingBuilder loggingBuilder)
        {
            loggingBuilder.AddDebug();
            // A file logger is registered twice: once with its defaults, and once with the options
            // below.
            loggingBuilder.AddFileLogger();
            loggingBuilder.AddFileLogger(option =>
            {
                option.RetainedFileCountLimit = 7;
                // The folder sits next to the assembly rather than the working directory, so a
                // launch with a file argument from elsewhere logs to the same place.
                option.LogDirectory = Path.Combine(Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName, "LogReplayer");
                option.FileNamePrefix = "log-replayer-";
            });
            loggingBuilder.SetMinimumLevel(LogLevel.Information);
        }

        private void ConfigureServices(IServiceCollection services)
        {
            /* Cette ligne permet de remplacer le resolve par défaut par le notre afin d'être compatible avec les DataContext */
            Locator.CurrentMutable.Register(() => new CustomPropertyResolver(), typeof(ICreatesObservableForProperty));

            // The window and its view model are container singletons, so every resolution shares
            // one instance.
            services.AddViewModel<MainWindow, MainVM>();
        }
    }
}

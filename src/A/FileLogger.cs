using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace A
{
    /// <summary>
    /// Where a file logger writes and how many of its files it keeps.
    /// </summary>
    public class FileLoggerOptions
    {
        /// <summary>
        /// The folder of the log files. It is created on the first entry if missing.
        /// </summary>
        public string LogDirectory { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Logs");

        /// <summary>
        /// Each file is named {FileNamePrefix}{yyyyMMdd}.log, e.g. log-20250131.log.
        /// </summary>
        public string FileNamePrefix { get; set; } = "log-";

        /// <summary>
        /// How many files of the prefix stay in the folder. The file being written is always kept.
        /// </summary>
        public int RetainedFileCountLimit { get; set; } = 7;
    }

    /// <summary>
    /// Registration of the file logger.
    /// </summary>
    public static class FileLoggerExtensions
    {
        /// <summary>
        /// Adds a file logger with the default options.
        /// </summary>
        public static ILoggingBuilder AddFileLogger(this ILoggingBuilder builder)
        {
            return builder.AddFileLogger(_ => { });
        }

        /// <summary>
        /// Adds a file logger with the options set by <paramref name="configure"/>. Every call adds
        /// its own provider, so two calls write two sets of files.
        /// </summary>
        public static ILoggingBuilder AddFileLogger(this ILoggingBuilder builder, Action<FileLoggerOptions> configure)
        {
            var options = new FileLoggerOptions();
            configure(options);
            builder.Services.AddSingleton<ILoggerProvider>(new FileLoggerProvider(options));
            return builder;
        }
    }

    /// <summary>
    /// Appends the entries of all its loggers to one file a day, and removes the oldest files of
    /// its prefix when it starts a new one.
    /// </summary>
    internal sealed class FileLoggerProvider : ILoggerProvider
    {
        private readonly FileLoggerOptions _options;
        private readonly Regex _fileNamePattern;
        private readonly object _lock = new();
        private string? _currentPath;

        public FileLoggerProvider(FileLoggerOptions options)
        {
            _options = options;
            // Only names made by this provider count, so "log-" does not match "log-replayer-...".
            _fileNamePattern = new Regex("^" + Regex.Escape(options.FileNamePrefix) + @"\d{8}\.log$");
        }

        public ILogger CreateLogger(string categoryName)
        {
            return new FileLogger(this, categoryName);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Writes the text to the file of the given day.
        /// </summary>
        public void Write(DateTime time, string text)
        {
            var path = Path.Combine(_options.LogDirectory, _options.FileNamePrefix + time.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".log");
            lock (_lock)
            {
                Directory.CreateDirectory(_options.LogDirectory);
                File.AppendAllText(path, text + Environment.NewLine);
                if (path != _currentPath)
                {
                    _currentPath = path;
                    DeleteOldFiles(path);
                }
            }
        }

        /// <summary>
        /// The names sort by date, so the oldest files are the first by name.
        /// </summary>
        private void DeleteOldFiles(string currentPath)
        {
            var oldFiles = Directory.GetFiles(_options.LogDirectory)
                                    .Where(f => f != currentPath && _fileNamePattern.IsMatch(Path.GetFileName(f)))
                                    .OrderByDescending(f => f, StringComparer.Ordinal)
                                    .Skip(Math.Max(_options.RetainedFileCountLimit - 1, 0));
            foreach (var file in oldFiles)
            {
                File.Delete(file);
            }
        }
    }

    /// <summary>
    /// Formats one entry per line: time, level, category, message, then the exception if any.
    /// </summary>
    internal sealed class FileLogger : ILogger
    {
        private readonly FileLoggerProvider _provider;
        private readonly string _categoryName;

        public FileLogger(FileLoggerProvider provider, string categoryName)
        {
            _provider = provider;
            _categoryName = categoryName;
        }

        public IDisposable? BeginScope<TState>(TState state) where TState : notnull
        {
            return null;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return logLevel != LogLevel.None;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }

            var time = DateTime.Now;
            var text = $"{time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)} [{logLevel}] {_categoryName}: {formatter(state, exception)}";
            if (exception != null)
            {
                // The stack trace continues on the following lines.
                text += Environment.NewLine + exception;
            }

            _provider.Write(time, text);
        }
    }
}

/*
 * Checks the file logger registered through AddFileLogger against a fresh folder under the temp
 * path. One test logs a single warning and reads back the only file written. The other seeds older
 * files and checks that retention removes the oldest file of the prefix and nothing of another
 * prefix. Each test disposes the service provider before looking at the folder, and deletes the
 * folder in finally so a failed assertion leaves nothing behind.
 */
using A;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using System;
using System.IO;

namespace Replayer.Tests
{
    public class FileLoggerTests
    {
        [Fact]
        public void Log_AppendsTheEntryToAFileOfThePrefix()
        {
            // A new GUID-named folder keeps each run apart from the others. The first test never
            // creates it, so the logger must.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                // Disposing the provider at the end of the using disposes the logger, so the file
                // is read only after the logger is done with it.
                using (var services = new ServiceCollection()
                    .AddLogging(b => b.AddFileLogger(o =>
                    {
                        o.LogDirectory = folder;
                        o.FileNamePrefix = "test-";
                    }))
                    .BuildServiceProvider())
                {
                    services.GetRequiredService<ILogger<FileLoggerTests>>().LogWarning("Hello file");
                }

                var file = Assert.Single(Directory.GetFiles(folder));
                Assert.StartsWith("test-", Path.GetFileName(file));
                Assert.EndsWith(".log", file);
                var line = Assert.Single(File.ReadAllLines(file));
                // The line holds the level in brackets, then the category (the full name of
                // ILogger<T>'s T), then the message.
                Assert.Contains("[Warning] Replayer.Tests.FileLoggerTests: Hello file", line);
            }
            finally
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void Log_DeletesTheOldestFilesOfThePrefixPastTheLimit()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                Directory.CreateDirectory(folder);
                // Three older files of the prefix plus the one the logger writes make four, one
                // past the limit of three.
                File.WriteAllText(Path.Combine(folder, "test-20200101.log"), "old");
                File.WriteAllText(Path.Combine(folder, "test-20200102.log"), "old");
                File.WriteAllText(Path.Combine(folder, "test-20200103.log"), "old");
                // A file of another prefix, which retention must leave alone.
                File.WriteAllText(Path.Combine(folder, "other-20200101.log"), "other");

                using (var services = new ServiceCollection()
                    .AddLogging(b => b.AddFileLogger(o =>
                    {
                        o.LogDirectory = folder;
                        o.FileNamePrefix = "test-";
                        o.RetainedFileCountLimit = 3;
                    }))
                    .BuildServiceProvider())
                {
                    services.GetRequiredService<ILoggerFactory>().CreateLogger("Test").LogInformation("New day");
                }

                // Three files of the prefix remain: the two newer seeds and the new one. Only the
                // oldest seed was removed.
                Assert.Equal(3, Directory.GetFiles(folder, "test-*.log").Length);
                Assert.False(File.Exists(Path.Combine(folder, "test-20200101.log")));
                Assert.True(File.Exists(Path.Combine(folder, "test-20200102.log")));
                Assert.True(File.Exists(Path.Combine(folder, "other-20200101.log")));
            }
            finally
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}

/*
 * Checks the double-back exit rule end to end by running the launcher as a child process and
 * driving it through its standard input and output. The test waits for the Category screen line,
 * sends one back, waits for the toast, sends a second back and expects the child to end with a
 * nonzero exit code within 15 seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace PelroTra.Tests
{
    public class ExitTests
    {
        /// <summary>
        /// The second back within 2 s kills the process, so it runs in a child process: the
        /// launcher, on a data folder of its own.
        /// </summary>
        [Fact]
        public void SecondBackOnHomeWithinTwoSecondsEndsTheApp()
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Launcher.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            // A fresh temporary folder as HOME gives the child a data folder of its own, so it
            // shares no saved state with other runs.
            start.Environment["HOME"] = Directory.CreateTempSubdirectory("pelrotra-home-").FullName;
            // Every service address points at the loopback host, so no call made by the child
            // leaves the machine.
            foreach (var name in new[] { "RECIPES_API_URL", "FEEDBACK_API_URL", "STORE_URL" })
                start.Environment[name] = "http://127.0.0.1:9";
            using var launcher = Process.Start(start);
            // A one-shot timer kills the child after 60 seconds, so a launcher that never prints
            // the expected line ends the test instead of blocking it.
            using var guard = new System.Threading.Timer(_ => launcher.Kill(), null, 60000, System.Threading.Timeout.Infinite);

            void ReadUntil(string text)
            {
                string line;
                // Reads and drops lines until one contains the text; a null line means the child
                // closed its output first, which the assertion below reports.
                while ((line = launcher.StandardOutput.ReadLine()) != null && !line.Contains(text)) { }
                Assert.NotNull(line);
            }

            ReadUntil("== screen: Category");
            launcher.StandardInput.WriteLine("back");
            ReadUntil("[toast] Press back again to exit");
            launcher.StandardInput.WriteLine("back");
            Assert.True(launcher.WaitForExit(15000));
            Assert.NotEqual(0, launcher.ExitCode);
        }
    }
}

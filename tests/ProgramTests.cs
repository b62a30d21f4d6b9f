using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using static MfpServiceTests.ServiceRun;

namespace MfpServiceTests
{
    public class ProgramTests
    {
        [Fact]
        public void TheServiceHandlesPairsDroppedAtOnceUntilControlCAndLogsToConsoleAndEventLog()
        {
            using var run = new ServiceRun(CheckScenario1, "d");
            var console = new StringBuilder();
            string ConsoleText() { lock (console) return console.ToString(); }
            // SIGINT is reset to its default so that Control+C reaches the service even where the
            // tests were started with it ignored.
            var start = new ProcessStartInfo("env", $"--default-signal=INT dotnet \"{typeof(MfpService.MfpService).Assembly.Location}\"")
            {
                RedirectStandardOutput = true,
                WorkingDirectory = run.Root
            };
            using var service = Process.Start(start);
            service.OutputDataReceived += (sender, args) => { lock (console) console.AppendLine(args.Data); };
            service.BeginOutputReadLine();
            try
            {
                Assert.True(WaitFor(() => ConsoleText().Contains("is running")));
                // Many pairs at once: the watchers' events for both files of a pair race each other.
                var names = Enumerable.Range(1, 20).Select(i => "q" + i).ToList();
                Drop("d", names.SelectMany(name => new[] { name + ".tif", name + ".xml" }).ToArray());
                Assert.True(WaitFor(() => names.All(name => File.Exists($"d/{name}.TODO"))));

                Process.Start("kill", $"-INT {service.Id}").WaitForExit();

                Assert.True(service.WaitForExit((int)Limit.TotalMilliseconds));
                // Waits for the output handler to have read the last lines.
                service.WaitForExit();
                Assert.Equal(0, service.ExitCode);
                Assert.Contains("[DBG] Worker Cancelled", ConsoleText());
                var eventLog = File.ReadAllText("Mfp Service.log");
                Assert.Contains("[INF] Starting Check Scenario1 c1 for d", eventLog);
                Assert.DoesNotContain("[DBG]", eventLog);
            }
            finally
            {
                if (!service.HasExited)
                    service.Kill();
            }
        }
    }
}

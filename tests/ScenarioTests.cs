using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;
using static MfpServiceTests.ServiceRun;

namespace MfpServiceTests
{
    public class ScenarioTests
    {
        [Fact]
        public void CheckScenario1MarksThePairInPlace()
        {
            using var run = new ServiceRun(CheckScenario1, "d").Start();

            Drop("d", "a.tif", "a.xml");

            Assert.True(WaitFor(() => File.Exists("d/a.TODO")));
            Assert.True(File.Exists("d/a.tif") && File.Exists("d/a.xml"));
        }

        [Fact]
        public void CheckScenario2MovesThePairIntoDestination()
        {
            using var run = new ServiceRun(CheckScenario2, "t", "d").Start();

            Drop("t", "a.tif", "a.xml");

            Assert.True(WaitFor(() => File.Exists("d/a.TODO")));
            Assert.True(File.Exists("d/a.tif") && File.Exists("d/a.xml"));
            Assert.Empty(Directory.GetFiles("t"));
        }

        [Fact]
        public void HqScenario1RemovesTheCopiesAndMarksThePair()
        {
            // Stray copies with the opposite extensions are written into both folders first. The
            // scenario must delete them yet keep the dropped pair where it landed.
            var workflows = new { HqWorkflow = new { Scenarios1 = new[] { new { Name = "h1", TiffExtension = "tif", TiffFolder = "tiff", XmlFolder = "xml", Destination = "d" } } } };
            using var run = new ServiceRun(workflows, "tiff", "xml", "d").Start();
            File.WriteAllText("xml/a.tif", "copy");
            File.WriteAllText("tiff/a.xml", "copy");

            Drop("tiff", "a.tif");
            Drop("xml", "a.xml");

            Assert.True(WaitFor(() => File.Exists("d/a.TODO")));
            Assert.False(File.Exists("xml/a.tif") || File.Exists("tiff/a.xml"));
            Assert.True(File.Exists("tiff/a.tif") && File.Exists("xml/a.xml"));
        }

        [Fact]
        public void HqScenario2MovesEachFileToItsFolder()
        {
            var workflows = new { HqWorkflow = new { Scenarios2 = new[] { new { Name = "h2", TiffExtension = "tiff", TempFolder = "t", TiffFolder = "tiff", XmlFolder = "xml", Destination = "d" } } } };
            var errors = new ErrorSink();
            // Set before Start, and restricted to Error level, so Messages holds only failures,
            // which the test matches by their exact rendered text.
            Log.Logger = new LoggerConfiguration().WriteTo.Sink(errors, LogEventLevel.Error).CreateLogger();
            using var run = new ServiceRun(workflows, "t", "tiff", "xml", "d").Start();
            // An earlier b.tiff already in TiffFolder blocks the move of pair b, while pair a goes
            // through normally.
            File.WriteAllText("tiff/b.tiff", "earlier");

            Drop("t", "a.tiff", "a.xml", "b.tiff", "b.xml");

            Assert.True(WaitFor(() => File.Exists("d/a.TODO")));
            Assert.True(File.Exists("tiff/a.tiff") && File.Exists("xml/a.xml"));
            Assert.False(File.Exists("t/a.tiff") || File.Exists("t/a.xml"));
            // A pair whose image is already in TiffFolder can not be moved: it is logged, not marked.
            Assert.True(WaitFor(() => errors.Messages.Contains("Can not process \"b\"")));
            Assert.False(File.Exists("d/b.TODO"));
            Log.CloseAndFlush();
        }

        private sealed class ErrorSink : ILogEventSink
        {
            /// <summary>
            /// A concurrent queue, because Emit may run on the service's threads while the test
            /// thread polls Messages.
            /// </summary>
            public ConcurrentQueue<string> Messages { get; } = new ConcurrentQueue<string>();

            public void Emit(LogEvent logEvent) => Messages.Enqueue(logEvent.RenderMessage());
        }
    }
}

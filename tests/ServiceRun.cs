using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xunit;

// Every test changes the current folder, which the service reads workflows.json from.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MfpServiceTests
{
    /// <summary>
    /// A temporary folder made the current folder, with a workflows.json and the given folders, and
    /// the service started on it; disposing stops the service and deletes the folder.
    /// </summary>
    public sealed class ServiceRun : IDisposable
    {
        public static readonly TimeSpan Limit = TimeSpan.FromSeconds(20);
        public static readonly object CheckScenario1 = new { CheckWorkflow = new { Scenarios1 = new[] { new { Name = "c1", TiffExtension = "tif", Destination = "d" } } } };
        public static readonly object CheckScenario2 = new { CheckWorkflow = new { Scenarios2 = new[] { new { Name = "c2", TiffExtension = "tif", TempFolder = "t", Destination = "d" } } } };

        private readonly string _previousDirectory = Environment.CurrentDirectory;
        private MfpService.MfpService _service;

        public string Root { get; } = Directory.CreateTempSubdirectory("mfp").FullName;

        public ServiceRun(object workflows, params string[] folders)
        {
            Environment.CurrentDirectory = Root;
            foreach (var folder in folders)
                Directory.CreateDirectory(folder);
            if (workflows != null)
                File.WriteAllText("workflows.json", JsonConvert.SerializeObject(workflows));
        }

        public ServiceRun Start()
        {
            _service = new MfpService.MfpService();
            _service.Start(null);
            return this;
        }

        /// <summary>
        /// Writes the files beside the watched folders, then moves them in whole one right after
        /// another, as finished scans.
        /// </summary>
        public static void Drop(string folder, params string[] files)
        {
            foreach (var file in files)
                File.WriteAllText(file, file);
            foreach (var file in files)
                File.Move(file, Path.Combine(folder, file));
        }

        public static bool WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > Limit)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        public void Dispose()
        {
            try
            {
                if (_service != null)
                    Assert.True(Task.Run(() => _service.Stop(null)).Wait(Limit), "The service did not stop.");
            }
            finally
            {
                Environment.CurrentDirectory = _previousDirectory;
                Directory.Delete(Root, true);
            }
        }
    }
}

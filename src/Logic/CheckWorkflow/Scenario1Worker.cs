using System;
using System.IO;
using MfpService.DTO.Workflows.Check;
using MfpService.Services;
using Serilog;

namespace MfpService.Logic.CheckWorkflow
{
    public sealed class Scenario1Worker : ScenarioWorkerBase
    {
        private readonly Scenario1 _config;

        protected override string TodoDirectory => _config.Destination;
        protected override string XmlInputDirectory => _config.Destination;
        protected override string TiffInputDirectory => _config.Destination;
        protected override string TiffExtension => _config.TiffExtension;

        protected override void LogStart()
        {
            Log.Information("Starting Check Scenario1 {Name} for {Destination}", _config.Name, _config.Destination);
        }

        /// <summary>
        /// All three directory properties resolve to Destination, so the three checks test the same
        /// folder. A missing folder throws ArgumentException, which propagates out of the worker
        /// factory so that no workers are started.
        /// </summary>
        public Scenario1Worker(Scenario1 config)
        {
            _config = config;
            if (!Directory.Exists(TiffInputDirectory))
            {
                throw new ArgumentException($"Directory {TiffInputDirectory} not found.", nameof(config));
            }
            if (!Directory.Exists(XmlInputDirectory))
            {
                throw new ArgumentException($"Directory {XmlInputDirectory} not found.", nameof(config));
            }
            if (!Directory.Exists(TodoDirectory))
            {
                throw new ArgumentException($"Directory {TodoDirectory} not found.", nameof(config));
            }
            Watcher = new FileWatcher(TiffInputDirectory, XmlInputDirectory, _config.TiffExtension);
        }

        protected override void InternalProcessFiles(string fileName)
        {
            var todoFile = GetTodoFile(fileName);
            File.Create(todoFile).Close();
        }
    }
}

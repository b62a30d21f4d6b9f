using System;
using System.IO;
using MfpService.DTO.Workflows.Check;
using MfpService.Services;
using Serilog;

namespace MfpService.Logic.CheckWorkflow
{
    public sealed class Scenario2Worker : ScenarioWorkerBase
    {
        private readonly Scenario2 _config;

        protected override string TodoDirectory => _config.Destination;
        protected override string XmlInputDirectory => _config.TempFolder;
        protected override string TiffInputDirectory => _config.TempFolder;
        protected override string TiffExtension => _config.TiffExtension;

        protected override void LogStart()
        {
            Log.Information("Starting Check Scenario2 {Name} for {TempFolder}", _config.Name, _config.TempFolder);
        }

        protected override void InternalProcessFiles(string fileName)
        {
            var tiffFile = fileName + "." + TiffExtension;
            var xmlFile = fileName + ".xml";

            //Move tiff
            Log.Debug("Moving {fileName} from {src} to {dest}", tiffFile, TiffInputDirectory, TodoDirectory);
            var tiffPath = Path.Combine(TiffInputDirectory, tiffFile);
            var tiffDestPath = Path.Combine(TodoDirectory, tiffFile);
            File.Move(tiffPath, tiffDestPath);

            //Move xml
            Log.Debug("Moving {fileName} from {src} to {dest}", xmlFile, XmlInputDirectory, TodoDirectory);
            var xmlPath = Path.Combine(XmlInputDirectory, xmlFile);
            var xmlDestPath = Path.Combine(TodoDirectory, xmlFile);
            File.Move(xmlPath, xmlDestPath);

            Log.Debug("Creating {filename} todo file in {todoDir}", fileName, TodoDirectory);
            var todoFile = GetTodoFile(fileName);
            using (File.Create(todoFile)) { }
        }

        /// <summary>
        /// TempFolder is checked twice because it serves as both input directories.
        /// </summary>
        public Scenario2Worker(Scenario2 config)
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
    }
}

using System;
using System.IO;
using MfpService.DTO.Workflows.Hq;
using MfpService.Services;
using Serilog;

namespace MfpService.Logic.HqWorkflow
{
    public sealed class Scenario2Worker : ScenarioWorkerBase
    {
        private readonly Scenario2 _config;

        protected override string TodoDirectory => _config.Destination;
        protected override string XmlInputDirectory => _config.TempFolder;
        protected override string TiffInputDirectory => _config.TempFolder;
        protected override string TiffExtension => _config.TiffExtension;

        /// <summary>
        /// These are the targets of the moves; unlike the input directories, they are not part of
        /// the base class and are used only here.
        /// </summary>
        public string XmlOutputDirectory => _config.XmlFolder;
        public string TiffOutputDirectory => _config.TiffFolder;

        /// <summary>
        /// Five folders are checked, with TempFolder checked twice because it serves as both input
        /// directories; any missing one throws ArgumentException, which propagates out of the
        /// worker factory.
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
            if (!Directory.Exists(XmlOutputDirectory))
            {
                throw new ArgumentException($"Directory {XmlOutputDirectory} not found.", nameof(config));
            }
            if (!Directory.Exists(TiffOutputDirectory))
            {
                throw new ArgumentException($"Directory {TiffOutputDirectory} not found.", nameof(config));
            }

            Watcher = new FileWatcher(TiffInputDirectory, XmlInputDirectory, _config.TiffExtension);
        }

        protected override void LogStart()
        {
            Log.Information("Starting Hq Scenario2 {Name} for {TempFolder}", _config.Name, _config.TempFolder);
        }

        /// <summary>
        /// Example: for "scan01" and extension "tif", TempFolder/scan01.tif goes to TiffFolder and
        /// TempFolder/scan01.xml goes to XmlFolder. If the image move succeeds but the XML move
        /// throws, the image stays in TiffFolder, the XML stays in TempFolder, and no marker
        /// exists.
        /// </summary>
        protected override void InternalProcessFiles(string fileName)
        {
            var tiffFile = fileName + "." + TiffExtension;
            var xmlFile = fileName + ".xml";

            //Move tiff
            Log.Debug("Moving {fileName} from {src} to {dest}", tiffFile, TiffInputDirectory, TiffOutputDirectory);
            var tiffPath = Path.Combine(TiffInputDirectory, tiffFile);
            var tiffDestPath = Path.Combine(TiffOutputDirectory, tiffFile);
            // File.Move throws if the destination exists; the exception is logged and no marker is
            // written.
            File.Move(tiffPath, tiffDestPath);

            //Move xml
            Log.Debug("Moving {fileName} from {src} to {dest}", xmlFile, XmlInputDirectory, XmlOutputDirectory);
            var xmlPath = Path.Combine(XmlInputDirectory, xmlFile);
            var xmlDestPath = Path.Combine(XmlOutputDirectory, xmlFile);
            File.Move(xmlPath, xmlDestPath);

            Log.Debug("Creating {filename} todo file in {todoDir}", fileName, TodoDirectory);
            var todoFile = GetTodoFile(fileName);
            using (File.Create(todoFile)) { }
        }
    }
}

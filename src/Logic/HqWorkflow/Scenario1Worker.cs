/*
 * Hq workflow worker for two separate input folders: the image is watched in TiffFolder and the
 * XML in XmlFolder, and the two are paired by base name. Once both are present and unlocked,
 * InternalProcessFiles does the cleanup described in the class summary. The watched files
 * themselves are left where they are.
 */
using System;
using System.IO;
using MfpService.DTO.Workflows.Hq;
using MfpService.Services;
using Serilog;

namespace MfpService.Logic.HqWorkflow
{
    /// <summary>
    /// Deletes the image's copy from XmlFolder and the XML's copy from TiffFolder, and leaves a
    /// marker in Destination.
    /// </summary>
    public sealed class Scenario1Worker : ScenarioWorkerBase
    {
        private readonly Scenario1 _config;

        /// <summary>
        /// Every folder must exist when the worker is built; a missing one throws ArgumentException
        /// naming the folder, which propagates out of the worker factory.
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

        protected override string TodoDirectory => _config.Destination;
        protected override string XmlInputDirectory => _config.XmlFolder;
        protected override string TiffInputDirectory => _config.TiffFolder;
        protected override string TiffExtension => _config.TiffExtension;

        protected override void LogStart()
        {
            Log.Information("Starting Hq Scenario1 {Name} for {TiffDirectory} and {XmlDirectory}", _config.Name, _config.TiffFolder, _config.XmlFolder);
        }

        /// <summary>
        /// Example: for "scan01" with extension "tif", it looks for XmlFolder/scan01.tif and
        /// TiffFolder/scan01.xml. Each delete is tried only if the file exists, and a failed delete
        /// is logged without stopping, so the marker is still written.
        /// </summary>
        protected override void InternalProcessFiles(string fileName)
        {
            var tiffFile = fileName + "." + TiffExtension;
            var xmlFile = fileName + ".xml";

            Log.Debug("removing {fileName} from {folder}", tiffFile, XmlInputDirectory);
            string filePath = Path.Combine(XmlInputDirectory, tiffFile);
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (Exception err)
                {
                    Log.Error(err, "Can not delete {filename}", filePath);
                }
            }

            Log.Debug("removing {fileName} from {folder}", xmlFile, TiffInputDirectory);
            var xmlPath = Path.Combine(TiffInputDirectory, xmlFile);
            if (File.Exists(xmlPath))
            {
                try
                {
                    File.Delete(xmlPath);
                }
                catch (Exception err)
                {
                    Log.Error(err, "Can not delete {filename}", xmlPath);
                }
            }

            Log.Debug("Creating {filename} todo file in {todoDir}", fileName, TodoDirectory);
            var todoFile = GetTodoFile(fileName);
            // File.Create would replace an existing marker with an empty one, but the base class
            // reaches this point only after finding no marker.
            File.Create(todoFile).Close();
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MfpService.Helpers;
using MfpService.Logic.Contracts;
using MfpService.Services;
using Serilog;

namespace MfpService.Logic
{
    public abstract class ScenarioWorkerBase : IWorker
    {
        /// <summary>
        /// The derived constructor must assign this before Run is called; Run uses it without a
        /// null check.
        /// </summary>
        protected FileWatcher Watcher;

        protected abstract string TodoDirectory { get; }
        protected abstract string XmlInputDirectory { get; }
        protected abstract string TiffInputDirectory { get; }
        protected abstract string TiffExtension { get; }
        protected abstract void LogStart();

        /// <summary>
        /// LogStart and StartWatch run before the first await, so the watcher is live by the time
        /// Run returns its task. Cancellation during the queue wait ends through the caught
        /// OperationCanceledException, and the check after each file covers cancellation that
        /// arrives meanwhile. In either case the finally block switches the watcher off.
        /// </summary>
        public async Task Run(System.Threading.CancellationToken cancellation)
        {
            LogStart();
            try
            {
                Watcher.StartWatch();

                while (true)
                {
                    var newFile = await Watcher.FilesQueue.TakeAsync(cancellation);
                    // The returned task is not awaited, so the loop goes back to the queue while
                    // this file's polling continues on its own.
                    ProcessFile(newFile, cancellation);

                    if (cancellation.IsCancellationRequested)
                        break;
                }
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Worker Cancelled");
            }
            finally
            {
                Watcher.StopWatch();
            }
        }

        protected abstract void InternalProcessFiles(string fileName);

        private bool TodoExists(string fileName)
        {
            var filePath = GetTodoFile(fileName);
            return File.Exists(filePath);
        }

        protected string GetTodoFile(string fileName)
        {
            return Path.Combine(TodoDirectory, fileName + ".TODO");
        }

        private bool FilesExistAndNotLocked(string filename)
        {
            var tiffFile = Path.Combine(TiffInputDirectory, filename + "." + TiffExtension);
            var xmlFile = Path.Combine(XmlInputDirectory, filename + ".xml");

            var filesToCheck = new[] { tiffFile, xmlFile };
            var notExist = filesToCheck.Where(f => !File.Exists(f)).ToList();
            if (notExist.Any())
            {
                Log.Debug("Files don't exist {files}", notExist);
                return false;
            }

            var locked = filesToCheck.Where(f => FileUtils.FileLocked(f)).ToList();
            if (locked.Any())
            {
                Log.Debug("Files locked {files}", locked);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Polls every 200 ms. A marker that already exists ends the loop with a warning, and both
        /// files present and unlocked lead to exactly one processing call. Any other exception,
        /// including one from InternalProcessFiles, is logged and the name is dropped without a
        /// retry.
        /// </summary>
        private async Task ProcessFile(string newFile, System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                while (true)
                {
                    if (TodoExists(newFile))
                    {
                        Log.Warning("Todo file for {file} already exists", newFile);
                        break;
                    }
                    if (FilesExistAndNotLocked(newFile))
                    {
                        InternalProcessFiles(newFile);
                        Log.Debug("{filename} processed", newFile);
                        break;
                    }
                    await Task.Delay(200, cancellationToken);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        Log.Information("ProcessFile Cancelled");
                        break;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Log.Information("ProcessFile Cancelled");
            }
            catch (Exception err)
            {
                Log.Error(err, "Can not process {file}", newFile);
            }
        }
    }
}

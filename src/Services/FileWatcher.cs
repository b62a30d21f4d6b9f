/*
 * Pairs image and XML files by base name across two FileSystemWatchers, one per folder, which may
 * be the same folder. A name is queued on FilesQueue once a Created event has been seen from both
 * sides, and a Deleted event withdraws a name still waiting for its partner. Only names reach the
 * queue; the consumer rebuilds the paths and checks the files itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using HellBrick.Collections;
using Serilog;

namespace MfpService.Services
{
    public class FileWatcher
    {
        /// <summary>
        /// ScenarioWorkerBase.Run consumes this through TakeAsync, receiving one name for each
        /// completed pair.
        /// </summary>
        public IAsyncCollection<string> FilesQueue { get; } = new AsyncQueue<string>();

        private readonly FileSystemWatcher _tiffWatcher;
        private readonly FileSystemWatcher _xmlWatcher;

        /// <summary>
        /// _pendingFiles holds names waiting for their partner, and the per-side sets record which
        /// side produced them. The pairing test goes through _pendingFiles, a HashSet with the
        /// default case-sensitive comparer, so "Scan01.tif" and "scan01.xml" never pair.
        /// </summary>
        private readonly ISet<string> _pendingFiles;
        private readonly ISet<string> _xmlPendingFiles;
        private readonly ISet<string> _tiffPendingFiles;

        public FileWatcher(string tiffFolder, string xmlFolder, string tiffExtension)
        {
            _pendingFiles = new HashSet<string>();
            _xmlPendingFiles = new HashSet<string>();
            _tiffPendingFiles = new SortedSet<string>();

            _tiffWatcher = new FileSystemWatcher(tiffFolder)
            {
                Filter = "*." + tiffExtension,
                NotifyFilter = NotifyFilters.FileName
                               | NotifyFilters.DirectoryName
                               | NotifyFilters.LastWrite
                               | NotifyFilters.LastAccess
            };

            // Watcher events arrive on thread-pool threads, so every handler takes _pendingFiles as
            // the lock over the plain HashSet and SortedSet.
            _tiffWatcher.Created += (sender, args) => { lock (_pendingFiles) ProcessFile(args.Name, _tiffPendingFiles, _pendingFiles); };
            _tiffWatcher.Deleted += (sender, args) => { lock (_pendingFiles) FileDeleted(args.Name, _tiffPendingFiles, _pendingFiles); };

            _xmlWatcher = new FileSystemWatcher(xmlFolder)
            {
                Filter = "*.xml",
                NotifyFilter = NotifyFilters.FileName
                               | NotifyFilters.DirectoryName
                               | NotifyFilters.LastWrite
                               | NotifyFilters.LastAccess
            };

            _xmlWatcher.Created += (sender, args) => { lock (_pendingFiles) ProcessFile(args.Name, _xmlPendingFiles, _pendingFiles); };
            _xmlWatcher.Deleted += (sender, args) => { lock (_pendingFiles) FileDeleted(args.Name, _xmlPendingFiles, _pendingFiles); };
        }

        private void FileDeleted(string fileName, ISet<string> extPendingFiles, ISet<string> pendingFiles)
        {
            Log.Debug("{file} Deleted", fileName);

            var withoutExt = Path.GetFileNameWithoutExtension(fileName);

            extPendingFiles.Remove(withoutExt);
            pendingFiles.Remove(withoutExt);
        }

        /// <summary>
        /// Example: a Created event for scan01.xml adds scan01 to the XML set and to _pendingFiles;
        /// a later Created event for scan01.tif finds it in _pendingFiles, removes it and queues
        /// it. A second Created event from the same side while the name waits is ignored by the
        /// first check.
        /// </summary>
        private void ProcessFile(string fileName, ISet<string> extPendingFiles, ISet<string> pendingFiles)
        {
            Log.Debug("{file} Created", fileName);

            var withoutExt = Path.GetFileNameWithoutExtension(fileName);
            if (extPendingFiles.Contains(withoutExt))
                return;
            if (pendingFiles.Remove(withoutExt))
            {
                PutToQueue(withoutExt);
                return;
            }
            extPendingFiles.Add(withoutExt);
            pendingFiles.Add(withoutExt);
        }

        /// <summary>
        /// Clears both side sets so that a later pair with the same name starts from nothing; it
        /// runs under the caller's lock.
        /// </summary>
        private void PutToQueue(string name)
        {
            Log.Debug("Second file created. Adding to queue.");
            _xmlPendingFiles.Remove(name);
            _tiffPendingFiles.Remove(name);
            FilesQueue.Add(name);
        }

        /// <summary>
        /// FileSystemWatcher reports only changes made after this point, so pairs already in the
        /// folders at start are never queued.
        /// </summary>
        public void StartWatch()
        {
            _tiffWatcher.EnableRaisingEvents = true;
            _xmlWatcher.EnableRaisingEvents = true;
        }

        public void StopWatch()
        {
            _tiffWatcher.EnableRaisingEvents = false;
            _xmlWatcher.EnableRaisingEvents = false;
        }
    }
}

// Stand-in for Topshelf and Topshelf.Serilog (not served here; the Windows service manager is a
// host that is not rebuilt): runs the service in the console only, until Control+C.
using System;
using System.Threading;
using Serilog;

namespace Topshelf
{
    public interface HostControl
    {
    }

    public interface ServiceControl
    {
        bool Start(HostControl hostControl);
        bool Stop(HostControl hostControl);
    }

    public class HostConfigurator
    {
        internal string DisplayName;
        internal Func<ServiceControl> CreateService;
        internal bool LogThroughSerilog;

        /// <summary>
        /// Sends the host's own messages through Serilog's Log instead of the console.
        /// </summary>
        public void UseSerilog()
        {
            LogThroughSerilog = true;
        }

        /// <summary>
        /// Install settings of the Windows service manager, which the console host does not have.
        /// </summary>
        public void StartAutomatically()
        {
        }

        public void RunAsNetworkService()
        {
        }

        public void SetServiceName(string name)
        {
        }

        public void SetDisplayName(string name)
        {
            DisplayName = name;
        }

        public void Service<T>() where T : ServiceControl, new()
        {
            CreateService = () => new T();
        }

        internal void Information(string message)
        {
            if (LogThroughSerilog)
                Log.Information(message);
            else
                Console.WriteLine(message);
        }

        internal void Error(Exception exception, string message)
        {
            if (LogThroughSerilog)
                Log.Error(exception, message);
            else
                Console.Error.WriteLine(message + Environment.NewLine + exception);
        }
    }

    public static class HostFactory
    {
        private class ConsoleHostControl : HostControl
        {
        }

        /// <summary>
        /// Starts the configured service, blocks until Control+C, then stops it. A start that
        /// throws or returns false ends the process with exit code 1.
        /// </summary>
        public static void Run(Action<HostConfigurator> configure)
        {
            var host = new HostConfigurator();
            configure(host);
            var hostControl = new ConsoleHostControl();
            var service = host.CreateService();
            try
            {
                if (!service.Start(hostControl))
                    throw new InvalidOperationException("Start returned false.");
            }
            catch (Exception err)
            {
                host.Error(err, $"{host.DisplayName} could not be started.");
                Log.CloseAndFlush();
                Environment.Exit(1);
            }

            using (var stopRequested = new ManualResetEventSlim())
            {
                Console.CancelKeyPress += (sender, args) =>
                {
                    args.Cancel = true;
                    stopRequested.Set();
                };
                host.Information($"{host.DisplayName} is running. Press Control+C to stop.");
                stopRequested.Wait();
            }
            service.Stop(hostControl);
            host.Information($"{host.DisplayName} stopped.");
        }
    }
}

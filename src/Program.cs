/*
 * Configures Serilog and hosts the service through Topshelf.
 */
using System;
using Serilog.Events;
using Topshelf;
using Serilog;

namespace MfpService
{
    class Program
    {
        public static void Main(string[] args)
        {
            // The logger is set before HostFactory.Run so that Topshelf's own messages go through
            // it; Debug and above reach the console, but only Information and above reach the
            // event log.
            Log.Logger = new LoggerConfiguration().MinimumLevel.Debug()
                .WriteTo.EventLog("Mfp Service", manageEventSource: true, restrictedToMinimumLevel: LogEventLevel.Information)
                .WriteTo.Console(outputTemplate: "[{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz}][{Level:u3}] {Message:lj}{NewLine}{Exception}")
                .CreateLogger();
            HostFactory.Run(h =>
            {

                h.UseSerilog();

                h.StartAutomatically();
                h.RunAsNetworkService();
                h.SetServiceName("MfpService");
                h.SetDisplayName("Mfp File Watcher Service");

                h.Service<MfpService>();
            });
        }
    }
}

// Stand-in for Serilog.Sinks.EventLog (not served here; the Windows event log is an OS host that
// is not rebuilt): writes the events at or above restrictedToMinimumLevel to "<source>.log" in the
// current folder through Serilog.Sinks.File.
using Serilog.Configuration;
using Serilog.Events;

namespace Serilog
{
    public static class EventLogSink
    {
        /// <summary>
        /// manageEventSource only matters for the Windows event log.
        /// </summary>
        public static LoggerConfiguration EventLog(this LoggerSinkConfiguration sinkConfiguration, string source,
            bool manageEventSource = false, LogEventLevel restrictedToMinimumLevel = LogEventLevel.Verbose)
        {
            return sinkConfiguration.File(source + ".log", restrictedToMinimumLevel: restrictedToMinimumLevel);
        }
    }
}

/*
 * Loads the configuration from workflows.json, a path relative to the process's current directory,
 * and parses the file again on every read.
 */
using System.IO;
using MfpService.DTO;
using MfpService.Services.Contracts;
using Newtonsoft.Json;

namespace MfpService.Services
{
    public class ConfigurationService : IConfigurationService
    {
        private static readonly string ConfigFile = "workflows.json";

        public Configuration Configuration
        {
            get
            {
                // A missing file yields an empty Configuration whose workflows are null, so no
                // workers start.
                if (File.Exists(ConfigFile))
                {
                    return JsonConvert.DeserializeObject<Configuration>(File.ReadAllText(ConfigFile));
                }
                else
                    return new Configuration();
            }
        }
    }
}

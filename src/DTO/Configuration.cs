/*
 * Plain property bags that Newtonsoft.Json fills from the workflow configuration file. Two
 * workflows each hold two lists of scenarios, and every scenario carries a name, an on/off flag,
 * an image extension and its own set of folders. The worker factory turns each enabled scenario
 * into one worker, and that worker's constructor checks that its folders exist.
 */
using MfpService.DTO.Workflows;

namespace MfpService.DTO
{
    public class Configuration
    {
        public CheckWorkflow CheckWorkflow { get; set; }
        public HqWorkflow HqWorkflow { get; set; }
    }

    /// <summary>
    /// TiffExtension is used without a leading dot: workers build "*." + extension as the watch
    /// filter and name + "." + extension as the file name, so "tif" gives "scan01.tif".
    /// </summary>
    public class ScenarioConfigurationBase
    {
        public string Name { get; set; }
        /// <summary>
        /// Scenarios with Disabled set are skipped by the factory, so their folders are never
        /// checked.
        /// </summary>
        public bool Disabled { get; set; }

        /// <summary>
        /// Might be TIF or TIFF, etc.
        /// </summary>
        public string TiffExtension { get; set; }
    }

    namespace Workflows
    {
        public class CheckWorkflow
        {
            public System.Collections.Generic.IEnumerable<Check.Scenario1> Scenarios1 { get; set; }
            public System.Collections.Generic.IEnumerable<Check.Scenario2> Scenarios2 { get; set; }
        }
        public class HqWorkflow
        {
            public System.Collections.Generic.IEnumerable<Hq.Scenario1> Scenarios1 { get; set; }
            public System.Collections.Generic.IEnumerable<Hq.Scenario2> Scenarios2 { get; set; }
        }

        namespace Hq
        {
            public class Scenario1 : ScenarioConfigurationBase
            {
                public string TiffFolder { get; set; }
                public string XmlFolder { get; set; }

                public string Destination { get; set; }
            }

            public class Scenario2 : ScenarioConfigurationBase
            {
                public string TiffFolder { get; set; }
                public string XmlFolder { get; set; }
                public string Destination { get; set; }

                public string TempFolder { get; set; }
            }
        }

        namespace Check
        {
            public class Scenario1 : ScenarioConfigurationBase
            {
                public string Destination { get; set; }
            }

            public class Scenario2 : ScenarioConfigurationBase
            {
                public string TempFolder { get; set; }
                public string Destination { get; set; }
            }
        }
    }
}

/*
 * Checks how workflows.json becomes a set of workers, without starting any watcher. Each test
 * writes the file into a fresh current folder through ServiceRun, then builds the container and
 * asks the worker factory for workers from the resolved configuration. The last test instead
 * starts the service to see it fail.
 */
using System;
using System.Collections.Generic;
using Autofac;
using MfpService;
using MfpService.Logic.Contracts;
using MfpService.Services.Contracts;
using Xunit;

namespace MfpServiceTests
{
    public class ConfigurationTests
    {
        private static IEnumerable<IWorker> CreateWorkers()
        {
            // Called after ServiceRun has made its folder current, so the configuration comes from
            // that test's own workflows.json.
            var container = IoCSetup.Init();
            return container.Resolve<IWorkerFactory>().CreateWorkers(container.Resolve<IConfigurationService>().Configuration);
        }

        [Fact]
        public void OnlyEnabledScenariosOfThePresentListsGetWorkers()
        {
            // Two scenarios share one list and one of them is disabled, so exactly one worker is
            // expected.
            var workflows = new
            {
                CheckWorkflow = new
                {
                    Scenarios1 = new[]
                    {
                        new { Name = "on", TiffExtension = "tif", Destination = "d", Disabled = false },
                        new { Name = "off", TiffExtension = "tif", Destination = "d", Disabled = true }
                    }
                }
            };
            using var run = new ServiceRun(workflows, "d");

            Assert.Single(CreateWorkers());
        }

        [Fact]
        public void NoWorkflowsJsonGivesNoWorkers()
        {
            using var run = new ServiceRun(null);

            Assert.Empty(CreateWorkers());
        }

        [Fact]
        public void AMissingFolderFailsTheStartNamingIt()
        {
            // Only "t" is created, so the Destination "nowhere" does not exist and Start must
            // throw.
            var workflows = new { CheckWorkflow = new { Scenarios2 = new[] { new { Name = "c2", TiffExtension = "tif", TempFolder = "t", Destination = "nowhere" } } } };
            using var run = new ServiceRun(workflows, "t");

            var error = Assert.Throws<ArgumentException>(() => run.Start());

            Assert.Contains("nowhere", error.Message);
        }
    }
}

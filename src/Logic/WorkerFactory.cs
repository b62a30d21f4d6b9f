/*
 * Builds one worker per enabled scenario, in the order Check Scenarios1, Check Scenarios2, Hq
 * Scenarios1, Hq Scenarios2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MfpService.DTO;
using MfpService.Logic.Contracts;

namespace MfpService.Logic
{
    public class WorkerFactory : IWorkerFactory
    {
        /// <summary>
        /// A null scenario list adds nothing and disabled scenarios are skipped. AddRange
        /// enumerates at once, so each worker constructor runs here, and one throwing constructor
        /// aborts the whole call.
        /// </summary>
        private void AddWorkers<T, S>(List<IWorker> workers, IEnumerable<S> scenarios, Func<S, T> creator)
            where T: IWorker
            where S: ScenarioConfigurationBase
        {
            workers.AddRange(scenarios?.Where(s => !s.Disabled).Select(creator).Cast<IWorker>() ?? Enumerable.Empty<IWorker>());
        }
        public IEnumerable<IWorker> CreateWorkers(Configuration config)
        {
            var workers = new List<IWorker>();

            // A workflow that is missing from the configuration is null and contributes no
            // workers.
            if (config.CheckWorkflow != null)
            {
                AddWorkers(workers, config.CheckWorkflow.Scenarios1, s => new CheckWorkflow.Scenario1Worker(s));
                AddWorkers(workers, config.CheckWorkflow.Scenarios2, s => new CheckWorkflow.Scenario2Worker(s));
            }

            if (config.HqWorkflow != null)
            {
                AddWorkers(workers, config.HqWorkflow.Scenarios1, s => new HqWorkflow.Scenario1Worker(s));
                AddWorkers(workers, config.HqWorkflow.Scenarios2, s => new HqWorkflow.Scenario2Worker(s));
            }
            return workers;
        }
    }
}

/*
 * Turns a loaded configuration into the workers to run.
 */
using System.Collections.Generic;
using MfpService.DTO;

namespace MfpService.Logic.Contracts
{
    public interface IWorkerFactory
    {
        IEnumerable<IWorker> CreateWorkers(Configuration config);
    }
}

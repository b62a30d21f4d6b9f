/*
 * Runs all workers between service start and stop. Start reads the configuration, builds the
 * workers and launches each one's Run with a shared cancellation token. Stop cancels that token
 * and waits for every Run task; it needs a prior Start, because that is where the token source is
 * created.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MfpService.Logic.Contracts;
using MfpService.Services.Contracts;

namespace MfpService.Logic
{
    public class MfpServiceWorker : IMfpServiceWorker
    {
        private readonly IConfigurationService _configurationService;
        private readonly IWorkerFactory _workerFactory;

        private CancellationTokenSource _cancellation;
        private IEnumerable<Task> _workerTasks;

        public MfpServiceWorker(IConfigurationService configurationService, IWorkerFactory workerFactory)
        {
            _configurationService = configurationService;
            _workerFactory = workerFactory;
            _workerTasks = Enumerable.Empty<Task>();
        }

        public void Start()
        {
            _cancellation = new CancellationTokenSource();
            var cancellationToken = _cancellation.Token;
            var config = _configurationService.Configuration;
            var workers = _workerFactory.CreateWorkers(config);
            // ToList starts every Run at once and keeps the tasks; a lazy Select would instead
            // call Run again each time Stop enumerated it.
            _workerTasks = workers.Select(w => w.Run(cancellationToken)).ToList();
        }

        public async Task Stop()
        {
            _cancellation.Cancel();
            await Task.WhenAll(_workerTasks);
        }
    }
}

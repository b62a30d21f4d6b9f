/*
 * Topshelf service class. Construction builds the container and resolves the worker, Start
 * launches it, and Stop blocks on the worker's Stop until every scenario worker has finished.
 */
using Autofac;
using MfpService.Logic.Contracts;

namespace MfpService
{
    public class MfpService : Topshelf.ServiceControl
    {
        private readonly IMfpServiceWorker _worker;

        public MfpService()
        {
            var container = IoCSetup.Init();
            _worker = container.Resolve<IMfpServiceWorker>();
        }

        public bool Start(Topshelf.HostControl hostControl)
        {
            _worker.Start();
            return true;
        }

        public bool Stop(Topshelf.HostControl hostControl)
        {
            _worker.Stop().Wait();
            return true;
        }
    }
}

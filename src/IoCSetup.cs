/*
 * The service host builds this Autofac container and resolves IMfpServiceWorker, which creates
 * MfpServiceWorker with a ConfigurationService and a WorkerFactory passed to its constructor.
 */
using Autofac;
using MfpService.Logic;
using MfpService.Logic.Contracts;
using MfpService.Services;
using MfpService.Services.Contracts;

namespace MfpService
{
    public class IoCSetup
    {
        public static IContainer Init()
        {
            var builder = new ContainerBuilder();
            builder.RegisterType<ConfigurationService>().As<IConfigurationService>();
            builder.RegisterType<MfpServiceWorker>().As<IMfpServiceWorker>();
            builder.RegisterType<WorkerFactory>().As<IWorkerFactory>();
            return builder.Build();
        }
    }
}

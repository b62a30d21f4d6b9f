/*
 * One long-running job that keeps working until the token is cancelled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace MfpService.Logic.Contracts
{
    public interface IWorker
    {
        Task Run(CancellationToken cancellation);
    }
}

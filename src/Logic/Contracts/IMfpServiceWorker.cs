/*
 * Starts and stops the whole set of scenario workers; Stop completes once they have finished.
 */
using System.Threading.Tasks;

namespace MfpService.Logic.Contracts
{
    public interface IMfpServiceWorker
    {
        void Start();
        Task Stop();
    }
}

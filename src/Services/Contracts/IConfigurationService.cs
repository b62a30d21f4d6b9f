/*
 * Supplies the configuration that workers are built from.
 */
using MfpService.DTO;

namespace MfpService.Services.Contracts
{
    public interface IConfigurationService
    {
        Configuration Configuration { get; }
    }
}

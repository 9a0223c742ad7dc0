/*
 * Exposes one parameterless asynchronous lookup that returns an Organization model.
 */
using Microsoft.Extensions.Caching.Memory;
using System.Threading.Tasks;

namespace Calrara.Fx.Organization
{
    public interface IOrganizationService
    {
        ValueTask<Models.Organization> GetAsync();
    }
}

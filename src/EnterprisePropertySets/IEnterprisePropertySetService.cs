/*
 * Adds a cached GetAllAsync to the uncached property set service, hiding the inherited
 * parameterless overload and also returning a cache dependency result.
 */
using Calrara.Fx.Caching;
using Calrara.Fx.Models.EnterprisePropertySets;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.EnterprisePropertySets
{
    public interface IEnterprisePropertySetService : IEnterprisePropertySetServiceWithoutCache
    {
        ValueTask<(List<EnterprisePropertySet>, ICacheDependencyResult<List<EnterprisePropertySet>>)> GetAllAsync();
    }
}

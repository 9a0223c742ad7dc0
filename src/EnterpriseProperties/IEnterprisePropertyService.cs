/*
 * Extends the uncached property service with cache-aware listing.
 */
using Calrara.Fx.Caching;
using Calrara.Fx.Models.EnterpriseProperties;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.EnterpriseProperties
{
    public interface IEnterprisePropertyService : IEnterprisePropertyServiceWithoutCache
    {
        /// <summary>
        /// Its parameters match the inherited GetAllAsync, so it hides that member and also returns
        /// a cache dependency result.
        /// </summary>
        ValueTask<(List<EnterprisePropertyDefinition>, ICacheDependencyResult<List<EnterprisePropertyDefinition>>)> GetAllAsync(bool includeTypeData = false, string hash = "");
    }
}

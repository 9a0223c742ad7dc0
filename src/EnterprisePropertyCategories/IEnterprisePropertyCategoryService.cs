/*
 * Extends the uncached category service. Its parameterless GetAllAsync shares the inherited
 * signature, so it hides that member and pairs the list with a cache dependency result.
 */
using Calrara.Fx.Caching;
using Calrara.Fx.Models.EnterprisePropertyCategories;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.EnterprisePropertyCategories
{
    public interface IEnterprisePropertyCategoryService : IEnterprisePropertyCategoryServiceWithoutCache
    {
        ValueTask<(List<EnterprisePropertyCategory>, ICacheDependencyResult<List<EnterprisePropertyCategory>>)> GetAllAsync();
    }
}

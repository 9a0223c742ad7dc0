/*
 * Declares uncached asynchronous list, get, create, update and remove operations for enterprise
 * property categories, with lookup and removal keyed by Guid. Removal returns a plain Task without
 * a result.
 */
using Calrara.Fx.Models.EnterprisePropertyCategories;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.EnterprisePropertyCategories
{
    public interface IEnterprisePropertyCategoryServiceWithoutCache
    {

        ValueTask<List<EnterprisePropertyCategory>> GetAllAsync();
        ValueTask<EnterprisePropertyCategory> GetByIdAsync(Guid id);
        ValueTask<EnterprisePropertyCategory> CreateAsync(EnterprisePropertyCategory category);
        ValueTask<EnterprisePropertyCategory> UpdateAsync(EnterprisePropertyCategory category);
        Task RemoveAsync(Guid id);
    }
}

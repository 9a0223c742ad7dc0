/*
 * Declares uncached operations for enterprise property sets: list, get by Guid, create, update,
 * create-or-update, remove, terminate and restore. Remove and terminate return a plain Task, while
 * the others return ValueTask results.
 */
using Calrara.Fx.Models.EnterprisePropertySets;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.EnterprisePropertySets
{
    public interface IEnterprisePropertySetServiceWithoutCache
    {
        ValueTask<List<EnterprisePropertySet>> GetAllAsync();
        ValueTask<EnterprisePropertySet> GetByIdAsync(Guid id);
        ValueTask<EnterprisePropertySet> CreatePropertySetAsync(EnterprisePropertySet propertySet);
        ValueTask<EnterprisePropertySet> UpdatePropertySetAsync(EnterprisePropertySet propertySet);
        ValueTask<EnterprisePropertySet> CreateOrUpdatePropertySetAsync(EnterprisePropertySet propertySet);
        Task RemovePropertySetAsync(Guid id);
        Task TerminatePropertySetAsync(Guid id);
        ValueTask<EnterprisePropertySet> RestorePropertySetAsync(Guid id);
    }
}

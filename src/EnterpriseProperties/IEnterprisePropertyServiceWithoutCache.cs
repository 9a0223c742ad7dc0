/*
 * Declares the uncached contract for enterprise property definitions and their data types.
 * Definitions are looked up by one or many Guids, created, updated, removed, terminated and
 * restored. Data types can be added or updated, and property archives and definitions including
 * deleted ones can be listed.
 */
using Calrara.Fx.Models.EnterpriseProperties;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.EnterpriseProperties
{
    public interface IEnterprisePropertyServiceWithoutCache
    {
        /// <summary>
        /// Both parameters are optional: includeTypeData defaults to false and hash to an empty
        /// string.
        /// </summary>
        ValueTask<List<EnterprisePropertyDefinition>> GetAllAsync(bool includeTypeData = false, string hash = "");
        ValueTask<EnterprisePropertyDefinition> GetByIdAsync(Guid id);
        ValueTask<List<EnterprisePropertyDefinition>> GetByIdsAsync(List<Guid> ids);
        ValueTask<EnterprisePropertyDefinition> CreatePropertyAsync(EnterprisePropertyDefinition property);
        ValueTask<EnterprisePropertyDefinition> UpdatePropertyAsync(EnterprisePropertyDefinition property);
        Task RemovePropertyAsync(Guid id);
        Task TerminatePropertyAsync(Guid id);
        ValueTask<EnterprisePropertyDefinition> RestorePropertyAsync(Guid id);
        ValueTask<List<EnterprisePropertyDataType>> GetAllDataTypesAsync();
        ValueTask<EnterprisePropertyDataType> AddOrUpdateDataTypeAsync(EnterprisePropertyDataType dataType);
        ValueTask<List<Models.PropertyArchives.PropertyArchive>> GetAllPropertyArchive();
        /// <summary>
        /// The day limit is a nullable int, so callers may pass null.
        /// </summary>
        ValueTask<List<EnterprisePropertyDefinition>> GetAllIncludeDeletedAsync(int? deletedDayLitmit);
    }
}

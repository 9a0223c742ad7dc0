/*
 * Declares operations for enterprise glossaries and their taxonomy mappings. Mappings can be
 * listed for one glossary instance by integer id, updated or removed several at a time through
 * params arrays, and added or updated one at a time. Glossaries can be added from a base model,
 * which returns an instance, and all instances can be listed.
 */
using Calrara.Fx.Models.EnterpriseGlossaries;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.EnterpriseGlossary
{
    public interface IEnterpriseGlossaryTaxonomyService
    {
        Task<IEnumerable<EnterpriseGlossaryTaxonomyMapping>> GetEnterpriseGlossaryTaxonomyMappingsAsync(int enterpriseGlossaryInstanceId);
        Task UpdateEnterpriseGlossaryTaxonomyMappingAsync(params EnterpriseGlossaryTaxonomyMapping[] enterpriseGlossarymappings);
        Task RemoveEnterpriseGlossaryTaxonomyMappingAsync(params Guid[] ids);
        Task<EnterpriseGlossaryInstance> Add(EnterpriseGlossaryBase enterpriseGlossary);
        Task<EnterpriseGlossaryTaxonomyMapping> AddOrUpdateMapping(EnterpriseGlossaryTaxonomyMapping enterpriseGlossaryTaxonomyMapping);
        Task<IEnumerable<EnterpriseGlossaryInstance>> GetAll();
    }
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calrara.Fx.Models.Identities.Synchronization;

namespace Calrara.Fx.Identities
{
    /// <summary>
    /// Handles logging from identity provider runs.
    /// </summary>
    public interface IIdentityProviderRunLogService
    {
        /// <summary>
        /// Insert or update a provider run log.
        /// </summary>
        /// <param name="providerRun">The identity provider run</param>
        Task Upsert(IdentityProviderRunLog providerRun);

        /// <summary>
        /// Retrieve a provider run log by its id.
        /// </summary>
        /// <param name="id">The run id</param>
        Task<IdentityProviderRunLog> GetById(Guid id);

        /// <summary>
        /// Retrieve all identity provider run logs.
        /// </summary>
        /// <param name="providerId">(optional) If supplied, return runs from a specific provider. </param>
        /// <param name="pageNr">Requested data page(starting from 1).</param>
        /// <param name="pageSize">Requested data page size(default: 20).</param>
        /// <param name="sortColumn">Column to sort on.</param>
        /// <param name="sortDesc">Should be sorted on descending.</param>
        Task<(IList<IdentityProviderRunLog> Result, int ResultCount)> GetAll(Guid? providerId, int pageNr, int pageSize, string sortColumn, bool sortDesc);

        /// <summary>
        /// Retieve the last identity provider run log.
        /// </summary>
        /// <param name="providerId">Provider to check.</param>
        Task<IdentityProviderRunLog> GetLastByProviderId(Guid providerId);
    }
}

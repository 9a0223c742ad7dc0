using System;
using System.Threading.Tasks;
using Calrara.Fx.Models.Security.Secrets;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// Secret service handles secrets with encryption
    /// </summary>
    public interface ISecretsService
    {
        /// <summary>
        /// Get service secret
        /// </summary>
        /// <param name="key">Secret key identifier</param>
        /// <param name="serviceId">Calrara servicse identifier which the secret belongs</param>
        /// <returns></returns>
        ValueTask<Secret> GetSecretAsync(string key, Guid serviceId, Guid? profileId = null);

        /// <summary>
        /// Get service secret without masked field values
        /// </summary>
        /// <param name="key">Secret key identifier</param>
        /// <param name="serviceId">Calrara servicse identifier which the secret belongs</param>
        /// <returns></returns>
        ValueTask<Secret> GetSecretExcludeMaskedFieldValuesAsync(string key, Guid serviceId, Guid? profileId = null);

        /// <summary>
        /// Set secret of the service
        /// </summary>
        /// <param name="secret"></param>
        /// <returns></returns>
        ValueTask SetSecretAsync(Secret secret, Guid? profileId = null);

        /// <summary>
        /// Remove Secret for service by key
        /// </summary>
        /// <param name="key">secret key identifier</param>
        /// <returns></returns>
        ValueTask RemoveSecretAsync(string key, Guid serviceId, Guid? profileId = null);
    }
}

using System.Threading.Tasks;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Language;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Models.Tenant;
using Calrara.Fx.Models.Tenant.PropertyBag;
using Calrara.Fx.ServicePropertyBag;

namespace Calrara.Fx.Tenant
{
    /// <summary>
    /// Tenant service interface
    /// </summary>
    public interface ITenantService
    {
        /// <summary>
        /// Get property bag
        /// </summary>
        /// <returns></returns>
        ICalraraPropertyBag<TenantPropertyBagModel> GetPropertyBag();

        /// <summary>
        /// Get default tenant language
        /// </summary>
        /// <returns></returns>
        ValueTask<Language> GetDefaultTenantLanguageAsync();
    }
}

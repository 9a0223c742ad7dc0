using Calrara.Fx.Models.JsonTypes.TypedModels;

namespace Calrara.Fx.Models.Tenant.PropertyBag
{
    /// <summary>
    /// A model stored in the tenant's property bag.
    /// </summary>
    public class TenantPropertyBagModel : CalraraNamedModel
    {
    }
}

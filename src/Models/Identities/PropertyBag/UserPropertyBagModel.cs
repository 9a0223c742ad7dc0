using Calrara.Fx.Models.JsonTypes.TypedModels;

namespace Calrara.Fx.Models.Identities.PropertyBag
{
    /// <summary>
    /// A model stored in a user's property bag.
    /// </summary>
    public class UserPropertyBagModel : CalraraNamedModel
    {
    }
}

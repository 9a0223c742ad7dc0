using Calrara.Fx.Models.JsonTypes.TypedModels;

namespace Calrara.Fx.Models.BusinessProfiles.PropertyBag
{
    /// <summary>
    /// A model stored in a business profile's property bag.
    /// </summary>
    public class BusinessProfilePropertyBagModel : CalraraNamedModel
    {
    }
}

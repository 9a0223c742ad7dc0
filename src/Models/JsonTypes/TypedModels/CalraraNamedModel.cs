using Calrara.Fx.Models.Settings;

namespace Calrara.Fx.Models.JsonTypes.TypedModels
{
    /// <summary>
    /// The base of the typed models a property bag stores.
    /// </summary>
    public class CalraraNamedModel : ICalraraNamedModel
    {
    }
}

using Calrara.Fx.Models.JsonTypes.TypedModels;
using System.Collections.Generic;

namespace Calrara.Fx.ServicePropertyBag
{
    /// <summary>
    /// Defines Properties Bag container with list of PropertyBags
    /// </summary>
    /// <typeparam name="NamedModel"></typeparam>
    public interface IBagValues<NamedModel> where NamedModel : CalraraNamedModel, new()
    {
        /// <summary>
        /// Get all values from service bag including all microservices
        /// </summary>
        IList<NamedModel> Values { get; }

        /// <summary>
        /// Get instanceof model from store by given type
        /// </summary>
        /// <typeparam name="TypedModel"></typeparam>
        /// <returns></returns>
        TypedModel GetModel<TypedModel>() where TypedModel : NamedModel, new();


        /// <summary>
        /// Get values for specific microservice
        /// </summary>
        /// <param name="calraraServiceId"></param>
        /// <returns></returns>
        IList<NamedModel> GetServiceValues(System.Guid calraraServiceId);
    }
}

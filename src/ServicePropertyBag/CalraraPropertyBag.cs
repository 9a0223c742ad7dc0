using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calrara.Fx.Models.Extensions;
using Calrara.Fx.Models.JsonTypes.TypedModels;

namespace Calrara.Fx.ServicePropertyBag
{
    /// <summary>
    /// A property bag kept in the given repository.
    /// </summary>
    internal class CalraraPropertyBag<NamedModel> : ICalraraPropertyBag<NamedModel> where NamedModel : CalraraNamedModel, new()
    {
        private readonly ICalraraPropertyBagRepository<NamedModel> repository;

        public CalraraPropertyBag(ICalraraPropertyBagRepository<NamedModel> repository)
        {
            this.repository = repository;
        }

        public ValueTask<IList<NamedModel>> AddOrUpdateAsync(params NamedModel[] properties) => repository.AddOrUpdateAsync(properties);

        public async ValueTask<IBagValues<NamedModel>> GetAllValuesAsync() => new BagValues<NamedModel>(await repository.GetAllValuesAsync());

        public Task RemoveValuesAsync(params NamedModel[] propertiesToRemove) => repository.RemoveValuesAsync(propertiesToRemove);

        public Task RemoveCalraraServiceValuesAsync(System.Guid calraraServiceId) => repository.RemoveCalraraServiceValuesAsync(calraraServiceId);

        public Task RemoveAllValuesAsync() => repository.RemoveAllValuesAsync();
    }

    /// <summary>
    /// A bag's values, looked up by model type (through the model's name) or by service.
    /// </summary>
    internal class BagValues<NamedModel> : IBagValues<NamedModel> where NamedModel : CalraraNamedModel, new()
    {
        public BagValues(IList<NamedModel> values)
        {
            Values = values;
        }

        public IList<NamedModel> Values { get; }

        /// <summary>
        /// The value named as <typeparamref name="TypedModel"/> names itself, as that type; null
        /// when the bag has none.
        /// </summary>
        public TypedModel GetModel<TypedModel>() where TypedModel : NamedModel, new()
        {
            var name = new TypedModel().Name;
            return Values.FirstOrDefault(v => v.Name == name).CastTo<TypedModel>();
        }

        public IList<NamedModel> GetServiceValues(System.Guid calraraServiceId) => Values.Where(v => v.CalraraServiceId == calraraServiceId).ToList();
    }
}

/*
 * Three interfaces layer a settings property bag over storage. The helper turns an
 * ICalraraNamedModel into one string for storage and rebuilds models from storage entities. It is
 * given a function that pulls the serialized string out of each entity, so it needs no knowledge
 * of the entity's shape. The repository offers add-or-update, read-all and removal of chosen
 * values, of one service's values, or of everything. The bag repeats these operations with params
 * arrays, and its read returns IBagValues, which adds lookup by model type and by service id. The
 * bag requires NamedModel to derive from CalraraNamedModel with a parameterless constructor, while
 * the repository accepts any ICalraraNamedModel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calrara.Fx.Models.JsonTypes.TypedModels;
using Calrara.Fx.Models.Settings;

namespace Calrara.Fx.ServicePropertyBag
{

    /// <summary>
    /// CalraraPropertyBag helper, to share repo functionality
    /// </summary>
    /// <typeparam name="StorageEntity"></typeparam>
    public interface ICalraraPropertyBagRepositoryHelper<StorageEntity>
    {
        /// <summary>
        /// Serialize property into a single string to be stored into storage
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        string SerializeProperty(ICalraraNamedModel property);

        /// <summary>
        /// Create specific model from storage entity
        /// </summary>
        /// <typeparam name="NamedModel"></typeparam>
        /// <param name="entities"></param>
        /// <returns></returns>
        IList<NamedModel> CreateFromEntites<NamedModel>(IList<StorageEntity> entities, System.Func<StorageEntity, string> getSerializedValueFromEntityFunc) where NamedModel : CalraraNamedModel;
    }

    /// <summary>
    /// Represent settings storage repository that provide basic CRUD operation
    /// </summary>
    /// <typeparam name="NamedModel"></typeparam>
    public interface ICalraraPropertyBagRepository<NamedModel> where NamedModel : ICalraraNamedModel
    {
        /// <summary>
        /// Add or Update bulk settings to CalraraSettings Storage
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        ValueTask<IList<NamedModel>> AddOrUpdateAsync(IList<NamedModel> properties);

        /// <summary>
        /// Get list of all saved calrara settings from CalraraSettings Storage
        /// </summary>
        /// <returns></returns>
        ValueTask<IList<NamedModel>> GetAllValuesAsync();

        /// <summary>
        /// Remove calrara service values that are used within a microservice configurations
        /// </summary>
        /// <param name="calraraServiceId"></param>
        /// <returns></returns>
        Task RemoveCalraraServiceValuesAsync(System.Guid calraraServiceId);

        /// <summary>
        /// Remove provided values from the configuration
        /// </summary>
        /// <param name="propertiesToRemove"></param>
        /// <returns></returns>
        Task RemoveValuesAsync(IList<NamedModel> propertiesToRemove);

        /// <summary>
        /// Remove every value
        /// </summary>
        /// <returns></returns>
        Task RemoveAllValuesAsync();
        /// <summary>
        /// Unlike every other repository member, this one takes no arguments and returns a plain
        /// string synchronously rather than a task, so callers can obtain it without awaiting any
        /// storage operation. The bag interface below declares no counterpart, so code that only
        /// holds an ICalraraPropertyBag cannot reach this key and must go through the repository to
        /// get it.
        /// </summary>
        string GetAttachmentPointCacheKey();
    }

    /// <summary>
    /// Represent a bag that contains list the models with conveniated functionality
    /// This service is useful where only information about CalraraPropertyBag is needed. 
    /// </summary>
    /// <typeparam name="NamedModel"></typeparam>
    public interface ICalraraPropertyBag<NamedModel> where NamedModel : CalraraNamedModel, new()
    {
        /// <summary>
        /// Add or Update to property bag
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        ValueTask<IList<NamedModel>> AddOrUpdateAsync(params NamedModel[] properties);

        /// <summary>
        /// Get all values from property bag
        /// </summary>
        /// <returns></returns>
        ValueTask<IBagValues<NamedModel>> GetAllValuesAsync();

        /// <summary>
        /// Remove values from propery bag
        /// </summary>
        /// <param name="propertiesToRemove"></param>
        /// <returns></returns>
        Task RemoveValuesAsync(params NamedModel[] propertiesToRemove);

        /// <summary>
        /// Remove calrara service values that are used within a microservice configurations
        /// </summary>
        /// <param name="calraraServiceId"></param>
        /// <returns></returns>
        Task RemoveCalraraServiceValuesAsync(System.Guid calraraServiceId);

        /// <summary>
        /// Remove all values from propery bag
        /// </summary>
        /// <returns></returns>
        Task RemoveAllValuesAsync();
    }

}

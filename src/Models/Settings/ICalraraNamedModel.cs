namespace Calrara.Fx.Models.Settings
{
    /// <summary>
    /// A model that a property bag repository can store.
    /// </summary>
    public interface ICalraraNamedModel
    {
        /// <summary>
        /// The model's name; a bag holds one value per name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The platform service the value belongs to.
        /// </summary>
        System.Guid CalraraServiceId { get; }
    }
}

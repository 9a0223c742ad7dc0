namespace Calrara.Fx.Models.Settings
{
    /// <summary>
    /// A model that a property bag repository can store.
    /// </summary>
    public interface ICalraraNamedModel
    {
    }
}

namespace Calrara.Fx.Models.VersionedData
{
    /// <summary>
    /// A version of versioned data.
    /// </summary>
    public interface IVersionedData<T>
    {
    }
}

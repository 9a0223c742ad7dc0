namespace Calrara.Fx.Models.VersionedData
{
    /// <summary>
    /// A checked-out version of versioned data.
    /// </summary>
    public interface ICheckedoutVersionedData<T>
    {
    }
}

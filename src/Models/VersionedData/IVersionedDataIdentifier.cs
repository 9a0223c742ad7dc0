namespace Calrara.Fx.Models.VersionedData
{
    /// <summary>
    /// Identifies versioned data.
    /// </summary>
    public interface IVersionedDataIdentifier
    {
    }
}

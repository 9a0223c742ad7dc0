namespace Calrara.Fx.Models.VersionedData
{
    /// <summary>
    /// Information about one version.
    /// </summary>
    public interface IVersionInformation
    {
    }
}

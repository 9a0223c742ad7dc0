namespace Calrara.Fx.Models.VersionedData
{
    /// <summary>
    /// A reference to one version.
    /// </summary>
    public interface IVersionReference
    {
    }
}

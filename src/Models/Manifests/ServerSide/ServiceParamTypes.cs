namespace Calrara.Fx.Models.Manifests.ServerSide
{
    /// <summary>
    /// The type of a service param.
    /// </summary>
    public enum ServiceParamTypes
    {
    }
}

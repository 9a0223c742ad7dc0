namespace Calrara.Fx.Models.ConnectedTenant
{
    /// <summary>
    /// The secret used to authenticate against a connected tenant.
    /// </summary>
    public class ConnectedTenantSecret
    {
    }
}

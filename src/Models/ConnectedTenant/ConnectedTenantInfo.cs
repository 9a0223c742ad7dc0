namespace Calrara.Fx.Models.ConnectedTenant
{
    /// <summary>
    /// Basic information about the current tenant.
    /// </summary>
    public class ConnectedTenantInfo
    {
    }
}

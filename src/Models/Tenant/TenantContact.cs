namespace Calrara.Fx.Models.Tenant
{
    /// <summary>
    /// The tenant's admin and user e-mail contacts.
    /// </summary>
    public class TenantContact
    {
    }
}

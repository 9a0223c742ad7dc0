namespace Calrara.Fx.Models.AzureAd
{
    /// <summary>
    /// The Azure AD environment of a tenant.
    /// </summary>
    public class AzureAdEnvironment
    {
    }
}

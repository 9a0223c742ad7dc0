namespace Calrara.Fx.Models.AzureAd
{
    /// <summary>
    /// An Azure AD group found by a search.
    /// </summary>
    public class AzureAdGroup
    {
    }
}

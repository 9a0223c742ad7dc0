namespace Calrara.Fx.Models.AzureAd
{
    /// <summary>
    /// An Azure AD user found by a search.
    /// </summary>
    public class AzureAdUser
    {
    }
}

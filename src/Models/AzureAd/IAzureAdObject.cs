namespace Calrara.Fx.Models.AzureAd
{
    /// <summary>
    /// An Azure AD directory object.
    /// </summary>
    public interface IAzureAdObject
    {
    }
}

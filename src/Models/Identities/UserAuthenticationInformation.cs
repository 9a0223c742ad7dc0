namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// How a user authenticates.
    /// </summary>
    public class UserAuthenticationInformation
    {
    }
}

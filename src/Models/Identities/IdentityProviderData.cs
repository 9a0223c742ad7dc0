namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// Provider data created for a user from a sign-in.
    /// </summary>
    public class IdentityProviderData
    {
    }
}

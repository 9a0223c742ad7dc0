namespace Calrara.Fx.Security.AuthProviders
{
    /// <summary>
    /// Marker of the services an authentication provider creates.
    /// </summary>
    public interface IAuthProviderService
    {
    }
}

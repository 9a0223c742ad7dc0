namespace Calrara.Fx.Models.Security.Secrets
{
    /// <summary>
    /// A secret of a service.
    /// </summary>
    public class Secret
    {
    }
}

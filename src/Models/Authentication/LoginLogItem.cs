namespace Calrara.Fx.Models.Authentication
{
    /// <summary>
    /// A stored login event.
    /// </summary>
    public class LoginLogItem
    {
    }
}

namespace Calrara.Fx.Models.Authentication
{
    /// <summary>
    /// A login event to store, without an identifier yet.
    /// </summary>
    public class LoginLogItemBase
    {
    }
}

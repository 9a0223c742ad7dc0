namespace Calrara.Fx.Models.Authentication
{
    /// <summary>
    /// Filters and pages a login log query.
    /// </summary>
    public class LoginLogFilter
    {
    }
}

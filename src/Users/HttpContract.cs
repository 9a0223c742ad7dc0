/*
 * Defines only the user service's base route, api/users, inside an outer class that cannot be
 * constructed from outside.
 */
namespace Calrara.Fx.Users;
public sealed class HttpContract
{
    private HttpContract() { }

    public class UserService
    {
        public static class Routes
        {
            public const string BaseRoute = "api/users";
        }
    }
}

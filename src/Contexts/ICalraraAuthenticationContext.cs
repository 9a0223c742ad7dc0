/*
 * Holds two settable flags: one for mobile login, one for anonymous access.
 */
namespace Calrara.Fx.Contexts
{
    public interface ICalraraAuthenticationContext
    {
        bool AllowMobileLogin { get; set; }
        bool AllowAnonymous { get; set; }
    }
}

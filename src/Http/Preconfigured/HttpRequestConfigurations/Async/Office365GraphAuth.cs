namespace Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations.Async
{
    /// <summary>
    /// App-only authentication of Microsoft Graph calls.
    /// </summary>
    public class Office365GraphAppOnlyAuth
    {
    }

    /// <summary>
    /// Signed-in user authentication of Microsoft Graph calls.
    /// </summary>
    public class Office365GraphCurrentUserAuth
    {
    }
}

/*
 * Internal option sets that expose prebuilt request configurations. They are synchronous for
 * service and current-user credentials, and asynchronous for Office 365 Graph app-only and
 * current-user authentication. Each set has a CurrentUserCredentials property of a different type.
 */
using Calrara.Fx.Http.Common;
using Calrara.Fx.Http.Common.RequestConfiguration;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations.Async;


namespace Calrara.Fx.Http.CalraraServiceHttpClient
{
    internal interface ICalraraServiceConfigurationOptions
    {
        IHttpRequestConfiguration<CalraraCurrentServiceCredentials> ServiceCredentials { get; }

        IHttpRequestConfiguration<IncludeUserCredentials> CurrentUserCredentials { get; }

    }

    internal interface IOfficeGraphServiceApiConfigurationOptions
    {
        IAsyncHttpRequestConfiguration<Office365GraphAppOnlyAuth> Office365GraphAppOnlyAuth { get; }

        IAsyncHttpRequestConfiguration<Office365GraphCurrentUserAuth> CurrentUserCredentials { get; }
    }
}

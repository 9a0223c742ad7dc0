/*
 * Supplies the configuration that identifies the calling service by two headers holding its client
 * id and secret.
 */
using Microsoft.Extensions.Options;
using Calrara.Fx.Http.Common.RequestConfiguration;
using Calrara.Fx.Models.AppSettings;

namespace Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;

/// <summary>
/// The service's own identity: the ClientId and ClientSecret headers from the app settings.
/// </summary>
public class CalraraCurrentServiceCredentials : IHttpRequestConfiguration<CalraraCurrentServiceCredentials>
{
    private IOptionsMonitor<CalraraAppSettings> CalraraAppSettings { get; }

    public CalraraCurrentServiceCredentials(IOptionsMonitor<CalraraAppSettings> calraraAppSettings)
    {
        CalraraAppSettings = calraraAppSettings;
    }

    /// <inheritdoc/>
    public HttpRequestConfiguration GetRequestConfig()
    {
        // A new configuration is built on each call and read through CurrentValue, so a reloaded
        // setting shows up in the next request.
        var result = new HttpRequestConfiguration();
        // The client id is turned into text with ToString before it goes in the header.
        result.Headers.Add("ClientId", CalraraAppSettings.CurrentValue.CalraraSecuritySettings.ClientId.ToString());
        result.Headers.Add("ClientSecret", CalraraAppSettings.CurrentValue.CalraraSecuritySettings.ClientSecret);
        return result;
    }
}

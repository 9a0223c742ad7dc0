/*
 * Translation client that calls the service API over a preconfigured HTTP client. The public
 * service forwards each call to a private nested client that implements the contract interface,
 * then returns only the Data of the ApiResponse. Each nested call takes the same four steps: send,
 * ValidateAsync on the HTTP response, read the JSON ApiResponse, EnsureSuccessCode, then return.
 */
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Models.Shared;
using Calrara.Fx.Models.Translation;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace Calrara.Fx.Translation;
internal class TranslatorTextService : ITranslatorTextService
{
    private TranslatorTextServiceHttpClient TranslatorTextHttpClient { get; }

    /// <summary>
    /// The nested client wraps the injected client once and is kept for the lifetime of this
    /// service.
    /// </summary>
    public TranslatorTextService(IConfiguredHttpClient<Http.Preconfigured.HttpClients.Calrara.CalraraServiceApi> calraraHttpClient)
    {
        TranslatorTextHttpClient = new TranslatorTextServiceHttpClient(calraraHttpClient);
    }

    public async ValueTask<IList<TranslationResult>> TranslateAsync(TranslationRequest request)
    {
        var response = await TranslatorTextHttpClient.TranslateAsync(request);
        // Returns Data as deserialized; any failure has already surfaced in the nested client's
        // checks.
        return response.Data;
    }

    public async ValueTask<TranslatorProviderSettings> GetTranslationSettingsAsync()
    {
        var response = await TranslatorTextHttpClient.GetTranslationSettingsAsync();
        return response.Data;
    }
    /// <summary>
    /// Adds GetTranslationSettingsAsync, which is not on the contract interface, so that method can
    /// only be reached through this concrete type.
    /// </summary>
    private class TranslatorTextServiceHttpClient : HttpContract.TranslatorTextService.Interface
    {
        private IConfiguredHttpClient<Http.Preconfigured.HttpClients.Calrara.CalraraServiceApi> CalraraHttpClient { get; }
        public TranslatorTextServiceHttpClient(IConfiguredHttpClient<Http.Preconfigured.HttpClients.Calrara.CalraraServiceApi> calraraHttpClient)
        {
            CalraraHttpClient = calraraHttpClient;
        }

        public async ValueTask<ApiResponse<IList<TranslationResult>>> TranslateAsync(TranslationRequest request)
        {
            // PostAsJsonAsync serializes the request as a JSON body and posts it to
            // "api/translation/translate".
            var httpResponse = await CalraraHttpClient.PostAsJsonAsync(HttpContract.TranslatorTextService.Routes.TranslateAsync, request);
            // The HTTP response is checked before the body is read, and this method's name is
            // passed along.
            await httpResponse.ValidateAsync(nameof(TranslateAsync));
            var response = await httpResponse.Content.ReadAsJsonAsync<ApiResponse<IList<TranslationResult>>>();
            // After the HTTP checks, EnsureSuccessCode is also applied to the deserialized
            // envelope.
            response.EnsureSuccessCode();
            return response;
        }

        public async ValueTask<ApiResponse<TranslatorProviderSettings>> GetTranslationSettingsAsync()
        {
            // ResponseContentRead buffers the whole body before the await completes, so the read
            // on the next lines works from memory.
            var httpResponse = await CalraraHttpClient.GetAsync(HttpContract.TranslatorTextService.Routes.GetTranslationSettingsAsync, HttpCompletionOption.ResponseContentRead);
            await httpResponse.ValidateAsync(nameof(GetTranslationSettingsAsync));
            var response = await httpResponse.Content.ReadAsJsonAsync<ApiResponse<TranslatorProviderSettings>>();
            response.EnsureSuccessCode();
            return response;
        }
    }
}

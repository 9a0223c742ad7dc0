/*
 * Translation contract: routes under api/translation and two interfaces with the same
 * TranslateAsync signature returning results wrapped in ApiResponse. One interface belongs to the
 * text service, the other to the provider API.
 */
using Calrara.Fx.Models.Shared;
using Calrara.Fx.Models.Translation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Translation;
public sealed class HttpContract
{
    private HttpContract() { }

    public class TranslatorTextService
    {
        public interface Interface
        {
            ValueTask<ApiResponse<IList<TranslationResult>>> TranslateAsync(TranslationRequest request);
        }

        /// <summary>
        /// Both routes are used by the private client in TranslatorTextService, but only
        /// TranslateAsync also appears on the interface.
        /// </summary>
        public static class Routes
        {
            public const string BaseRoute = "api/translation";
            public const string TranslateAsync = $"{BaseRoute}/translate";
            public const string GetTranslationSettingsAsync = $"{BaseRoute}/settings";
        }
    }
    public class TranslatorProviderApi
    {
        public interface Interface
        {
            ValueTask<ApiResponse<IList<TranslationResult>>> TranslateAsync(TranslationRequest request);
        }
    }
}

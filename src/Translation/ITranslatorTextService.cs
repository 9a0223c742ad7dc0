using Calrara.Fx.Models.Security;
using Calrara.Fx.Models.Translation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Translation
{
    /// <summary>
    /// Represent a translation service that can translate texts to given multiple languages.
    /// </summary>
    public interface ITranslatorTextService
    {
        /// <summary>
        /// This method will translate texts to desired lang
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        ValueTask<IList<TranslationResult>> TranslateAsync(TranslationRequest request);
        
        /// <summary>
        /// This method will return translator provider settings, such as translation provider endpoint, resource key, headers etc.
        /// </summary>
        ValueTask<TranslatorProviderSettings> GetTranslationSettingsAsync();
    }
}

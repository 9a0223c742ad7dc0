using Calrara.Fx.Models.Authentication;
using Calrara.Fx.Models.MicrosoftSearch;
using Calrara.Fx.Models.Security;
using System.Threading.Tasks;

namespace Calrara.Fx.MicrosoftSearch
{
    /// <summary>
    /// Microsoft search service
    /// </summary>
    public interface IMicrosoftSearchService
    {
        /// <summary>
        /// Gets the MS search result (Serach result returned from Microsoft Search and not Calrara Search).
        /// This API proxies the call to Microsoft SEarch and data might be stored according to caching policies for the given search query.
        /// </summary>
        /// <param name="searchRequestBody">The MSSearchRequestBody</param>
        ValueTask<MSSearchResult> GetMicrosoftSearchResultAsync(MSSearchRequestBody searchRequestBody); 
    }

}

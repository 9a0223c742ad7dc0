namespace Calrara.Fx.Models.MicrosoftSearch
{
    /// <summary>
    /// A search result returned from Microsoft Search.
    /// </summary>
    public class MSSearchResult
    {
    }
}

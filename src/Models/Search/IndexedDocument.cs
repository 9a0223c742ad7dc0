namespace Calrara.Fx.Models.Search
{
    /// <summary>
    /// A document stored in a search index.
    /// </summary>
    public class IndexedDocument
    {
    }
}

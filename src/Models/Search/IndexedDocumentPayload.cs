namespace Calrara.Fx.Models.Search
{
    /// <summary>
    /// A partial document used to update an indexed document.
    /// </summary>
    public class IndexedDocumentPayload
    {
    }
}

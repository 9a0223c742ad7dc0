namespace Calrara.Fx.Models.Search.Tasks
{
    /// <summary>
    /// A search index operation that can be waited on.
    /// </summary>
    public class SearchTask
    {
    }
}

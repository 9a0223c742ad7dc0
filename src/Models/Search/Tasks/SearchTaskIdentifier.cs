namespace Calrara.Fx.Models.Search.Tasks
{
    /// <summary>
    /// Identifies a search task.
    /// </summary>
    public class SearchTaskIdentifier
    {
    }
}

namespace Calrara.Fx.Models.Search
{
    /// <summary>
    /// The outcome of upserting users into search.
    /// </summary>
    public class UpsertUsersResult
    {
    }
}

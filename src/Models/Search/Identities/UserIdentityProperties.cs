namespace Calrara.Fx.Models.Search.Identities
{
    /// <summary>
    /// The properties of a user to upsert into search.
    /// </summary>
    public class UserIdentityProperties
    {
    }
}

using Calrara.Fx.Models.Queries;

namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// A query over users, filtered and ordered on their properties.
    /// </summary>
    public class UserIdentityQuery : ItemQuery
    {
    }
}

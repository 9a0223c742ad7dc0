using Calrara.Fx.Models.Queries;

namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// A query over identities of every type, filtered and ordered on their properties.
    /// </summary>
    public class IdentityQuery : ItemQuery
    {
    }
}

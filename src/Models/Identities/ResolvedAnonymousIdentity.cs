namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// An anonymous identity with its properties.
    /// </summary>
    public class ResolvedAnonymousIdentity : ResolvedIdentity
    {
        public ResolvedAnonymousIdentity()
        {
            Type = IdentityTypes.Anonymous;
        }
    }
}

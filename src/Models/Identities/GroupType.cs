namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// A type of group an identity provider provides.
    /// </summary>
    public class GroupType
    {
    }
}

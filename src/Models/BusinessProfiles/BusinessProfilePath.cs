namespace Calrara.Fx.Models.BusinessProfiles
{
    /// <summary>
    /// A path that belongs to a business profile.
    /// </summary>
    public class BusinessProfilePath
    {
    }
}

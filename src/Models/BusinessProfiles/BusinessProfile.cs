namespace Calrara.Fx.Models.BusinessProfiles
{
    /// <summary>
    /// A business profile.
    /// </summary>
    public class BusinessProfile
    {
    }
}

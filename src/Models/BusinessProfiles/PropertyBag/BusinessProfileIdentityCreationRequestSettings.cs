namespace Calrara.Fx.Models.BusinessProfiles.PropertyBag
{
    /// <summary>
    /// A business profile's settings for identity creation requests.
    /// </summary>
    public class BusinessProfileIdentityCreationRequestSettings
    {
    }
}

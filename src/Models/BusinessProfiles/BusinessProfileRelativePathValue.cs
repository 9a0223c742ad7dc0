namespace Calrara.Fx.Models.BusinessProfiles
{
    /// <summary>
    /// A relative path of a business profile.
    /// </summary>
    public class BusinessProfileRelativePathValue
    {
    }
}

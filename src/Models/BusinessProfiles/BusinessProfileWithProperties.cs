namespace Calrara.Fx.Models.BusinessProfiles
{
    /// <summary>
    /// Business profiles with a property's value in every language.
    /// </summary>
    public class BusinessProfileWithProperties
    {
    }
}

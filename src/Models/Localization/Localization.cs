namespace Calrara.Fx.Models.Localization
{
    /// <summary>
    /// A localization property defined by the tenant.
    /// </summary>
    public class UserdefinedLocalizationProperty
    {
    }

    /// <summary>
    /// The localized texts of one language.
    /// </summary>
    public class CalraraLocalizationData
    {
    }
}

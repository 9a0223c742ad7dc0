namespace Calrara.Fx.Models.Language
{
    /// <summary>
    /// A text with a value per language.
    /// </summary>
    public class MultilingualString
    {
    }

    /// <summary>
    /// The tenant's settings for multilingual texts.
    /// </summary>
    public class MultilingualSettings
    {
    }
}

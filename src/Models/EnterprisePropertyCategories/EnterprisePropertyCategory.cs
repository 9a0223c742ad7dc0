namespace Calrara.Fx.Models.EnterprisePropertyCategories
{
    /// <summary>
    /// A category that groups enterprise properties.
    /// </summary>
    public class EnterprisePropertyCategory
    {
    }
}

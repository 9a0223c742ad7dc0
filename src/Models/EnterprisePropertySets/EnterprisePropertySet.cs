namespace Calrara.Fx.Models.EnterprisePropertySets
{
    /// <summary>
    /// A named set of enterprise properties.
    /// </summary>
    public class EnterprisePropertySet
    {
    }
}

namespace Calrara.Fx.Models.TargetingFilter
{
    /// <summary>
    /// The targeting of an item: which targeting property values it is meant for.
    /// </summary>
    public class TargetingFilterData
    {
    }
}

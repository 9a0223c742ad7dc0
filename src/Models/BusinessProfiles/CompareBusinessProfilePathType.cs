namespace Calrara.Fx.Models.BusinessProfiles
{
    /// <summary>
    /// Which business profile url a path lookup compares with.
    /// </summary>
    public enum CompareBusinessProfilePathType
    {
        /// <summary>
        /// The url relative to the intranet.
        /// </summary>
        IntranetRelative
    }
}

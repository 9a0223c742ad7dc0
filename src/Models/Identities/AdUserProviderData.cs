namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// What Azure AD keeps about a user.
    /// </summary>
    public class AdUserProviderData
    {
        /// <summary>
        /// True for a guest from another directory.
        /// </summary>
        public bool IsExternal { get; set; }
    }
}

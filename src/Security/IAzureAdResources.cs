namespace Calrara.Fx.Security
{
    /// <summary>
    /// Gives the Azure AD resource names to use, either by default or for a given provider id.
    /// </summary>
    public interface IAzureAdResources
    {
        /// <summary>
        /// Gets the primary resources
        /// </summary>
        string[] GetPrimaryResources();
        /// <summary>
        /// Gets the primary resources
        /// </summary>
        string[] GetPrimaryResources(string providerId);
    }
}

using System.Collections;
using System.Collections.Generic;

namespace Calrara.Fx.Security.AzureAdResourceProviders
{
    /// <summary>
    /// Represents service for azure resouce provider
    /// </summary>
    public interface IAzureAdResourceProvider
    {
        /// <summary>
        /// Provider Id which must be unique
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Get primary resources e.g. Management, MS Graph etc.
        /// </summary>
        IEnumerable<string> PrimaryResources { get; }
    }
}

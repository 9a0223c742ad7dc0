namespace Calrara.Fx.Contexts.Scoped
{
    /// <summary>
    /// Base scoped context from which all other scoped contexts inherits from.
    /// </summary>
    public interface ICalraraScopedContext
    {

        /// <summary>
        /// Azure AD id of the requested item.
        /// </summary>
        string AzureId { get; }
        /// <summary>
        /// Client id of the client if the parameter has been set on the scoped context provider
        /// </summary>
        string ClientId { get; }

        /// <summary>
        /// Client secret of the client if the parameter has been set on the scoped context provider
        /// </summary>
        string ClientSecret { get; }
        /// <summary>
        /// Service id that has requested this information.
        /// </summary>
        string ServiceId { get; }

        /// <summary>
        /// The language of the request.
        /// </summary>
        string Language { get; }

        /// <summary>
        /// The id of the business profile.
        /// </summary>
        System.Guid BusinessProfileId { get; }

        /// <summary>
        /// The if of the app instance
        /// </summary>
        System.Guid AppInstanceId { get; }

        /// <summary>
        /// Whether or not this request is a system update.
        /// </summary>
        bool IsSystemUpdate { get; }
    }
}

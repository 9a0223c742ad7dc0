namespace Calrara.Fx.Contexts.Scoped
{
    /// <summary>
    /// Base scoped context from which all other scoped contexts inherits from.
    /// </summary>
    public interface ICalraraScopedContextProvider
	{

        /// <summary>
        /// Azure AD id of the requested item.
        /// </summary>
        string AzureId { set; }

        /// <summary>
        /// Client id will only be set if it has been requested as context param.
        /// </summary>
        string ClientId { set; }

        /// <summary>
        /// Client secret will only be set if it has been requested as context param.
        /// </summary>
        string ClientSecret { set; }
        /// <summary>
        /// Service id that has requested this information.
        /// </summary>
        string ServiceId { set; }

        /// <summary>
        /// The language of the request.
        /// </summary>
        string Language { set; }
        /// <summary>
        /// The id of the business profile.
        /// </summary>
        System.Guid BusinessProfileId { set; }

        /// <summary>
        /// The if of the app instance
        /// </summary>
        System.Guid AppInstanceId { set; }

        /// <summary>
        /// Whether or not this request is a system update.
        /// </summary>
        bool IsSystemUpdate { set; }
    }
}

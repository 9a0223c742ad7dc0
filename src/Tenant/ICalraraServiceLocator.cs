using System;
using System.Collections.Generic;

namespace Calrara.Fx.Tenant
{
    /// <summary>
    /// Represent a service that can return a service url that are configured within the current instance
    /// </summary>
    public interface ICalraraServiceLocator
    {
        /// <summary>
        /// Get internal calrara service url
        /// </summary>
        /// <param name="serviceId"></param>
        /// <returns></returns>
        string GetUrl(Guid serviceId);
        
        /// <summary>
        /// Get external calrara service url
        /// </summary>
        /// <param name="serviceId"></param>
        /// <returns></returns>
        string GetExternalUrl(Guid serviceId);
        
        /// <summary>
        /// Get calrara service url's access token
        /// </summary>
        /// <param name="serviceId"></param>
        /// <returns></returns>
        string GetToken(Guid serviceId);

        /// <summary>
        /// Replace tokens with service urls in value
        /// </summary>
        /// <param name="content"></param>
        /// <param name="useExternalUrl"></param>
        /// <returns></returns>
        string ReplaceTokenWithUrl(string content, bool useExternalUrl = true);

        /// <summary>
        /// Replace url(s) with tokens.
        /// This method is used when value that is set have used a specific URL for a service.
        /// This method will then find the URL regardless of which environment/serivce URL that are used and replace that with the service Token.
        /// So when next request to the same service with the same token is applied it will then replace with the service 
        /// url within the current environment (ex sandbox => dev)
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        string ReplaceUrlWithToken(string content);

        /// <summary>
        /// Get registered extension id by service id
        /// </summary>
        /// <param name="serviceId"></param>
        /// <returns>returns extension id or null when there is no exteinion</returns>
        Guid? GetExtensionIdByServiceId(Guid serviceId);

        /// <summary>
        /// Get all relatd serviceIds of a given extension or service
        /// </summary>
        /// <param name="extensionIdOrServiceId"></param>
        /// <returns></returns>
        List<Guid> GetRelatedServiceIds(Guid extensionIdOrServiceId);
    }
}

using System;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// A service registration that can build its service.
    /// </summary>
    public interface ICalraraServiceDescriptor<T>
    {
        /// <summary>
        /// Builds the service as the registration says.
        /// </summary>
        T GetInstance(IServiceProvider provider);
    }
}

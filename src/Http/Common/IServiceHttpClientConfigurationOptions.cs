using System.Net.Http;
using System.Runtime.CompilerServices;
using Calrara.Fx.Http.Common.RequestConfiguration;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;
using Calrara.Fx.Localization;
using Calrara.Fx.Models.Localization;

namespace Calrara.Fx.Http.Common
{
    /// <summary>
    /// Gives service-specific configuration options by interface type.
    /// </summary>
    public interface IServiceHttpClientConfigurationOptions
    {
        /// <summary>
        /// Get Calrara app specific service configuration factory options. E.g Azurefunction, AzurestorageClient, MicrosoftGraph.
        /// </summary>
        TOptions GetServiceImplemenationInterface<TOptions>() where TOptions : class;
    }


}

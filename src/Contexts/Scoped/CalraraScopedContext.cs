using System;

namespace Calrara.Fx.Contexts.Scoped
{
    /// <summary>
    /// The base scoped context, filled from the scope's parameters of the same names.
    /// </summary>
    public class CalraraScopedContext : ICalraraScopedContext, ICalraraScopedContextProvider
    {
        public string AzureId { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string ServiceId { get; set; }
        public string Language { get; set; }
        public Guid BusinessProfileId { get; set; }
        public Guid AppInstanceId { get; set; }
        public bool IsSystemUpdate { get; set; }
    }
}

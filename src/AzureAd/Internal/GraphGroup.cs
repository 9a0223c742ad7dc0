using Calrara.Fx.Models.Language;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calrara.Fx.AzureAd.Internal
{
    /// <summary>
    /// Group from microsoft entra extended with fields not returned from microsoft graph via default selects.
    /// </summary>
    internal class GraphGroup
    {
        /// <summary>
        /// Property names follow the graph group fields so the JSON binds by name.
        /// </summary>
        public Guid Id { get; set; }
        public string? DisplayName { get; set; }
        /// <summary>
        /// Null when graph did not return the field, which differs from an empty list.
        /// </summary>
        public List<string>? GroupTypes { get; set; }
        public string? Mail { get; set; }
        public string? Visibility { get; set; }
    }
}

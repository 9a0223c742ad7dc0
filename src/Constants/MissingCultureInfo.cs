using System.Collections.Generic;

namespace Calrara.Fx.Constants
{
    /// <summary>
    /// Cultures a tenant may use that the platform's culture data does not hold.
    /// </summary>
    public static class MissingCultureInfo
    {
        /// <summary>
        /// A culture given by hand.
        /// </summary>
        public class MissingCulture
        {
            public int LCID { get; set; }
            public string Name { get; set; }
            public string NativeName { get; set; }
        }

        /// <summary>
        /// Southern and Lule Sami (Norway).
        /// </summary>
        public static readonly List<MissingCulture> List = new()
        {
            new MissingCulture { LCID = 6203, Name = "sma-NO", NativeName = "åarjelsaemiengïele (Nöörje)" },
            new MissingCulture { LCID = 4155, Name = "smj-NO", NativeName = "julevusámegiella (Vuodna)" }
        };
    }
}

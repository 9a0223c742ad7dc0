using System.Collections.Generic;

namespace Calrara.Fx.Models.SystemEmail
{
    /// <summary>
    /// An e-mail the system sends.
    /// </summary>
    public class EmailMessage
    {
        /// <summary>
        /// The recipients' addresses.
        /// </summary>
        public List<string> To { get; set; } = new List<string>();

        public string Subject { get; set; }

        public string Body { get; set; }
    }
}

using System;

namespace Calrara.Fx.Models.Tags
{
    /// <summary>
    /// A named tag.
    /// </summary>
    public class Tag
    {
        /// <summary>
        /// The tag's id, given by the platform.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The tag's name.
        /// </summary>
        public string Name { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace Calrara.Fx.Models.TargetingProperties
{
    /// <summary>
    /// The values a user gets from one targeting property.
    /// </summary>
    public interface ITargetingPropertyResult
    {
        /// <summary>
        /// The targeting property's id.
        /// </summary>
        Guid PropertyId { get; }

        /// <summary>
        /// The names of the values whose filter the user matches.
        /// </summary>
        List<string> Terms { get; }
    }

    /// <inheritdoc/>
    public class TargetingPropertyResult : ITargetingPropertyResult
    {
        /// <inheritdoc/>
        public Guid PropertyId { get; set; }

        /// <inheritdoc/>
        public List<string> Terms { get; set; } = new List<string>();
    }

    /// <summary>
    /// A user's results of every targeting property, and whether they could be worked out.
    /// </summary>
    public class TargetingPropertyResultWithStatus
    {
        /// <summary>
        /// Whether the user was found.
        /// </summary>
        public TargetingPropertyResultStatus Status { get; set; }

        /// <summary>
        /// One result per targeting property; empty when the user was not found.
        /// </summary>
        public List<TargetingPropertyResult> Results { get; set; } = new List<TargetingPropertyResult>();
    }

    /// <summary>
    /// How a user's targeting results came out.
    /// </summary>
    public enum TargetingPropertyResultStatus
    {
        /// <summary>
        /// The results were worked out from the user's properties.
        /// </summary>
        Resolved,
        /// <summary>
        /// The platform knows no such user.
        /// </summary>
        UserNotFound
    }
}

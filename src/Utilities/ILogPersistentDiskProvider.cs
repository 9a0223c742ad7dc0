/*
 * Exposes one optional resource id for the log disk.
 */
using System;

namespace Calrara.Fx.Utilities
{
    /// <summary>
    /// Represent the log file provider service that can return the persistent disk
    /// </summary>
    public interface ILogPersistentDiskProvider
    {
        /// <summary>
        /// Nullable, so callers must handle a missing id.
        /// </summary>
        Guid? ResourceId { get; }
    }
}

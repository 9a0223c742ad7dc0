/*
 * Holds obsolete checks of which backend runtime a Calrara context runs on. Each check compares
 * the environment's BackendRuntime.Value with the Value of a CalraraBackendRuntimes entry. The two
 * extension methods take the environment context directly, while IsOnprem and IsOnline reach it
 * through ICalraraContext.Environment.
 */
using Calrara.Fx.Contexts;
using Calrara.Fx.Models.Contexts;
using Calrara.Fx.Models.Environment;
using Calrara.Fx.Models.Extensions;
using System;
using static Calrara.Fx.Models.Environment.EnvironmentType;

namespace Calrara.Fx.Utilities
{
    [Obsolete("Use CalraraBackendRuntimes.IsBackendM365() and CalraraBackendRuntimes.IsBackendSharePointServer() instead")]
    public static class EnvironmentUtils
    {
        [Obsolete]
        public static bool IsOnprem(ICalraraContext calraraContext)
        {
            // The comparison uses the Value members, not the runtime objects, so separate
            // instances with equal values match. A null context, Environment or BackendRuntime
            // throws NullReferenceException.
            return calraraContext.Environment.BackendRuntime.Value == CalraraBackendRuntimes.SharePointServer.Value;
        }

        [Obsolete]
        public static bool IsOnline(ICalraraContext calraraContext)
        {
            return calraraContext.Environment.BackendRuntime.Value == CalraraBackendRuntimes.M365.Value;
        }

        [Obsolete("Use CalraraBackendRuntimes.IsBackendSharePointServer() instead")]
        public static bool IsBackendSharePointServer(this CalraraEnvironmentContext calraraEnvironmentContext)
        {
            return calraraEnvironmentContext.BackendRuntime.Value == CalraraBackendRuntimes.SharePointServer.Value;
        }

        [Obsolete("Use CalraraBackendRuntimes.IsBackendM365() instead")]
        public static bool IsBackendM365(this CalraraEnvironmentContext calraraEnvironmentContext)
        {
            // Any other runtime value returns false; these checks do not report unknown runtimes
            // separately.
            return calraraEnvironmentContext.BackendRuntime.Value == CalraraBackendRuntimes.M365.Value;
        }
    }
}

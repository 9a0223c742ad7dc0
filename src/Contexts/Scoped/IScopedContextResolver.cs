using System.Collections.Generic;

namespace Calrara.Fx.Contexts.Scoped
{
    /// <summary>
    /// Resolves contexts to use in the current scope.
    /// </summary>
    public interface IScopedContextResolver
	{
        /// <summary>
        /// Read-only view of the parameters resolved for this scope.
        /// </summary>
        IReadOnlyDictionary<string, string> Parameters { get; }
        /// <summary>
        /// The new() constraint lets the resolver build the context when none exists yet.
        /// </summary>
        T GetScopedContext<T>() where T : class, new();
        T GetScopedContext<T>(Dictionary<string, string> contextParams) where T : class, new();

        /// <summary>
        /// Returns a value for each requested name; an empty request gives an empty dictionary.
        /// </summary>
        Dictionary<string, string> GetParamValues(params string[] paramNames);

    }
}

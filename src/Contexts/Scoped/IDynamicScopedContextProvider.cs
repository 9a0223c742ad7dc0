using System.Collections.Generic;

namespace Calrara.Fx.Contexts.Scoped
{
    /// <summary>
    /// Parameters can be changed at runtime; setting a name that already exists replaces its value.
    /// </summary>
    public interface IDynamicScopedContextProvider
    {
        /// <summary>
        /// Get all the parameters set with the current <see cref="IScopedContextProvider"/>
        /// </summary>
        IReadOnlyDictionary<string, string> Parameters { get; }

        /// <summary>
        /// Sets every pair in the dictionary; a name already present is overwritten.
        /// </summary>
        void SetParameters(IDictionary<string, string> parameters);
        void SetParameter(string paramName, string paramValue);
    }
}

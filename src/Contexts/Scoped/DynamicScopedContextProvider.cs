/*
 * Keeps the scope's run-time parameters in one case-insensitive dictionary; setters overwrite, so
 * the last value set for a name wins, and readers of Parameters see each change at once.
 */
using System;
using System.Collections.Generic;

namespace Calrara.Fx.Contexts.Scoped
{
    /// <summary>
    /// Parameters set at run time for the current scope; names ignore case.
    /// </summary>
    internal class DynamicScopedContextProvider : IDynamicScopedContextProvider
    {
        private readonly Dictionary<string, string> parameters = new(StringComparer.OrdinalIgnoreCase);

        public IReadOnlyDictionary<string, string> Parameters => parameters;

        public void SetParameters(IDictionary<string, string> parameters)
        {
            // Here parameters is the argument, which hides the field.
            foreach (var (name, value) in parameters)
                SetParameter(name, value);
        }

        public void SetParameter(string paramName, string paramValue)
        {
            parameters[paramName] = paramValue;
        }
    }
}

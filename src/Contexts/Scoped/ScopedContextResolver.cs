using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Calrara.Fx.Contexts.Scoped
{
    /// <summary>
    /// Gives each parameter the value set on the dynamic provider, else the first non-empty value
    /// of the host's providers, else an empty string; values are read when asked for.
    /// </summary>
    internal class ScopedContextResolver : IScopedContextResolver
    {
        private IDynamicScopedContextProvider DynamicProvider { get; }
        private IEnumerable<IScopedContextProvider> Providers { get; }

        public ScopedContextResolver(IDynamicScopedContextProvider dynamicProvider, IEnumerable<IScopedContextProvider> providers)
        {
            DynamicProvider = dynamicProvider;
            Providers = providers;
        }

        public IReadOnlyDictionary<string, string> Parameters => DynamicProvider.Parameters;

        public T GetScopedContext<T>() where T : class, new() => GetScopedContext<T>(new Dictionary<string, string>());

        /// <summary>
        /// A new T whose public settable properties get the parameter of the same name, converted
        /// to the property's type; the given parameters come first.
        /// </summary>
        public T GetScopedContext<T>(Dictionary<string, string> contextParams) where T : class, new()
        {
            var context = new T();
            var given = new Dictionary<string, string>(contextParams, StringComparer.OrdinalIgnoreCase);
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite))
            {
                var value = given.TryGetValue(property.Name, out var givenValue) ? givenValue : GetParamValue(property.Name);
                if (!string.IsNullOrEmpty(value))
                    property.SetValue(context, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(value));
            }
            return context;
        }

        public Dictionary<string, string> GetParamValues(params string[] paramNames)
        {
            return paramNames.Distinct().ToDictionary(name => name, GetParamValue);
        }

        private string GetParamValue(string paramName)
        {
            if (DynamicProvider.Parameters.TryGetValue(paramName, out var value))
                return value;

            return Providers.Select(p => p.GetParamValue(paramName)).FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? string.Empty;
        }
    }
}

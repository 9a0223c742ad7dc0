using System.Collections.Generic;

namespace Calrara.Fx.Contexts.Scoped
{
    /// <summary>
    /// Provides scoped context for that given scope you the provider is registered.
    /// </summary>
    public interface IScopedContextProvider
	{
        /// <summary>
        /// Provides named parameters which should be expanded upon when the <see cref="ScopedContextAttribute" /> with ProvideParam flags are invoked.
        /// </summary>
        /// <param name="paramNames">ParamNames with values configured for this provider scope. Scoped context objects will return <see cref="string.Empty"/> for each entry if not set.</param>
        Dictionary<string, string> GetParams(IReadOnlyList<string> paramNames);
        /// <summary>
        /// Single-name form of GetParams, where a name with no value resolves to an empty string.
        /// </summary>
        string GetParamValue(string paramName);
    }
    /// <summary>
    /// Connects a scoped binding to the type of its parameter context.
    /// </summary>
    internal interface IScopedContextBinding
    {
        System.Type ParamContextType { get; }
    }
}

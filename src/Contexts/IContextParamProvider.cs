/*
 * Exposes a read-only list of the parameter names a provider supplies.
 */
using System.Collections.Generic;

namespace Calrara.Fx.Contexts
{
    public interface IContextParamProvider
    {
        IReadOnlyList<string> ParamNames { get; }
    }
}

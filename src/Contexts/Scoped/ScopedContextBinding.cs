using System;

namespace Calrara.Fx.Contexts.Scoped
{
    /// <summary>
    /// Records a parameter context type registered with AddCalraraParamScopedContext.
    /// </summary>
    internal class ScopedContextBinding : IScopedContextBinding
    {
        public ScopedContextBinding(Type paramContextType)
        {
            ParamContextType = paramContextType;
        }

        public Type ParamContextType { get; }
    }
}

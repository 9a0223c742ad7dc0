/*
 * Runs the task factory once, on first Value access, and lets callers await the AsyncLazy instance
 * itself through GetAwaiter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Calrara.Fx
{
    public class AsyncLazy<T> : Lazy<Task<T>>
    {
        public AsyncLazy(Func<Task<T>> taskFactory) : base(taskFactory)
        {
        }

        public TaskAwaiter<T> GetAwaiter()
        {
            return Value.GetAwaiter();
        }
    }
}

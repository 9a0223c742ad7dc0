using System;
using System.Threading.Tasks;

namespace System.Threading.Tasks
{
    public static class TaskExtensions
    {
        /// <summary>
        /// "Safely" awaits the given task in a "fire and forget" manner, while handling any uncaught exceptions gracefully. If an error occurs, an optional error handler can be called.
        /// </summary>
        /// <param name="task"></param>
        /// <param name="errorHandler"></param>
        public static async void SafeFireAndForget(this Task task, Action<Exception> errorHandler = null)
        {
            try
            {
                await task;
            }
            catch (Exception e)
            {
                errorHandler?.Invoke(e);
            }
        }

        /// <summary>
        /// "Safely" awaits the given task in a "fire and forget" manner, while handling any uncaught exceptions gracefully. If an error occurs, an optional error handler can be called.
        /// </summary>
        /// <param name="task"></param>
        /// <param name="errorHandler"></param>
        public static async void SafeFireAndForget(this ValueTask task, Action<Exception> errorHandler = null)
        {
            try
            {
                await task;
            }
            catch (Exception e)
            {
                errorHandler?.Invoke(e);
            }
        }
    }
}

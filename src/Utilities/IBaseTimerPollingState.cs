using System;
using System.Threading.Tasks;

namespace Calrara.Fx.Utilities
{
    /// <summary>
    /// Describes the base interface for the polling timer state which will be used as the function parameter
    /// when the <see cref="PollingTimerCallback"/> function is called
    /// </summary>
    public interface IBaseTimerPollingState<T>
    {
        /// <summary>
        /// If needed, (eg when keep alive at the polling timer is not needed) then stop the timer
        /// <see cref="TimerUtils.PollingForActionCompletedAsync{T}"/>
        /// </summary>
        bool ShouldStop { get; set; }

        /// <summary>
        /// If needed, update the result and it will be reflected in the <see cref="TimerUtils.PollingForActionCompletedAsync{T}"/>
        /// </summary>
        T Result { get; set; }
    }

    /// <summary>
    /// Delegate for the callback used for the polling timer
    /// </summary>
    /// <param name="timerState">Polling timer state</param>
    /// <returns></returns>
    public delegate Task PollingTimerCallback<T>(IBaseTimerPollingState<T> timerState);
}

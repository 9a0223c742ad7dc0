/*
 * Runs an async callback again and again until it sets ShouldStop on the shared state, throws, or
 * the timeout passes, and then returns the Result the callback stored. A new state object for each
 * run carries the start time, stop flag, result and any caught exception between the loop and the
 * callback.
 */
using System;
using System.Threading.Tasks;

namespace Calrara.Fx.Utilities;

internal class BaseTimerPollingState<T> : IBaseTimerPollingState<T>
{
    public BaseTimerPollingState()
    {
        StartTime = DateTimeOffset.UtcNow;
    }

    public DateTimeOffset StartTime { get; }
    public bool ShouldStop { get; set; }
    public Exception Exception { get; set; }
    public T Result { get; set; }
}

public static class TimerUtils
{
    public static async ValueTask<T> PollingForActionCompletedAsync<T>(PollingTimerCallback<T> timerCallback,
        int intervalSeconds, int timeoutSeconds, int delaySeconds = 0)
    {
        var timerState = new BaseTimerPollingState<T>();

        await Task.Delay(delaySeconds * 1000);
        while (!timerState.ShouldStop)
        {
            try
            {
                await timerCallback(timerState);

                // Elapsed time counts from state creation, so the initial delay uses up part of
                // the timeout. It is checked only after a callback returns, so the callback always
                // runs at least once. Example: with interval 5 and timeout 12, calls run near 0,
                // 5, 10 and 15 seconds, and polling stops after the last one.
                var elapsedSeconds = (DateTimeOffset.UtcNow - timerState.StartTime).TotalSeconds;
                if (elapsedSeconds > timeoutSeconds)
                {
                    timerState.ShouldStop = true;
                }
            }
            catch (Exception ex)
            {
                timerState.ShouldStop = true;
                timerState.Exception = ex;
            }

            if (!timerState.ShouldStop)
            {
                await Task.Delay(intervalSeconds * 1000);
            }
        }

        if (timerState.Exception != null)
        {
            // A callback exception ends polling and is rethrown here, while a timeout just returns
            // whatever Result holds, possibly default(T).
            throw timerState.Exception;
        }

        return timerState.Result;
    }
}

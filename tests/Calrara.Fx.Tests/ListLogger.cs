/*
 * Is both the logger provider and the logger, so every category writes into one Entries list. Each
 * entry is the formatted message, ": ", and the exception message, which is empty when there is
 * none.
 */
using Microsoft.Extensions.Logging;

namespace Calrara.Fx.Tests
{
    /// <summary>
    /// Keeps "message: exception message" of each entry, from every category it logs for.
    /// </summary>
    public class ListLogger : ILogger, ILoggerProvider
    {
        public List<string> Entries { get; } = new();
        public ILogger CreateLogger(string categoryName) => this;
        public IDisposable BeginScope<TState>(TState state) where TState : notnull => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // Loggers may be called from several threads at once, so adds to the list are
            // serialized.
            lock (Entries)
                Entries.Add(formatter(state, exception) + ": " + exception?.Message);
        }
        public void Dispose() { }
    }
}

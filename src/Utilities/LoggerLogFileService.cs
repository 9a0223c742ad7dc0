using Microsoft.Extensions.Logging;

namespace Calrara.Fx.Utilities
{
    /// <summary>
    /// The default log file service when the host gives none: each writer writes its lines to the
    /// logger of its category.
    /// </summary>
    internal class LoggerLogFileService : ILogFileService
    {
        private readonly ILoggerFactory loggerFactory;

        public LoggerLogFileService(ILoggerFactory loggerFactory)
        {
            this.loggerFactory = loggerFactory;
        }

        public ILogFileWriter CreateWriter(string logCategory) => new Writer(logCategory, loggerFactory.CreateLogger(logCategory));

        private class Writer : ILogFileWriter
        {
            private readonly ILogger logger;

            public Writer(string logCategory, ILogger logger)
            {
                LogCategory = logCategory;
                this.logger = logger;
            }

            public string LogCategory { get; }

            public void WriteLine(string value) => logger.LogInformation("{Line}", value);
        }
    }
}

namespace Calrara.Fx.Utilities
{
    /// <summary>
    /// provide persistant disk file writer service
    /// </summary>
    public interface ILogFileWriter
    {
        /// <summary>
        /// Log category
        /// </summary>
        string LogCategory { get; }

        /// <summary>
        /// Write line to persistant disk log file
        /// </summary>
        /// <param name="value"></param>
        void WriteLine(string value);
    }
}

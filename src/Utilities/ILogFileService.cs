namespace Calrara.Fx.Utilities
{
    /// <summary>
    /// Provide a service for using log file.<br />
    /// Note: This can only be used with master service. 
    /// </summary>
    public interface ILogFileService
    {
        /// <summary>
        /// Create writer with category
        /// </summary>
        /// <param name="logCategory"></param>
        /// <returns></returns>
        ILogFileWriter CreateWriter(string logCategory);
    }
}

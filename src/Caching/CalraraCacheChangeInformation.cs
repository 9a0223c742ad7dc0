namespace Calrara.Fx.Caching
{
    /// <summary>
    /// One link of a change chain: the key that changed and why.
    /// </summary>
    public class CalraraCacheChangeInformation
    {
        /// <summary>
        /// The cache key that changed.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Why it changed.
        /// </summary>
        public CalraraCacheChangeReason Reason { get; set; }
    }
}

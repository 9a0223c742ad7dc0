/*
 * Wraps photo bytes; Data is set once in the constructor and is read-only after that.
 */
namespace Calrara.Fx.AzureAd.Internal
{
    /// <summary>
    /// Photo result
    /// </summary>
    internal class PhotoResult
    {
        public PhotoResult(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}

/*
 * Numbered from one, so the default zero value matches neither mode.
 */
namespace Calrara.Fx.ServicePropertyBag
{
    /// <summary>
    /// Represent property bag operation mode
    /// </summary>
    public enum CalraraPropertyBagOperationMode
    {
        /// <summary>
        /// Must Be the last mode to be initailized
        /// </summary>
        Slave = 1,
        /// <summary>
        /// Implicitly 2, following Slave.
        /// </summary>
        Master
    }
}

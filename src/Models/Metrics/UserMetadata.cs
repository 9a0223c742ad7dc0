namespace Calrara.Fx.Models.Metrics
{
    /// <summary>
    /// Metadata about the user that a message is sent for.
    /// </summary>
    public class UserMetadata
    {
    }
}

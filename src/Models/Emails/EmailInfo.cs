namespace Calrara.Fx.Models.Emails
{
    /// <summary>
    /// Describes one e-mail to send.
    /// </summary>
    public class EmailInfo
    {
    }
}

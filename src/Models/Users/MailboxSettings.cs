namespace Calrara.Fx.Models.Users
{
    /// <summary>
    /// A user's mailbox settings.
    /// </summary>
    public class MailboxSettings
    {
    }
}

/*
 * Declares one asynchronous operation that sends an email described by an EmailInfo model.
 */
using System.Threading.Tasks;
using Calrara.Fx.Models.Emails;

namespace Calrara.Fx.Emails
{
    public interface IEmailService
    {
        ValueTask SendEmailAsync(EmailInfo emailInfo);
    }
}

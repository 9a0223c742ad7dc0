using Calrara.Fx.Models.SystemEmail;
using System.Threading.Tasks;

namespace Calrara.Fx.SystemEmail
{
    /// <summary>
    /// Represents an system email service that hosted inside tenant service
    /// </summary>
    public interface ISystemEmailService
    {
        /// <summary>
        /// Send email from system
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        Task SendAsync(EmailMessage msg);


    }
}

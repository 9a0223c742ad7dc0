/*
 * Declares the HTTP contract for system email: one send operation that returns an ApiResponse, and
 * the route strings it uses, nested inside a container class with a private constructor.
 */
using System.Threading.Tasks;
using Calrara.Fx.Models.Shared;
using Calrara.Fx.Models.SystemEmail;

namespace Calrara.Fx.SystemEmail
{
  public sealed class HttpContract
  {
    private HttpContract() { }
    public class SystemEmailService
    {
      public SystemEmailService() { }
      public interface Interface
      {
        ValueTask<ApiResponse> SendEmailAsync(EmailMessage emailMessage);
      }
      public static class Routes
      {
        public const string BaseRoute = "api/email";
        public const string SendEmail = "api/email/send";
      }
    }
  }
}

/*
 * Sends system email to the cloud service over HTTP. The public service builds a private contract
 * client from the injected cloud client and logger. That client posts the message to the send
 * route inside an error-logging wrapper, validates the HTTP response, reads an ApiResponse and
 * checks its success code. The outer method then throws if the reply is missing or unsuccessful.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Calrara.Core.Http.Preconfigured.HttpClients;
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Models.Shared;
using Calrara.Fx.Models.SystemEmail;
using Calrara.Fx.Utilities;

namespace Calrara.Fx.SystemEmail;

internal class SystemEmailServiceOverHttp : ISystemEmailService
{
    private SystemEmailServiceHttpClient CloudEmailService { get; }
    public SystemEmailServiceOverHttp(IConfiguredHttpClient<CalraraCloudServiceApi> cloudServiceApi, ILogger<SystemEmailServiceOverHttp> logger) => CloudEmailService = new SystemEmailServiceHttpClient(cloudServiceApi, logger);

  public async Task SendAsync(EmailMessage emailMessage)
  {
    var response = await CloudEmailService.SendEmailAsync(emailMessage);
    
    // A null reply and a reply with Success false both throw; the reply's error message, if there
    // is one, goes into the exception text.
    if (response is null || !response.Success) 
      throw new Exception($"Error: Unable to send email. Message:{response?.ErrorMessage}");
  }

  //private
  private class SystemEmailServiceHttpClient : HttpContract.SystemEmailService.Interface
  {
    private IConfiguredHttpClient CloudServiceApi { get; }
    private ILogger<SystemEmailServiceOverHttp> Logger { get; }
    
    public SystemEmailServiceHttpClient(IConfiguredHttpClient<CalraraCloudServiceApi> cloudServiceApi, ILogger<SystemEmailServiceOverHttp> logger)
    {
      CloudServiceApi = cloudServiceApi;
      Logger = logger;
    }
    
    public async ValueTask<ApiResponse> SendEmailAsync(EmailMessage emailMessage)
    {
      // The request steps run as a delegate handed to EnsureApiErrorLogged together with a fixed
      // error message.
      return await Logger.EnsureApiErrorLogged("An error occurred when Calrara trying to send email to Calrara Cloud.", async () => 
      {
        var message = await CloudServiceApi.PostAsJsonAsync(HttpContract.SystemEmailService.Routes.SendEmail, emailMessage);
        await message.ValidateAsync(nameof(SendEmailAsync));
        var result = await message.Content.ReadAsJsonAsync<ApiResponse>();
        result.EnsureSuccessCode();
        return result;
      });
    }
  }
}

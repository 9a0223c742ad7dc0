/*
 * Exposes tag operations by calling the tags service over HTTP. The public methods forward to a
 * private contract client and unwrap the Data of its reply. The private client sends every request
 * through one HTTP client derived once with RunAsCurrentUser(true). For each request it validates
 * the HTTP response, reads the ApiResponse body and checks its success code before returning it.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Http.Preconfigured.HttpClients.Calrara;
using Calrara.Fx.Models.Shared;
using Calrara.Fx.Models.Tags;

namespace Calrara.Fx.Tags;

internal class TagsServiceOverHttp : ITagsService
{
    private TagsServiceHttpClient TagsHttpClient { get; }
    
    public TagsServiceOverHttp(IConfiguredHttpClient<CalraraServiceApi> calraraServiceApi) => TagsHttpClient = new TagsServiceHttpClient(calraraServiceApi);
  
  public async ValueTask<IEnumerable<Tag>> EnsureAsync(List<string> tagNames)
  {
    var response = await TagsHttpClient.EnsureAsync(tagNames);
    return response.Data;    
  }
  
  /// <summary>
  /// Both this method and the private client default pageSize to 0 and always pass it on, so the
  /// contract's default of 100 never takes effect on this path; a call with only a name sends
  /// pageNumber=1 and pageSize=0.
  /// </summary>
  public async ValueTask<IEnumerable<Tag>> FindAsync(string name, int pageNumber = 1, int pageSize = 0)
  {
    var response = await TagsHttpClient.FindAsync(name, pageNumber, pageSize);
    return response.Data;
  }
  
  /// <summary>
  /// The reply itself is discarded; this method returns only after the client's validation and
  /// success-code checks have run.
  /// </summary>
  public async Task RemoveAsync(List<string> tagNames) => await TagsHttpClient.RemoveAsync(tagNames);
  
  //private
  private class TagsServiceHttpClient : HttpContract.TagsService.Interface
  {
    private IConfiguredHttpClient CalraraHttpClientWithUserCredential { get; }
    /// <summary>
    /// The derived client is created once here and reused by all three requests.
    /// </summary>
    public TagsServiceHttpClient(IConfiguredHttpClient<CalraraServiceApi> calraraServiceApi) => CalraraHttpClientWithUserCredential = calraraServiceApi.RunAsCurrentUser(true);
    
    public async ValueTask<ApiResponse<IEnumerable<Models.Tags.Tag>>> EnsureAsync(List<string> tagNames)
    {
      var httpResponse = await CalraraHttpClientWithUserCredential.PostAsJsonAsync(HttpContract.TagsService.Routes.EnsureAsync, tagNames);
      await httpResponse.ValidateAsync(nameof(EnsureAsync));
      var apiResponse = await httpResponse.Content.ReadAsJsonAsync<ApiResponse<IEnumerable<Models.Tags.Tag>>>();
      apiResponse.EnsureSuccessCode();
      return apiResponse;
    }

    public async ValueTask<ApiResponse<IEnumerable<Models.Tags.Tag>>> FindAsync(string name, int pageNumber = 1, int pageSize = 0)
    {
      // Name, page number and page size go into the query string of a GET to the find route, not
      // into a body.
      HttpResponseMessage httpResponse = await CalraraHttpClientWithUserCredential
        .AddQueryParameters("name", name)
        .AddQueryParameters("pageNumber", pageNumber.ToString())
        .AddQueryParameters("pageSize", pageSize.ToString())
        .GetAsync(HttpContract.TagsService.Routes.FindAsync);
      
      await httpResponse.ValidateAsync(nameof(FindAsync));
      var apiResponse = await httpResponse.Content.ReadAsJsonAsync<ApiResponse<IEnumerable<Models.Tags.Tag>>>();      
      apiResponse.EnsureSuccessCode();
      return apiResponse;
    }

    public async ValueTask<ApiResponse> RemoveAsync(List<string> tagNames)
    {
      // Removal posts the names list as the JSON body, like ensure, but reads back an ApiResponse
      // that carries no data.
      var httpResponse = await CalraraHttpClientWithUserCredential.PostAsJsonAsync(HttpContract.TagsService.Routes.RemoveAsync, tagNames);
      await httpResponse.ValidateAsync(nameof(RemoveAsync));
      var apiResponse = await httpResponse.Content.ReadAsJsonAsync<ApiResponse>();
      apiResponse.EnsureSuccessCode();
      return apiResponse;
    }
  }
}

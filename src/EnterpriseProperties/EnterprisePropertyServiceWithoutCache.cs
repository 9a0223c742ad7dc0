/*
 * Exposes the enterprise property operations as plain results by handing each call to a private
 * nested client that follows the HTTP contract. Each public method awaits the matching nested
 * method and returns the Data of the ApiResponse envelope it gets back. For remove and terminate
 * the envelope is dropped instead. The nested client builds the request on the injected configured
 * client, runs ValidateAsync on the HTTP reply, reads the JSON envelope, calls EnsureSuccessCode
 * on it and returns it. No results are kept between calls, so every call goes to the service.
 */
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Models.EnterpriseProperties;
using Calrara.Fx.Models.PropertyArchives;

namespace Calrara.Fx.EnterpriseProperties;

internal class EnterprisePropertyServiceWithoutCache : IEnterprisePropertyServiceWithoutCache
{
    /// <summary>
    /// Created once in the constructor and used by every method; it wraps the injected configured
    /// client, and the outer class holds nothing else.
    /// </summary>
    private EnterprisePropertyServiceHttpClient EnterprisePropertyHttpClient { get; }

    public EnterprisePropertyServiceWithoutCache(
        IConfiguredHttpClient<Fx.Http.Preconfigured.HttpClients.Calrara.CalraraServiceApi> calraraHttpClient)
    {
        EnterprisePropertyHttpClient = new EnterprisePropertyServiceHttpClient(calraraHttpClient);
    }

    public async ValueTask<EnterprisePropertyDefinition> CreatePropertyAsync(EnterprisePropertyDefinition property)
    {
        var response = await EnterprisePropertyHttpClient.CreatePropertyAsync(property);

        return response.Data;
    }

    /// <summary>
    /// Both arguments go straight into the query string. With the defaults, includeTypeData is sent
    /// as the text False.
    /// </summary>
    public async ValueTask<List<EnterprisePropertyDefinition>> GetAllAsync(bool includeTypeData = false,
        string hash = "")
    {
        var response = await EnterprisePropertyHttpClient.GetAllAsync(includeTypeData, hash);

        return response.Data;
    }

    public async ValueTask<List<EnterprisePropertyDataType>> GetAllDataTypesAsync()
    {
        // Always passes an empty hash, so callers of this method cannot supply one.
        var response = await EnterprisePropertyHttpClient.GetAllDataTypesAsync("");

        return response.Data;
    }

    public async ValueTask<EnterprisePropertyDataType> AddOrUpdateDataTypeAsync(EnterprisePropertyDataType dataType)
    {
        var response = await EnterprisePropertyHttpClient.AddOrUpdateDataTypeAsync(dataType);

        return response.Data;
    }


    /// <summary>
    /// A null deletedDayLitmit is allowed; the nested method turns it into an empty query value
    /// rather than leaving the parameter out.
    /// </summary>
    public async ValueTask<List<EnterprisePropertyDefinition>> GetAllIncludeDeletedAsync(int? deletedDayLitmit)
    {
        var response = await EnterprisePropertyHttpClient.GetAllIncludeDeletedAsync(deletedDayLitmit);

        return response.Data;
    }

    /// <summary>
    /// The result type is nullable, so callers must handle a null Data even when both checks in the
    /// nested method pass.
    /// </summary>
    public async ValueTask<EnterprisePropertyDefinition?> GetByIdAsync(Guid id)
    {
        var response = await EnterprisePropertyHttpClient.GetByIdAsync(id);

        return response.Data;
    }

    public async ValueTask<List<EnterprisePropertyDefinition>> GetByIdsAsync(List<Guid> ids)
    {
        var response = await EnterprisePropertyHttpClient.GetByIdsAsync(ids);
        return response.Data;
    }

    /// <summary>
    /// The envelope from the nested call is discarded; the checks inside the nested method are the
    /// only point where a failure is reported.
    /// </summary>
    public async Task RemovePropertyAsync(Guid id)
    {
        await EnterprisePropertyHttpClient.RemovePropertyAsync(id);
    }

    public async ValueTask<EnterprisePropertyDefinition> UpdatePropertyAsync(EnterprisePropertyDefinition property)
    {
        var response = await EnterprisePropertyHttpClient.UpdatePropertyAsync(property);

        return response.Data;
    }

    /// <summary>
    /// As with remove, nothing is returned, and a failure can only surface from the nested checks.
    /// </summary>
    public async Task TerminatePropertyAsync(Guid id)
    {
        await EnterprisePropertyHttpClient.TerminatePropertyAsync(id);
    }

    /// <summary>
    /// Unlike remove and terminate, this returns the restored definition taken from the envelope's
    /// Data.
    /// </summary>
    public async ValueTask<EnterprisePropertyDefinition> RestorePropertyAsync(Guid id)
    {
        var response = await EnterprisePropertyHttpClient.RestorePropertyAsync(id);
        return response.Data;
    }

    /// <summary>
    /// Takes no filter; the nested call is a plain GET to the archives route.
    /// </summary>
    public async ValueTask<List<PropertyArchive>> GetAllPropertyArchive()
    {
        var response = await EnterprisePropertyHttpClient.GetAllPropertyArchiveAsync();
        return response.Data;
    }


    /// <summary>
    /// Every method keeps the same order: send the request, run ValidateAsync on the HTTP reply
    /// with the method's name, read the body as JSON into the envelope, call EnsureSuccessCode,
    /// then return. The body is only read after ValidateAsync has run.
    /// </summary>
    private class EnterprisePropertyServiceHttpClient : HttpContract.EnterprisePropertyService.Interface
    {
        private IConfiguredHttpClient<Fx.Http.Preconfigured.HttpClients.Calrara.CalraraServiceApi> CalraraHttpClient { get; }

        public EnterprisePropertyServiceHttpClient(
            IConfiguredHttpClient<Fx.Http.Preconfigured.HttpClients.Calrara.CalraraServiceApi> calraraHttpClient)
        {
            CalraraHttpClient = calraraHttpClient;
        }

        public async ValueTask<Models.Shared.ApiResponse<List<EnterprisePropertyDefinition>>> GetAllAsync(
            bool includeTypeData = false, string hash = "")
        {
            // Booleans go through bool.ToString, so true is sent as the text True. Both query
            // parameters are added in the chain before the GET is sent.
            var httpResponse = await CalraraHttpClient
                .AddQueryParameters("includeTypeData", includeTypeData.ToString(), true).AddQueryParameters("hash",
                    hash, true)
                .GetAsync(HttpContract.EnterprisePropertyService.Routes.GetAllAsync);

            await httpResponse.ValidateAsync(nameof(GetAllAsync));

            var response =
                await httpResponse.Content.ReadAsJsonAsync<Models.Shared.ApiResponse<List<EnterprisePropertyDefinition>>>();
            // A second check, on the deserialized envelope rather than on the HTTP reply, runs
            // before the envelope is handed back.
            response.EnsureSuccessCode();

            return response;
        }

        public async ValueTask<Models.Shared.ApiResponse<List<EnterprisePropertyDefinition>>>
            GetAllIncludeDeletedAsync(int? deletedDayLitmit)
        {
            // Worked example: 30 becomes the text 30. Null becomes an empty string, and the
            // parameter is still added with that empty value.
            var deletedDayLimit = deletedDayLitmit.HasValue ? deletedDayLitmit.ToString() : "";
            var httpResponse = await CalraraHttpClient
                .AddQueryParameters("deletedDayLitmit", deletedDayLimit, true)
                .GetAsync(HttpContract.EnterprisePropertyService.Routes.GetAllIncludeDeletedAsync);

            await httpResponse.ValidateAsync(nameof(GetAllIncludeDeletedAsync));

            var response =
                await httpResponse.Content.ReadAsJsonAsync<Models.Shared.ApiResponse<List<EnterprisePropertyDefinition>>>();
            response.EnsureSuccessCode();

            return response;
        }

        public async ValueTask<Models.Shared.ApiResponse<EnterprisePropertyDefinition>> GetByIdAsync(Guid id)
        {
            // The id goes into the path: the route, a slash, then the Guid's default hyphenated
            // text, giving api/enterpriseproperties/ followed by the id.
            var httpResponse = await CalraraHttpClient
                .GetAsync($"{HttpContract.EnterprisePropertyService.Routes.GetByIdAsync}/{id}");

            await httpResponse.ValidateAsync(nameof(GetByIdAsync));

            var response = await httpResponse.Content.ReadAsJsonAsync<Models.Shared.ApiResponse<EnterprisePropertyDefinition>>();
            response.EnsureSuccessCode();

            return response;
        }
        
        
        public async ValueTask<Models.Shared.ApiResponse<List<EnterprisePropertyDefinition>>> GetByIdsAsync(List<Guid> ids)
        {
            // Posts the whole id list as a JSON array. It uses the same path and verb as
            // CreatePropertyAsync; only the body differs.
            var httpResponse = await CalraraHttpClient
                .PostAsJsonAsync(HttpContract.EnterprisePropertyService.Routes.GetByIdsAsync, ids);

            await httpResponse.ValidateAsync(nameof(GetByIdsAsync));

            var response = await httpResponse.Content.ReadAsJsonAsync<Models.Shared.ApiResponse<List<EnterprisePropertyDefinition>>>();
            response.EnsureSuccessCode();

            return response;
        }

        public async ValueTask<Models.Shared.ApiResponse<EnterprisePropertyDefinition>> CreatePropertyAsync(
            EnterprisePropertyDefinition property)
        {
            // Create is a POST and update a PUT to the same path, so here the verb selects the
            // operation.
            var httpResponse = await CalraraHttpClient
                .PostAsJsonAsync(HttpContract.EnterprisePropertyService.Routes.CreatePropertyAsync, property);

            await httpResponse.ValidateAsync(nameof(CreatePropertyAsync));

            var response = await httpResponse.Content.ReadAsJsonAsync<Models.Shared.ApiResponse<EnterprisePropertyDefinition>>();
            response.EnsureSuccessCode();

            return response;
        }

        public async ValueTask<Models.Shared.ApiResponse<EnterprisePropertyDefinition>> UpdatePropertyAsync(
            EnterprisePropertyDefinition property)
        {
            var httpResponse = await CalraraHttpClient
                .PutAsJsonAsync(HttpContract.EnterprisePropertyService.Routes.UpdatePropertyAsync, property);

            await httpResponse.ValidateAsync(nameof(UpdatePropertyAsync));

            var response = await httpResponse.Content.ReadAsJsonAsync<Models.Shared.ApiResponse<EnterprisePropertyDefinition>>();
            response.EnsureSuccessCode();

            return response;
        }

        public async ValueTask<Models.Shared.ApiResponse> RemovePropertyAsync(Guid id)
        {
            // Remove is a DELETE with the id in the path, whereas terminate and restore send the
            // id as a query parameter on a POST.
            var httpResponse = await CalraraHttpClient.DeleteAsync($"{HttpContract.EnterprisePropertyService.Routes.RemovePropertyAsync}/{id}");

            await httpResponse.ValidateAsync(nameof(RemovePropertyAsync));

            // Reads the untyped ApiResponse, which has no Data; only the success check matters to
            // the caller.
            var response = await httpResponse.Content.ReadAsJsonAsync<Models.Shared.ApiResponse>();
            response.EnsureSuccessCode();

            return response;
        }


        public async ValueTask<Models.Shared.ApiResponse<List<EnterprisePropertyDataType>>> GetAllDataTypesAsync(
            string hash = "")
        {
            var httpResponse = await CalraraHttpClient
                .GetAsync(HttpContract.EnterprisePropertyService.Routes.GetAllDataTypesAsync);

            await httpResponse.ValidateAsync(nameof(GetAllDataTypesAsync));

            var response =
                await httpResponse.Content
                    .ReadAsJsonAsync<Models.Shared.ApiResponse<List<EnterprisePropertyDataType>>>();
            response.EnsureSuccessCode();

            return response;
        }

        public async ValueTask<Models.Shared.ApiResponse<EnterprisePropertyDataType>> AddOrUpdateDataTypeAsync(
            EnterprisePropertyDataType dataType)
        {
            // One POST to the datatypes route covers both adding and updating a data type; the
            // service decides which happens.
            var httpResponse = await CalraraHttpClient
                .PostAsJsonAsync(HttpContract.EnterprisePropertyService.Routes.AddOrUpdateDataTypeAsync, dataType);

            await httpResponse.ValidateAsync(nameof(AddOrUpdateDataTypeAsync));

            var response =
                await httpResponse.Content.ReadAsJsonAsync<Models.Shared.ApiResponse<EnterprisePropertyDataType>>();
            response.EnsureSuccessCode();

            return response;
        }

        public async ValueTask<Models.Shared.ApiResponse> TerminatePropertyAsync(Guid id)
        {
            // PostAsync is given null content, so the id in the query string is the only input the
            // request carries.
            var httpResponse = await CalraraHttpClient
                .AddQueryParameters("id", id.ToString(), true)
                .PostAsync(HttpContract.EnterprisePropertyService.Routes.TerminatePropertyAsync, null);

            await httpResponse.ValidateAsync(nameof(TerminatePropertyAsync));

            var response = await httpResponse.Content.ReadAsJsonAsync<Models.Shared.ApiResponse>();
            response.EnsureSuccessCode();

            return response;
        }

        public async ValueTask<Models.Shared.ApiResponse<EnterprisePropertyDefinition>> RestorePropertyAsync(Guid id)
        {
            // Same request shape as terminate, but the envelope is typed and carries the restored
            // definition.
            var httpResponse = await CalraraHttpClient
                .AddQueryParameters("id", id.ToString(), true)
                .PostAsync(HttpContract.EnterprisePropertyService.Routes.RestorePropertyAsync, null);

            await httpResponse.ValidateAsync(nameof(RestorePropertyAsync));

            var response = await httpResponse.Content.ReadAsJsonAsync<Models.Shared.ApiResponse<EnterprisePropertyDefinition>>();
            response.EnsureSuccessCode();

            return response;
        }

        public async ValueTask<Models.Shared.ApiResponse<List<PropertyArchive>>> GetAllPropertyArchiveAsync()
        {
            // A plain GET with no query parameters or body.
            var httpResponse = await CalraraHttpClient
                .GetAsync(HttpContract.EnterprisePropertyService.Routes.GetAllPropertyArchiveAsync);

            await httpResponse.ValidateAsync(nameof(GetAllPropertyArchiveAsync));

            var response =
                await httpResponse.Content.ReadAsJsonAsync<Models.Shared.ApiResponse<List<PropertyArchive>>>();
            response.EnsureSuccessCode();

            return response;
        }
    }
}

/*
 * Implements the audit log service by sending each call over HTTP to the Calrara service API. The
 * base class reads the cached settings and calls the add overrides only when logging is enabled.
 * Each override goes through the nested client and returns only the Data of its response. The
 * nested client validates every response and calls EnsureSuccessCode before handing it back.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Calrara.Fx.AuditLogs;
using Calrara.Fx.Caching;
using Calrara.Fx.Http;
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Http.Preconfigured.HttpClients.Calrara;
using Calrara.Fx.Models.AuditLogs;

namespace Calrara.Fx.AuditLogs
{
    internal class AuditLogServiceOverHttp : AuditLogServiceBaseCache, IAuditLogService
    {
        private AuditLogServiceHttpClient AuditLogHttpClient { get; }
        protected override ICalraraCacheWithKeyHelper<ICalraraSynchronizedMemoryCache> CacheHelper { get; }

        public AuditLogServiceOverHttp(
            IConfiguredHttpClient<CalraraServiceApi> calraraService,
            CalraraTargetedSynchronizedMemoryCache cache)
        {
            AuditLogHttpClient = new(calraraService);
            // Key helper over the shared synchronized cache. The base class builds the settings
            // key with it, and reads and removes the cached settings through it.
            CacheHelper = cache.Instance.AddKeyHelper(this);
        }
        protected override async ValueTask<AuditLogSettings?> GetSettingsInternalAsync()
        {
            // The Data returned here is what the base class stores under its settings key.
            return (await AuditLogHttpClient.GetSettingsAsync()).Data;
        }
        protected override async ValueTask<AuditLog?> AddAuditLogInternalAsync(AuditLog log)
        {
            // Reached only after the base class finds logging enabled in the settings.
            return (await AuditLogHttpClient.AddAsync(log)).Data;
        }
        protected override async ValueTask<IList<AuditLog>?> AddAuditLogsInternalAsync(IList<AuditLog> logs)
        {
            return (await AuditLogHttpClient.AddLogsAsync(logs)).Data;
        }
        private class AuditLogServiceHttpClient : HttpContract.AuditLogService.Interface
        {
            public IConfiguredHttpClient CalraraHttpClientWithUserCredential { get; }
            public AuditLogServiceHttpClient(IConfiguredHttpClient calraraHttpClientWithUserCredential)
            {
                CalraraHttpClientWithUserCredential = calraraHttpClientWithUserCredential;
            }

            public async ValueTask<Models.Shared.ApiResponse<AuditLog>> AddAsync(AuditLog log)
            {
                // Posts the entry as JSON to the add route, reads the body as an ApiResponse
                // through ValidateAsync with the operation name, then checks its status code.
                var response = await (await CalraraHttpClientWithUserCredential.PostAsJsonAsync(HttpContract.AuditLogService.Routes.AddAuditLogAsync, log)).ValidateAsync<Models.Shared.ApiResponse<AuditLog>>("AddAsync");
                response.EnsureSuccessCode();
                return response;
            }

            public async ValueTask<Models.Shared.ApiResponse<IList<AuditLog>>> AddLogsAsync(IList<AuditLog> logs)
            {
                var response = await (await CalraraHttpClientWithUserCredential.PostAsJsonAsync(HttpContract.AuditLogService.Routes.AddAuditLogsAsync, logs)).ValidateAsync<Models.Shared.ApiResponse<IList<AuditLog>>>("AddLogsAsync");
                response.EnsureSuccessCode();
                return response;
            }

            public async ValueTask<Models.Shared.ApiResponse<AuditLogSettings>> GetSettingsAsync()
            {
                // Same validate-then-check sequence as the add calls, but with a GET on the
                // settings route.
                var response = await (await CalraraHttpClientWithUserCredential.GetAsync(HttpContract.AuditLogService.Routes.GetAuditLogSettingsAsync)).ValidateAsync<Models.Shared.ApiResponse<AuditLogSettings>>("GetSettingsAsync");
                response.EnsureSuccessCode();
                return response;
            }
        }
    }
}

/*
 * Defines the HTTP contract for the enterprise property service: an interface listing the
 * operations a client implements, and the route strings those operations call. HttpContract has a
 * private constructor and only nested types, so it is never instantiated and serves as a
 * container. The nested client in the service class implements Interface and reads its paths from
 * Routes. All routes are relative paths with no leading slash.
 */
using Calrara.Fx.Models.EnterpriseProperties;
using Calrara.Fx.Models.PropertyArchives;
using Calrara.Fx.Models.Shared;

namespace Calrara.Fx.EnterpriseProperties;

public sealed class HttpContract
{
    private HttpContract()
    {
    }


    public class EnterprisePropertyService
    {
        /// <summary>
        /// Every operation returns its result wrapped in ApiResponse. Remove and terminate use the
        /// untyped ApiResponse because they carry no data.
        /// </summary>
        public interface Interface
        {
            ValueTask<ApiResponse<List<EnterprisePropertyDefinition>>> GetAllAsync(bool includeTypeData = false,
                string hash = "");

            ValueTask<ApiResponse<EnterprisePropertyDefinition>> GetByIdAsync(Guid id);

            ValueTask<ApiResponse<EnterprisePropertyDefinition>>
                CreatePropertyAsync(EnterprisePropertyDefinition property);

            ValueTask<ApiResponse<EnterprisePropertyDefinition>>
                UpdatePropertyAsync(EnterprisePropertyDefinition property);

            ValueTask<ApiResponse> RemovePropertyAsync(Guid id);

            ValueTask<ApiResponse<List<EnterprisePropertyDataType>>> GetAllDataTypesAsync(string hash = "");

            ValueTask<ApiResponse> TerminatePropertyAsync(Guid id);

            ValueTask<ApiResponse<EnterprisePropertyDefinition>> RestorePropertyAsync(Guid id);

            ValueTask<ApiResponse<List<PropertyArchive>>> GetAllPropertyArchiveAsync();

            /// <summary>
            /// deletedDayLitmit may be null; the implementing client then sends an empty query
            /// value.
            /// </summary>
            ValueTask<ApiResponse<List<EnterprisePropertyDefinition>>> GetAllIncludeDeletedAsync(int? deletedDayLitmit);
        }

        /// <summary>
        /// Several operations share api/enterpriseproperties. The implementing client tells them
        /// apart by HTTP verb, and for get-by-id and remove by an id appended as a path segment.
        /// The datatypes route likewise serves both a GET and a POST.
        /// </summary>
        public static class Routes
        {
            public const string BaseRoute = "api/enterpriseproperties";
            public const string GetAllAsync = "api/enterpriseproperties";
            public const string GetByIdAsync = "api/enterpriseproperties";
            public const string GetByIdsAsync = "api/enterpriseproperties";
            public const string CreatePropertyAsync = "api/enterpriseproperties";
            public const string UpdatePropertyAsync = "api/enterpriseproperties";
            public const string RemovePropertyAsync = "api/enterpriseproperties";
            public const string GetAllDataTypesAsync = "api/enterpriseproperties/datatypes";
            public const string AddOrUpdateDataTypeAsync = "api/enterpriseproperties/datatypes";
            public const string GetAllIncludeDeletedAsync = "api/enterpriseproperties/includedeleted";
            public const string TerminatePropertyAsync = "api/enterpriseproperties/terminate";
            public const string RestorePropertyAsync = "api/enterpriseproperties/restore";
            public const string GetAllPropertyArchiveAsync = "api/enterpriseproperties/propertyarchives";
            public const string GetAllExtendedProperties = "api/enterpriseproperties/extendedproperties";
        }
    }
}

/*
 * Defines the request bodies, the service operation contract and the route strings for a search
 * HTTP API. Each request class bundles an Index with documents, a query or paging values, and the
 * generic interface pairs each operation with one of these types. Index and document operations
 * return ApiResponse<SearchTask>, searches return the caller-chosen result type, and
 * WaitForTaskRequest names a task by its SearchTaskIdentifier. Index and Task routes share one
 * prefix, while User routes use another, with Partial holding their suffixes.
 */
using System.Threading.Tasks;
using Calrara.Fx.Models.Search;
using Calrara.Fx.Models.Search.Tasks;
using Calrara.Fx.Models.Shared;

namespace Calrara.Fx.Search
{
    public sealed class HttpContract
    {
        /// <summary>
        /// The private constructor stops code outside the class from creating an instance, so
        /// HttpContract acts only as a container for its nested types.
        /// </summary>
        private HttpContract() { }

        public class CreateIndexRequest
        {
            public Index Index { get; set; }
            public bool OverWrite { get; set; }
        }

        public class UpsertDocumentsRequest
        {
            public Index Index { get; set; }
            public System.Collections.Generic.IEnumerable<IndexedDocument> Documents { get; set; }

            /// <summary>
            /// Starting with an empty list means a freshly constructed request has non-null
            /// Documents, though the public setter can still replace it with null.
            /// </summary>
            public UpsertDocumentsRequest()
            {
                Documents = new System.Collections.Generic.List<IndexedDocument>();
            }
        }

        public class UpdateDocumentsRequest
        {
            public Index Index { get; set; }
            public System.Collections.Generic.IEnumerable<IndexedDocumentPayload> Documents { get; set; }

            public UpdateDocumentsRequest()
            {
                Documents = new System.Collections.Generic.List<IndexedDocumentPayload>();
            }
        }

        public class DeleteDocumentsRequest
        {
            public Index Index { get; set; }
            public SearchQuery Query { get; set; }
        }

        public class WaitForTaskRequest
        {
            public SearchTaskIdentifier TaskIdentifier { get; set; }
            /// <summary>
            /// The 5000 default applies whenever the caller or a deserializer leaves MaxWaitTime
            /// unset.
            /// </summary>
            public int MaxWaitTime { get; set; } = 5000;
        }

        public class SearchRequest
        {
            public Index Index { get; set; }
            public SearchQuery Query { get; set; }
            /// <summary>
            /// Nullable, so null leaves the filter unset.
            /// </summary>
            public System.Guid? DocumentTypeFilter { get; set; }
        }

        /// <summary>
        /// Inherits Index, Query and DocumentTypeFilter, so it can be passed wherever a
        /// SearchRequest is expected.
        /// </summary>
        public class PagedSearchRequest : SearchRequest
        {
            public int PageSize { get; set; }
            public int? NextPage { get; set; }
        }

        /// <summary>
        /// Not derived from SearchRequest, so the original search's index, query, page size and
        /// filter are repeated under Initial names, and NextPage is required here rather than
        /// nullable; PagedSearchAsync is overloaded on the two paging request types.
        /// </summary>
        public class NextPagedSearchRequest
        {
            public Index InitialIndex { get; set; }
            public SearchQuery InitialSearchQuery { get; set; }
            public int InitialPageSize { get; set; }
            public int NextPage { get; set; }
            public System.Guid? InitialDocumentTypeFilter { get; set; }
        }

        public class PagedBatchSearchRequest
        {
            /// <summary>
            /// One Index is shared by every SearchQueryPaging entry in the list.
            /// </summary>
            public Index Index { get; set; }
            public System.Collections.Generic.IList<SearchQueryPaging> SearchQueries { get; set; }
        }

        public class CalraraSearchService
        {
            public CalraraSearchService() { }

            /// <summary>
            /// GetIndexAsync returns IndexSettings, and UpdateIndexAsync takes IndexSettings rather
            /// than an Index.
            /// </summary>
            public interface Interface<TSearchResultType>
            {
                Task<ApiResponse<SearchTask>> CreateIndexAsync(CreateIndexRequest createIndexRequest);
                Task<ApiResponse<IndexSettings>> GetIndexAsync(Index index);
                Task<ApiResponse<SearchTask>> UpdateIndexAsync(IndexSettings indexSettings);
                Task<ApiResponse<SearchTask>> WaitForTaskAsync(WaitForTaskRequest waitRequest);
                Task<ApiResponse<SearchTask>> AddOrReplaceDocumentsAsync(UpsertDocumentsRequest upsertDocumentsRequest);
                Task<ApiResponse<SearchTask>> UpdateDocumentsAsync(UpdateDocumentsRequest updateDocumentsRequest);
                Task<ApiResponse<SearchTask>> DeleteDocumentsAsync(DeleteDocumentsRequest deleteDocumentsRequest);
                Task<TSearchResultType> SearchAsync(SearchRequest searchRequest);
                Task<TSearchResultType> PagedSearchAsync(PagedSearchRequest searchRequest);
                Task<TSearchResultType> PagedSearchAsync(NextPagedSearchRequest nextRequest);
            }

            public static class Routes
            {
                private const string BaseRoute = "api/calrara/search";

                /// <summary>
                /// Each constant spells out its full path as a literal, so changing the prefix
                /// means editing every string here; inside Routes the simple name Index resolves to
                /// this class, not to the Index model type.
                /// </summary>
                public static class Index
                {
                    public const string CreateIndex = "api/calrara/search/index/create";
                    public const string GetIndex = "api/calrara/search/index/get";
                    public const string UpdateIndex = "api/calrara/search/index/update";
                    public const string AddOrReplaceDocuments = "api/calrara/search/index/documents/addorreplace";
                    public const string UpdateDocuments = "api/calrara/search/index/documents/update";
                    public const string DeleteDocuments = "api/calrara/search/index/documents/delete";
                    public const string Search = "api/calrara/search/index/search";
                    public const string SearchPaged = "api/calrara/search/index/search/paged";
                    public const string SearchPagedNext = "api/calrara/search/index/search/paged/next";
                    public const string MultipleSearch = "api/calrara/search/index/multiplesearch";
                }

                /// <summary>
                /// Inside Routes, Task resolves to this class rather than
                /// System.Threading.Tasks.Task.
                /// </summary>
                public static class Task
                {
                    public const string Wait = "api/calrara/search/task/wait";
                }

                public static class User
                {
                    /// <summary>
                    /// These routes start with "api/search/users", not the "api/calrara/search"
                    /// prefix used above.
                    /// </summary>
                    public const string UserBaseRoute = "api/search/users";
                    public const string SearchPaged = "api/search/users/paged";
                    public const string DeleteUsers = "api/search/users/delete";
                    public const string EnsureSource = "api/search/users/source/ensure";
                    public const string GetUserIdentitiesByTargeting = "api/search/users/targeting";

                    /// <summary>
                    /// These are suffixes relative to UserBaseRoute; for example,
                    /// "api/search/users" + "/" + "paged" gives "api/search/users/paged", the same
                    /// string as User.SearchPaged.
                    /// </summary>
                    public static class Partial
                    {
                        public const string SearchPaged = "paged";
                        public const string DeleteUsers = "delete";
                        public const string EnsureSource = "source/ensure";
                        public const string GetUserIdentitiesByTargeting = "targeting";
                    }
                }
            }
        }
    }
}

using Calrara.Fx.Models.Search;
using Calrara.Fx.Models.Search.Paging;
using Calrara.Fx.Models.Paging;
using Calrara.Fx.Models.Search.Tasks;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Search
{
    /// <summary>
    /// Marked obsolete without error, so callers still compile but get warnings.
    /// </summary>
    [Obsolete("Replaced with use of CalraraSearchProvider.", false)]
    public interface ICalraraSearchIndex : ISearchTaskOpertations
    {
        /// <summary>
        /// With overWrite left false an existing index is kept; the returned task can be waited on
        /// through WaitForTaskAsync.
        /// </summary>
        Task<SearchTask> CreateIndexAsync(Index index, bool overWrite = false);
        Task<IndexSettings> GetIndexAsync(Index index);
        /// <summary>
        /// The returned task can be passed to WaitForTaskAsync to follow the change.
        /// </summary>
        Task<SearchTask> UpdateIndexAsync(IndexSettings indexSettings);

        /// <summary>
        /// Add or replace documents to an index
        /// 
        /// Note that if the documents already exist, they will be replaces
        /// 
        /// The ID used internally in tenant search index for the doc id will be the string representation of the source document id.
        /// The string representation of the id may be changed, do not rely on the current implementation.
        /// 
        /// The system will ALWAYS include 'id' as an internal property that is a GUID. This property name is reserved and
        /// cannot be used as property name. 
        /// </summary>
        /// <typeparam name="TIndexedDocument">Type of IndexedDocument</typeparam>
        /// <param name="index">Search index to add documents to.</param>
        /// <param name="documents">List of documents to add.</param>
        /// <param name="batchInsertSize">Size of each insert batch (max allowed by Azure search is 1000). Optional. 100 is used by default.</param>
        Task<IEnumerable<SearchTask>> AddOrReplaceDocumentsAsync<TIndexedDocument>(Index index, IEnumerable<TIndexedDocument> documents, int batchInsertSize = 100) where TIndexedDocument: IndexedDocument;

        /// <summary>
        /// Updates a documents to an index. Will update documents based an ID. The ID is the same as the document.id returned from a search. 
        /// 
        /// All attributes in the document to be updated will replace the current attributes stored in the index.
        /// Only attributes to be updated may be passed. Id is always required.
        /// All non-searchable attributes should have their values set. Even though they do not form part of the search query
        /// validation of existing Azure Search schemas will ensure that non-searchable attributes (which were otherwise unchanged) will still be valid.
        /// 
        /// Eg. when updating document 'user1' with the attribute { age: 25 } the resulting object could look like { id: '123', age: 25 }
        /// </summary>
        /// <typeparam name="TIndexedDocument">E.g. IndexedUser</typeparam>
        /// <param name="index">Search index that stores the documents.</param>
        /// <param name="documents">Documents to index.</param>
        /// <param name="batchInsertSize">The size of batches to insert.</param>
        /// <returns>List of SearchTask that can be used to poll the status of the whole index update operation.</returns>
        Task<IEnumerable<SearchTask>> UpdateDocumentsAsync<TIndexedDocument>(Index index, IEnumerable<TIndexedDocument> documents, int batchInsertSize = 100) where TIndexedDocument : IndexedDocument;

        /// <summary>
        /// Deletes all documents of matching the query.
        /// </summary>
        Task<SearchTask> DeleteDocumentsAsync(Index index, SearchQuery query);

        /// <summary>
        /// Returns all results of the query in one response.
        /// </summary>
        Task<ISearchResult<TIndexedDocument>> SearchAsync<TIndexedDocument>(Index index, SearchQuery query) where TIndexedDocument : IndexedDocument, new();

        /// <summary>
        /// Returns the first page of results, with ten per page when no size is given; the token in
        /// the result is used to get the next page.
        /// </summary>
        Task<IPagedResult<IPagedSearchResult<TIndexedDocument>, IPagedSearchResultToken>> SearchAsync<TIndexedDocument>(
            Index index, 
            SearchQuery query,
            int pageSize = 10) where TIndexedDocument : IndexedDocument, new();

        /// <summary>
        /// Continues a paged search using the token from the previous page.
        /// </summary>
        Task<IPagedResult<IPagedSearchResult<TIndexedDocument>, IPagedSearchResultToken>> SearchAsync<TIndexedDocument>(
            IPagedSearchResultToken next)
             where TIndexedDocument : IndexedDocument, new();
    }
}

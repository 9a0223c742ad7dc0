using Calrara.Fx.Models.Tags;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Tags;

/// <summary>
/// Represents tags service responsible for handling CRUD operations for calrara tags
/// </summary>
public interface ITagsService
{
    /// <summary>
    /// Ensures if the tag exists with the supplied list of tag names
    /// Depending on what exists,
    /// Creates a new tag for the supplied tag names if they don't exist
    /// Or returns an existing tag if it already exists
    /// </summary>
    /// <param name="tagNames">Names of the tags to verify/create/retrieve</param>
    /// <returns>existing or new calrara tags, including included tags with their child tags</returns>
    ValueTask<IEnumerable<Tag>> EnsureAsync(List<string> tagNames);

    /// <summary>
    /// Finds all existing calrara tags that contains the supplied tag name
    /// Included tags with their child tags to the parent tags
    /// </summary>
    /// <param name="name">Name of the tag to find</param>
    /// <param name="pageNumber">Page number for pagination</param>
    /// <param name="pageSize">Number of items per page for pagination</param>
    /// <returns>All calrara tags, including included tags with their child tags, that find by containig a name</returns>
    ValueTask<IEnumerable<Tag>> FindAsync(string name, int pageNumber = 1, int pageSize = 0);

    /// <summary>
    /// Removes all existing calrara tags and its cross filter with the supplied tag names
    /// </summary>
    /// <param name="tagNames">Names of the tags to remove</param>
    Task RemoveAsync(List<string> tagNames);
}

/*
 * Declares the HTTP contract for tags: ensuring, finding and removing tags by name, each returning
 * an ApiResponse. It also holds the full route strings under api/tags and their bare last
 * segments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calrara.Fx.Models.Shared;
using Calrara.Fx.Models.Tags;

namespace Calrara.Fx.Tags
{
  public sealed class HttpContract
  {
    private HttpContract() { }
    public class TagsService
    {
      public TagsService() { }
      public interface Interface
      {
        ValueTask<ApiResponse<IEnumerable<Tag>>> EnsureAsync(List<string> tagNames);
        ValueTask<ApiResponse<IEnumerable<Tag>>> FindAsync(string name, int pageNumber = 1, int pageSize = 100);
        ValueTask<ApiResponse> RemoveAsync(List<string> tagNames);
      }
      public static class Routes
      {
        public const string BaseRoute = "api/tags";
        public const string EnsureAsync = "api/tags/ensure";
        public const string FindAsync = "api/tags/find";
        public const string RemoveAsync = "api/tags/remove";
        /// <summary>
        /// Each constant here is the last segment of the matching full route above, without the
        /// api/tags prefix.
        /// </summary>
        public static class Partial
        {
          public const string Ensure = "ensure";
          public const string Find = "find";
          public const string Remove = "remove";
        }
      }
    }
  }
}

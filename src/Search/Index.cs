namespace Calrara.Fx.Search
{
    /// <summary>
    /// A search index. Declared in this namespace rather than in Models.Search so that it wins
    /// over System.Index, which every file imports.
    /// </summary>
    public class Index
    {
    }
}

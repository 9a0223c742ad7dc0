/*
 * Tests the query building stack. QueryData defines one property per indexed type, plus the name
 * "Id" and the mapping "Created" to "created_at", and hands out a fresh resolver. The tests check
 * that QueryBuilder turns fluent calls into one root filter with flat child filters, ordering and
 * paging. The filter value passes through the resolver's handler for its property type. The JSON
 * written this way reads back unchanged. QueryContext runs one query or a batch through a
 * delegate, and each handler converts or rejects values by type.
 */
using Calrara.Fx.Models.EnterpriseProperties;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Language;
using Calrara.Fx.Models.Queries;
using Calrara.Fx.Queries;
using Calrara.Fx.Queries.ValueTypes;
using Newtonsoft.Json;
using Xunit;
using DataTypes = Calrara.Fx.Constants.EnterprisePropertyDataTypes;

namespace Calrara.Fx.Tests.Queries
{
    /// <summary>
    /// Definitions of one property per indexed type, and a resolver over them with the special
    /// name "Id" and the mapping "Created" -> "created_at".
    /// </summary>
    internal static class QueryData
    {
        /// <summary>
        /// Created is defined as a Number, yet the theory data expects the mapping to win: column
        /// created_at and the base handler.
        /// </summary>
        public static readonly List<EnterprisePropertyDefinition> Definitions = new()
        {
            Define("Title", DataTypes.Text),
            Define("Count", DataTypes.Number), Define("Due", DataTypes.DateTime), Define("Done", DataTypes.Boolean),
            Define("Owner", DataTypes.Person), Define("Lang", Type(PropertyIndexedType.Language)),
            Define("Tags", DataTypes.Taxonomy), Define("Topic", Type(PropertyIndexedType.TaxonomySingleValue)),
            Define("Created", DataTypes.Number), Define("Empty", DataTypes.Text)
        };

        public static QueryFilterResolver Resolver() =>
            new(Definitions, new List<string> { "Id" }, new Dictionary<string, string> { ["Created"] = "created_at" });

        /// <summary>
        /// Each call creates a new id, which Define copies into the definition to link it to its
        /// type.
        /// </summary>
        private static EnterprisePropertyDataType Type(PropertyIndexedType indexedType) => new() { Id = Guid.NewGuid(), IndexedType = indexedType };

        private static EnterprisePropertyDefinition Define(string name, EnterprisePropertyDataType type) =>
            new() { Id = Guid.NewGuid(), InternalName = name, EnterprisePropertyDataTypeId = type.Id, EnterprisePropertyDataType = type };
    }

    public class QueryTests
    {
        private class Item { public int Count { get; set; } public Item Parent { get; set; } }

        [Fact]
        public void BuilderWritesFiltersOrderAndPagingAndItsJsonReadsBack()
        {
            var tag = Guid.NewGuid();
            var builder = new QueryBuilder(QueryData.Resolver());

            builder.Where(f => f.Property("Title").Like("alp").And(a => a.Property("Count").GreaterOrEqual("3")).Or(o => o.Property("Owner").IsNull()))
                .AndWhere(f => f.Property("Tags").In(tag.ToString()))
                .OrWhere(f => f.Property<Item>(x => x.Count).BitwiseAnd(5))
                .OrderBy("Created").OrderByDescending<Item>(x => x.Parent.Count).Take(10).Skip(20).IncludeTotal();

            var query = builder.Query;
            // The first Where fills the root filter itself; names other than the special ones get
            // the "ep_" prefix.
            Assert.Equal(("ep_Title", FilterOperator.Like, "alp"), (query.Filters.PropertyName, query.Filters.Operator, query.Filters.PropertyValues.Single()));
            // The And/Or calls inside Where and the later AndWhere/OrWhere all become children of
            // the same root, in call order. Numbers are stored as long, and IsNull becomes Equal
            // null.
            Assert.Equal(new (FilterLogicalOperator, string, FilterOperator, object)[]
            {
                (FilterLogicalOperator.And, "ep_Count", FilterOperator.GreaterOrEqual, 3L),
                (FilterLogicalOperator.Or, "ep_Owner", FilterOperator.Equal, null),
                (FilterLogicalOperator.And, "ep_Tags", FilterOperator.In, tag),
                (FilterLogicalOperator.Or, "ep_Count", FilterOperator.BitwiseAnd, 5L),
            }, query.Filters.Filters.Select(x => (x.LogicalOperator, x.PropertyName, x.Operator, x.PropertyValues.Single())));
            // "Created" is ordered by its mapped column, and the nested member path x.Parent.Count
            // becomes "ep_Parent.Count".
            Assert.Equal(new[] { ("created_at", false), ("ep_Parent.Count", true) }, query.OrderBy.Select(x => (x.PropertyName, x.Descending)));
            Assert.Equal((10, 20, true), (query.ItemLimit, query.Skip, query.IncludeTotal));

            var json = builder.ToString();
            var back = JsonConvert.DeserializeObject<ItemQuery>(json);
            // The Guid comes back as a string, because the values read back have no declared type.
            Assert.Equal(tag.ToString(), back.Filters.Filters[2].PropertyValues.Single());
            // Writing the read-back query again must give the same JSON.
            Assert.Equal(json, JsonConvert.SerializeObject(back));
        }

        [Fact]
        public void BuilderGivesEachComparisonItsOperator()
        {
            var builder = new QueryBuilder(QueryData.Resolver());

            builder.Where(f => f.Property("Count").Equal(1)
                .And(x => x.Property("Count").NotEqual(2)).And(x => x.Property("Count").LessThan(3))
                .And(x => x.Property("Count").GreaterThan(4)).And(x => x.Property("Count").LessOrEqual(5))
                .And(x => x.Property("Count").GreaterOrEqual(6)).And(x => x.Property("Count").IsNotNull())
                .Or(x => x.Property("Done").IsTrue()).Or(x => x.Property("Done").IsFalse())
                .Or(x => x.Property("Count").RawQuery().Equal("raw")));

            // The root filter holds the first comparison, and its children hold the rest in order.
            var filters = new[] { builder.Query.Filters }.Concat(builder.Query.Filters.Filters);
            Assert.Equal(new (FilterOperator, object)[]
            {
                (FilterOperator.Equal, 1L), (FilterOperator.NotEqual, 2L), (FilterOperator.LessThan, 3L), (FilterOperator.GreaterThan, 4L),
                (FilterOperator.LessOrEqual, 5L), (FilterOperator.GreaterOrEqual, 6L), (FilterOperator.NotEqual, null),
                (FilterOperator.Equal, true), (FilterOperator.Equal, false), (FilterOperator.Equal, "raw"),
            }, filters.Select(x => (x.Operator, x.PropertyValues.Single())));
        }

        [Fact]
        public async Task ContextRunsASingleQueryAndABatch()
        {
            // The single-query context passes its one ItemQuery, built through Builder, to the
            // delegate.
            var single = new QueryContext<string>((ItemQuery q) => ValueTask.FromResult($"{q.Filters.PropertyName} {q.ItemLimit}"), QueryData.Resolver());
            single.Builder.Where(f => f.Property("Title").Equal("a")).Take(5);
            Assert.Equal("ep_Title 5", await single.GetResultAsync());

            var batch = new QueryContext<int>((List<ItemQuery> qs) => ValueTask.FromResult(qs.Sum(q => q.ItemLimit ?? 0)), QueryData.Resolver());
            // A batch context with no queries throws.
            await Assert.ThrowsAsync<Exception>(async () => await batch.GetResultAsync());
            // Each AddQuery starts a new query and returns its builder; the delegate gets all of
            // them, so 2 + 3 = 5.
            batch.AddQuery().Take(2);
            batch.AddQuery().Where(f => f.Property("Count").Equal(1)).Take(3);
            Assert.Equal(5, await batch.GetResultAsync());
            Assert.Equal(2, batch.Queries.Count());
        }

        /// <summary>
        /// Rows are property name, input value, expected column, handler type and stored value. For
        /// example, 42 becomes "42" for text, and "7" becomes 7L for a number. A date input becomes
        /// a round-trip string with its offset, with "Z" written as +00:00, and "user:" becomes
        /// "User:". "en" becomes "en-US", and a term string becomes a Guid. The special and unknown
        /// names keep the value as given.
        /// </summary>
        public static TheoryData<string, object, string, Type, object> Handlers => new()
        {
            { "Title", 42, "ep_Title", typeof(TextQueryFilterValueHandler), "42" },
            { "Count", "7", "ep_Count", typeof(NumberQueryFilterValueHandler), 7L },
            { "Due", new DateTimeOffset(2024, 1, 2, 3, 4, 5, TimeSpan.FromHours(2)), "ep_Due", typeof(DateTimeQueryFilterValueHandler), "2024-01-02T03:04:05.0000000+02:00" },
            { "Due", "2024-01-02T03:04:05Z", "ep_Due", typeof(DateTimeQueryFilterValueHandler), "2024-01-02T03:04:05.0000000+00:00" },
            { "Done", "true", "ep_Done", typeof(BooleanQueryFilterValueHandler), true },
            { "Owner", new GroupIdentity(Guid.Empty), "ep_Owner", typeof(PersonQueryFilterValueHandler), $"Group:{Guid.Empty}" },
            { "Owner", $"user:{Guid.Empty}", "ep_Owner", typeof(PersonQueryFilterValueHandler), $"User:{Guid.Empty}" },
            { "Lang", LanguageTag.nb, "ep_Lang", typeof(LanguageQueryFilterValueHandler), "nb-NO" },
            { "Lang", "en", "ep_Lang", typeof(LanguageQueryFilterValueHandler), "en-US" },
            { "Tags", Guid.Empty.ToString(), "ep_Tags", typeof(TaxonomyQueryFilterValueHandler), Guid.Empty },
            { "Topic", Guid.Empty, "ep_Topic", typeof(TaxonomyQueryFilterValueHandler), Guid.Empty },
            { "Id", "7", "Id", typeof(BaseQueryFilterValueHandler), "7" },
            { "Created", "7", "created_at", typeof(BaseQueryFilterValueHandler), "7" },
            { "Unknown", "7", "ep_Unknown", typeof(BaseQueryFilterValueHandler), "7" },
        };

        [Theory]
        [MemberData(nameof(Handlers))]
        public void ResolverPicksColumnAndHandlerThatConvertsTheValue(string name, object value, string column, Type handlerType, object stored)
        {
            var resolver = QueryData.Resolver();
            var filter = new QueryFilter();

            var info = resolver.GetPropertyInfo(name);
            var handler = resolver.GetFilterValueHandler(info, filter);
            // The trailing null must be stored as null next to the converted value.
            handler.HandleFilterValue(FilterOperator.Equal, value, null);

            Assert.Equal(column, info.FilterColumnName);
            Assert.IsType(handlerType, handler);
            Assert.Equal(new[] { stored, null }, filter.PropertyValues);
        }

        [Theory]
        [InlineData("Count", "3.5")]
        [InlineData("Owner", "bob")]
        [InlineData("Lang", "xx-XX")]
        [InlineData("Tags", "t1")]
        public void HandlersRejectValuesNotOfTheirType(string name, string value)
        {
            var resolver = QueryData.Resolver();

            Assert.Throws<FormatException>(() => resolver.GetFilterValueHandler(resolver.GetPropertyInfo(name), new QueryFilter()).HandleFilterValue(FilterOperator.Equal, value));
        }
    }
}

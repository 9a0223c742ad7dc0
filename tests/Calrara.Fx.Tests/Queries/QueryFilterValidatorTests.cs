/*
 * Checks that QueryFilterValidator matches an item's property values against filters the way the
 * query builder would write them. Filter runs the values through the handler that the resolver
 * picks for the property, so numbers, dates, identities and terms are converted first. Validate
 * then evaluates the filter tree against Item with the shared definitions. The theories cover each
 * data type with its operators, And/Or grouping, identity matching, missing values, and the cases
 * that throw.
 */
using Calrara.Fx.Models.EnterpriseProperties;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Queries;
using Calrara.Fx.Utilities;
using Newtonsoft.Json;
using Xunit;
using static Calrara.Fx.Models.Queries.FilterOperator;

namespace Calrara.Fx.Tests.Queries
{
    public class QueryFilterValidatorTests
    {
        private const string User = "User:11111111-1111-1111-1111-111111111111";
        private const string Group = "Group:11111111-1111-1111-1111-111111111111";
        private const string Term = "22222222-2222-2222-2222-222222222222";

        /// <summary>
        /// An item's values as JSON leaves them in the dictionary.
        /// </summary>
        private static readonly EnterprisePropertyDictionary Item = JsonConvert.DeserializeObject<EnterprisePropertyDictionary>($$"""
            { "Title": " Project Alpha ", "Count": 13, "Due": "2024-05-01T08:00:00Z", "Done": true,
              "Owner": ["{{User}}"], "Tags": ["{{Term}}"], "Empty": null }
            """);

        /// <summary>
        /// A filter on one property whose values ("|"-separated) are converted by the handler the
        /// resolver picks, as the query builder does.
        /// </summary>
        private static QueryFilter Filter(string name, FilterOperator op, string values, FilterLogicalOperator logical = FilterLogicalOperator.And)
        {
            var resolver = QueryData.Resolver();
            var filter = new QueryFilter { PropertyName = name, LogicalOperator = logical };
            // A null values string becomes one null value rather than no values.
            resolver.GetFilterValueHandler(resolver.GetPropertyInfo(name), filter).HandleFilterValue(op, values?.Split('|') ?? new string[] { null });
            return filter;
        }

        private static bool Validate(QueryFilter filter, EnterprisePropertyDictionary item = null) =>
            new QueryFilterValidator(filter).Validate(item ?? Item, QueryData.Definitions);

        [Theory]
        [InlineData("Title", FilterOperator.Equals, "project alpha  ", true)]
        [InlineData("Title", NotEqual, "Project Alpha", false)]
        [InlineData("Title", Includes, "ALPHA", true)]
        [InlineData("Title", Excludes, "alpha", false)]
        [InlineData("Title", Contains, "beta|project alpha", true)]
        [InlineData("Count", FilterOperator.Equals, "13", true)]
        [InlineData("Count", NotEqual, "13", false)]
        [InlineData("Count", GreaterEqual, "13", true)]
        [InlineData("Count", GreaterThan, "13", false)]
        [InlineData("Count", LessEqual, "12", false)]
        [InlineData("Count", LessThan, "14", true)]
        [InlineData("Count", BitwiseAnd, "5", true)]
        [InlineData("Count", BitwiseMissing, "4", false)]
        [InlineData("Count", Contains, "1|13", true)]
        [InlineData("Due", FilterOperator.Equals, "2024-05-01T10:00:00+02:00", true)]
        [InlineData("Due", NotEqual, "2024-05-01T08:00:00Z", false)]
        [InlineData("Due", GreaterEqual, "2024-05-02T00:00:00Z", false)]
        [InlineData("Due", GreaterThan, "2024-04-30T00:00:00Z", true)]
        [InlineData("Due", LessEqual, "2024-05-01T08:00:00Z", true)]
        [InlineData("Due", LessThan, "2024-05-01T08:00:00Z", false)]
        [InlineData("Done", FilterOperator.Equals, "true", true)]
        [InlineData("Done", NotEqual, "true", false)]
        [InlineData("Owner", Contains, Group + "|" + User, true)]
        [InlineData("Owner", Contains, Group, false)]
        [InlineData("Tags", Contains, Term, true)]
        [InlineData("Empty", FilterOperator.Equals, null, true)]
        [InlineData("Created", NotEqual, null, false)]
        public void ValidatesEachTypeAndOperator(string name, FilterOperator op, string values, bool expected)
        {
            Assert.Equal(expected, Validate(Filter(name, op, values)));
        }

        [Fact]
        public void JoinsAndAndOrGroups()
        {
            var yes = Filter("Done", FilterOperator.Equals, "true");
            var no = Filter("Count", GreaterThan, "20");
            QueryFilter With(QueryFilter root, params QueryFilter[] children) { root.Filters.AddRange(children); return root; }

            // true AND false OR true; then true AND (false OR false)
            Assert.True(Validate(With(Filter("Title", Includes, "alpha"), no, Filter("Done", FilterOperator.Equals, "true", FilterLogicalOperator.Or))));
            // The inner group's result joins the root with And.
            Assert.False(Validate(With(Filter("Title", Includes, "alpha"), With(no, Filter("Done", FilterOperator.Equals, "false", FilterLogicalOperator.Or)))));

            // This constructor joins the top-level filters with the operator given: true And false
            // is false.
            Assert.False(new QueryFilterValidator(new List<QueryFilter> { yes, no }, FilterLogicalOperator.And).Validate(Item, QueryData.Definitions));
            var orChildren = new List<QueryFilter> { Filter("Count", GreaterThan, "20", FilterLogicalOperator.Or), Filter("Done", FilterOperator.Equals, "true", FilterLogicalOperator.Or) };
            // Either filter passing is enough under Or.
            Assert.True(new QueryFilterValidator(orChildren, FilterLogicalOperator.Or).Validate(Item, QueryData.Definitions));
        }

        [Fact]
        public void MatchesPersonsByIdentity()
        {
            var user = Identity.Parse(User);
            // The item value is an Identity object rather than a JSON uid string.
            var byCode = new EnterprisePropertyDictionary { ["Owner"] = user };
            QueryFilter Owner(params object[] values) => new() { PropertyName = "Owner", Operator = Contains, PropertyValues = values };

            Assert.True(Validate(Owner(new UserIdentity(user.Id)), byCode));
            // A filter value can also be an anonymous object with Type and Id.
            Assert.True(Validate(Owner(new { Type = "User", user.Id })));
            Assert.False(Validate(Owner(Identity.Parse(Group))));
        }

        [Fact]
        public void ATermWithoutValuesComparesWithTheDefault()
        {
            // PropertyValues is null, so the property is compared with its type's default.
            QueryFilter NoValues(string name) => new() { PropertyName = name, Operator = FilterOperator.Equals, PropertyValues = null };

            Assert.True(Validate(NoValues("Empty")));
            // Title has a value, so it is not equal to the default.
            Assert.False(Validate(NoValues("Title")));
        }

        [Theory]
        [InlineData("Nope", FilterOperator.Equals, "x")]
        [InlineData("Title", GreaterThan, "x")]
        [InlineData("Owner", FilterOperator.Equals, User)]
        [InlineData("Count", GreaterThan, null)]
        public void ThrowsForWhatItCannotValidate(string name, FilterOperator op, string value)
        {
            var filter = new QueryFilter { PropertyName = name, Operator = op, PropertyValues = new object[] { value } };

            // xUnit's Assert.Throws<Exception> needs exactly System.Exception, so each case must
            // throw that plain type and not a subclass.
            Assert.Throws<Exception>(() => Validate(filter));
        }
    }
}
